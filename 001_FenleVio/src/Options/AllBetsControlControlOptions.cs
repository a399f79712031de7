/*
 * Holds the options for the all-bets floating control. It adds a font size, defaulting to 12, to
 * the inherited floating-control options and copies that size whenever another instance's values
 * are applied.
 */
using FenleVio.CoreDataTypes;
using static FenleVio.Forms.Floating_Controls.FloatingForm;

namespace FenleVio.Options
{
    public  class AllBetsControlControlOptions : FloatingControlOptions
    {
        public EnhancedType<float> FontSize = new EnhancedType<float>(12);

        protected override FloatingControlOptions NewObjectOptions()
        {
            // Returns a new instance of this subclass rather than of the base type.
            return new AllBetsControlControlOptions();
        }

        protected override void SetObject(object obj)
        {
            AllBetsControlControlOptions allBetsCoupon = obj as AllBetsControlControlOptions;
            FontSize.Value = allBetsCoupon.FontSize.Value;
            base.SetObject(obj);
        }
    }
}
