/*
 * Fetches a tree node's children with language "en" and, on success, replaces every returned
 * coupon link with a CouponLinkX bound to the node's event type before the base handling runs.
 */
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.ApiNg_Proxy;

namespace BetfairAPIImplementations
{
    public class GetEnglishSoccerCoupons : BetfairAPI.SportsGolbalTasks.GetEventsTask
    {
        public readonly FenleVio.Controls.EventsTreeNode TreeNode;
        public GetEnglishSoccerCoupons(FenleVio.Controls.EventsTreeNode treeNode) : base(GetEvents.GetEventParentId(treeNode), "en")
        {
            TreeNode = treeNode;
        }
        protected override void OnSuccess()
        {
            for (int i = 0; i < Response.couponLinks.Length; i++)
            {
                // This assumes TreeNode.Tag is a BFEvent. Each link is replaced in place and gets
                // no coupon data.
                Response.couponLinks[i] = new CouponLinkX(Response.couponLinks[i], ((BFEvent)TreeNode.Tag).eventTypeId, (List<CouponData>)null, true);
            }
            base.OnSuccess();
            MarkFinished();
        }
    }
}
