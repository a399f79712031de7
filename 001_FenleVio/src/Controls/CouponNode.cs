/*
 * Builds the coupon branch of the events tree: each coupon link is matched against classification
 * rows from the bulk options file and is either hung under a shared category node or left at top
 * level as a plain coupon node. Category nodes are static and created once from the categories
 * table. Each Populate call therefore first empties them and finally drops the ones left empty.
 * Within a category, CouponNode.CompareTo orders coupons by sort priority relative to the current
 * weekday, and names are then localised and trimmed per category id. SoccerGroupingNode applies
 * the same grouping to event nodes, keyed by event id instead of coupon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Global;
using DB_To_XML_Converter;

using FenleVio.Options;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    #region CouponNode
    /// <summary>
    /// Tree node for one coupon link, held in Tag; its sort priority drives both the ordering and
    /// the weekday used when renaming coupons.
    /// </summary>
    public class CouponNode : EventsTreeNode, IComparable<CouponNode>
    {
        /// <summary>
        /// Stays 0 when the one-argument constructor is used; CompareTo sorts 99 last and rotates
        /// values below 7 around today.
        /// </summary>
        private int SortPriority;

        public CouponNode(CouponLink couponLink)
        {
            iconID = (int)CoreDataTypes.IconManager.IconTypes.HorseTheRuns;
            Tag = couponLink;
            Text = couponLink.couponName;
            SelectedImageKey = ImageKey = iconID.ToString();
            // Coupons are leaves, so any child nodes are removed.
            Nodes.Clear();
        }

        /// <summary>
        /// The chained constructor runs first, so the default icon and image keys it sets are
        /// overwritten here with IconId.
        /// </summary>
        public CouponNode(CouponLink couponLink, int IconId, int sortPriority)
            : this(couponLink)
        {
            SortPriority = sortPriority;
            iconID = IconId;
            SelectedImageKey = ImageKey = iconID.ToString();
        }

        public DayOfWeek DayOfWeek
        {
            // Maps the priority onto System.DayOfWeek, where 0 is Sunday: priority 2 gives
            // Tuesday, and priority 9 also gives Tuesday because 9 % 7 = 2.
            get { return (DayOfWeek)(SortPriority % 7); }
        }

        /// <summary>
        /// Equal priorities sort by Text and 99 sorts after everything else. Weekday priorities are
        /// rotated so those from today onward come first. Among the remaining priorities, 9 moves
        /// ahead from Friday to Monday.
        /// </summary>
        public int CompareTo(CouponNode rhs)
        {
            if (rhs.SortPriority == SortPriority)
                return Text.CompareTo(rhs.Text);
            if (rhs.SortPriority == 99 && SortPriority != 99)
                return -1;
            if (rhs.SortPriority != 99 && SortPriority == 99)
                return 1;

            // Shifts System.DayOfWeek down by one, so Monday gives 0 and Sunday gives -1. Example
            // on a Wednesday, where today is 2: weekday priorities sort as 2, 3, 4, 5, 6, 0, 1.
            int today = (Convert.ToInt32(DateTime.Today.DayOfWeek) - 1);
            // Only the right-hand priority is tested against 7, so a left-hand value of 7 or more
            // is compared against it with the same rotation rule.
            if (rhs.SortPriority < 7)
            {
                if (rhs.SortPriority < today && SortPriority >= today)
                    return -1;
                if (rhs.SortPriority >= today && SortPriority < today)
                    return 1;
                return SortPriority.CompareTo(rhs.SortPriority);
            }
            else if (rhs.SortPriority == SortPriority)
                return Text.CompareTo(rhs.Text);

            // Back to the plain DayOfWeek value, so 5, 6, 0 and 1 are Friday, Saturday, Sunday and
            // Monday.
            today++;
            // On those days priority 9 sorts before any other non-99 priority; on other days plain
            // numeric order applies.
            if (today == 5 || today == 6 || today == 0 || today == 1)
            {
                if (rhs.SortPriority == 9)
                    return -1;
                if (SortPriority == 9)
                    return 1;
            }
            return SortPriority.CompareTo(rhs.SortPriority);
        }
    }
    #endregion

    #region SoccerCouponGroupingNode

    /// <summary>
    /// Top-level tree node that groups coupon nodes under one row of the soccer coupon categories
    /// table.
    /// </summary>
    public class SoccerCouponGroupingNode : EventsTreeNode
    {
        public static readonly SoccerCouponCategoriesTable CategoriesTable = ApplicationOptionsManager.BulkFile.SoccerCouponCategoriesTable;
        private static readonly SoccerCouponClassificationTable ClassificationTable = ApplicationOptionsManager.BulkFile.SoccerCouponClassificationTable;
        /// <summary>
        /// One shared node per category row, reused by every Populate call.
        /// </summary>
        private static readonly List<SoccerCouponGroupingNode> CouponCategoryNodes = new List<SoccerCouponGroupingNode>();
        private readonly int CategoryId;

        /// <summary>
        /// Runs once before first use and builds one translated category node per row, taking
        /// CategoryId from the row ID.
        /// </summary>
        static SoccerCouponGroupingNode()
        {
            foreach (XMLROW xrow in CategoriesTable.Rows)
            {
                SoccerCouponCategoriesData cData = xrow as SoccerCouponCategoriesData;
                CouponCategoryNodes.Add(new SoccerCouponGroupingNode(TranslationManager.Translate("Soccer Coupon Category", cData.Description), cData.IconId, cData.ID));
            }
        }

        private SoccerCouponGroupingNode(string text, int IconId, int categoryId)
        {
            Text = text;
            iconID = IconId;
            ImageKey = SelectedImageKey = IconId.ToString();
            CategoryId = categoryId;
            Nodes.Clear();
        }

        /// <summary>
        /// Adds every category node to EventNodes, distributes the coupon links among them, sorts
        /// and renames each category's coupons, then removes the categories that ended up empty.
        /// </summary>
        public static void Populate(CouponLink[] CouponLinksCore, List<TreeNode> EventNodes, EventsTreeNode TreeNode)
        {
            // Clone copies only the array, so the CouponLink objects are shared with
            // CouponLinksCore and the renaming below changes the caller's links.
            CouponLink[] CouponLinks = CouponLinksCore.Clone() as CouponLink[];
            // The shared category nodes still hold the children from the previous call.
            foreach (SoccerCouponGroupingNode couponCategory in CouponCategoryNodes)
                couponCategory.Nodes.Clear();
            EventNodes.AddRange(CouponCategoryNodes.ToArray());

            foreach (CouponLink couponLink in CouponLinks)
            {
                // A classificationId of -1 marks the link as unclassified.
                int classificationId = -1, sortPriority = 0, IconId = 127;
                // Every row is scanned without breaking, so when several rows match by name or by
                // id, the last one decides.
                foreach (XMLROW xrow in ClassificationTable.Rows)
                {
                    SoccerCouponClassificationData cData = xrow as SoccerCouponClassificationData;
                    if (cData.Description == couponLink.couponName || cData.CouponID == couponLink.couponId)
                    {
                        classificationId = cData.SoccerCouponCategoryID;
                        IconId = cData.IconId;
                        sortPriority = cData.SortPriority;
                    }
                }

                // Unclassified coupons go straight into the top-level list, after the category
                // nodes.
                if (classificationId == -1)
                    EventNodes.Add(new CouponNode(couponLink));
                else
                {
                    // A coupon is added under each category node whose id matches.
                    foreach (SoccerCouponGroupingNode couponCategory in CouponCategoryNodes)
                        if (couponCategory.CategoryId == classificationId)
                            couponCategory.Nodes.Add(new CouponNode(couponLink, IconId, sortPriority));
                }
            }
            foreach (SoccerCouponGroupingNode couponCategory in CouponCategoryNodes)
            {
                // Copying into a typed array lets Array.Sort use CouponNode.CompareTo; every child
                // is a CouponNode because only those are added above.
                CouponNode[] cNodes = new CouponNode[couponCategory.Nodes.Count];
                couponCategory.Nodes.CopyTo(cNodes, 0);
                Array.Sort(cNodes);
                couponCategory.Nodes.Clear();
                couponCategory.Nodes.AddRange(cNodes);

                // For non-English languages, each node's link is matched by id against the
                // caller's links. While the names still agree, fixed English words in the name are
                // replaced by their translations, and the result becomes the node text.
                if (TranslationManager.LanguageCode.Value != "en")
                {
                    foreach (CouponNode cNode in couponCategory.Nodes)
                    {
                        CouponLink couponTag = cNode.Tag as CouponLink;
                        foreach (CouponLink couponLink in CouponLinksCore)
                        {
                            if (couponTag.couponId == couponLink.couponId)
                            {
                                if (couponTag.couponName == couponLink.couponName)
                                {
                                    couponLink.couponName = couponLink.couponName.Replace("Weekend", TranslationManager.Translate("Programmer Specials", "Weekend") + " -");
                                    couponLink.couponName = couponLink.couponName.Replace("Midweek", TranslationManager.Translate("Programmer Specials", "Midweek") + " -");
                                    couponLink.couponName = couponLink.couponName.Replace("To Qualify", TranslationManager.Translate("Programmer Specials", "To Qualify"));
                                }
                                couponTag.couponName = cNode.Text = couponLink.couponName;
                            }
                        }
                    }
                }
                // For category ids 1 and 2 the word Coupon, in English and translated, is removed
                // from the display text only; the link name keeps it.
                if (couponCategory.CategoryId == 1 || couponCategory.CategoryId == 2)
                    foreach (TreeNode node in couponCategory.Nodes)
                        node.Text = node.Text.Replace("Coupon", "").Replace(TranslationManager.Translate("Programmer Specials", "Coupon"), "");
                if (couponCategory.CategoryId == 1)
                    foreach (TreeNode node in couponCategory.Nodes)
                    {
                        node.Text = node.Text.Replace("In-Play", "").Replace(TranslationManager.Translate("Programmer Specials", "In-Play"), "");
                        node.Text = node.Text.Replace("In-play", "");
                    }
                // Replaces the English weekday name derived from the priority with its
                // translation; for example, priority 1 turns Monday in the text into the
                // translated Monday.
                if (couponCategory.CategoryId == 2)
                    foreach (CouponNode cNode in couponCategory.Nodes)
                        cNode.Text = cNode.Text.Replace(cNode.DayOfWeek.ToString(), TranslationManager.Translate("Day", cNode.DayOfWeek.ToString()));
                // Iterates over a copy so the removal does not disturb the enumeration; the
                // comparison is by reference.
                if (couponCategory.Nodes.Count == 0)
                    foreach (TreeNode node in EventNodes.ToArray())
                        if (couponCategory == node)
                            EventNodes.Remove(node);
            }
        }
    }
    #endregion

    #region SoccerGroupingNode
    /// <summary>
    /// Groups event nodes under category nodes, using the soccer classifications table matched by
    /// event id.
    /// </summary>
    public class SoccerGroupingNode : EventsTreeNode
    {
        private static readonly SoccerClassificationsTable ClassificationTable = ApplicationOptionsManager.BulkFile.SoccerClassificationsTable;
        /// <summary>
        /// These are separate instances from SoccerCouponGroupingNode's, built from the same
        /// categories table.
        /// </summary>
        private static readonly List<SoccerGroupingNode> CategoryNodes = new List<SoccerGroupingNode>();
        private readonly int CategoryId;

        static SoccerGroupingNode()
        {
            foreach (XMLROW xrow in SoccerCouponGroupingNode.CategoriesTable.Rows)
            {
                SoccerCouponCategoriesData cData = xrow as SoccerCouponCategoriesData;
                CategoryNodes.Add(new SoccerGroupingNode(TranslationManager.Translate("Soccer Coupon Category", cData.Description), cData.IconId, cData.ID));
            }
        }

        private SoccerGroupingNode(string text, int IconId, int categoryId)
        {
            Text = text;
            iconID = IconId;
            ImageKey = SelectedImageKey = IconId.ToString();
            CategoryId = categoryId;
            Nodes.Clear();
        }

        /// <summary>
        /// Moves each classified event node out of EventNodes into its category node, then appends
        /// the categories that received children; unmatched events stay where they are.
        /// </summary>
        public static void Populate(List<TreeNode> EventNodes)
        {
            foreach (SoccerGroupingNode couponCategory in CategoryNodes)
                couponCategory.Nodes.Clear();
            // Every entry must be an EventNode because the loop casts each one; iterating over a
            // copy allows removal from EventNodes inside the loop.
            foreach (EventNode eventNode in EventNodes.ToArray())
            {
                BFEvent bfEvent = eventNode.Tag as BFEvent;

                int classificationId = -1;
                // The last matching row wins.
                foreach (XMLROW xrow in ClassificationTable.Rows)
                {
                    SoccerClassificationsData cData = xrow as SoccerClassificationsData;
                    if (cData.EventId == bfEvent.eventId)
                        classificationId = cData.SoccerCouponCategoryID;
                }
                if (classificationId != -1)
                {
                    foreach (SoccerGroupingNode couponCategory in CategoryNodes)
                        if (couponCategory.CategoryId == classificationId)
                        {
                            EventNodes.Remove(eventNode);
                            couponCategory.Nodes.Add(eventNode);
                        }
                }
            }
            // Categories are appended after the remaining event nodes, and empty ones are left
            // out.
            foreach (SoccerGroupingNode couponCategory in CategoryNodes)
            {
                if (couponCategory.Nodes.Count > 0)
                    EventNodes.Add(couponCategory);
            }
        }
    }
    #endregion
}
