/*
 * Holds the floating coupon control's options, which add no fields; its overrides only supply a
 * fresh instance of this type and pass value copying to the base class.
 */
using FenleVio.CoreDataTypes;
using static FenleVio.Forms.Floating_Controls.FloatingForm;

namespace FenleVio.Options
{
    public  class FloatingCouponControlOptions : FloatingControlOptions
    {
        protected override FloatingControlOptions NewObjectOptions()
        {
            return new FloatingCouponControlOptions();
        }
        protected override void SetObject(object obj)
        {
            base.SetObject(obj);
        }
   }
}
