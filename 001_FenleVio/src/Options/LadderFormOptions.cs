using static FenleVio.Forms.Floating_Controls.FloatingForm;

namespace FenleVio.Options
{
    /// <summary>
    /// Window options of one market's ladder window, kept with the market's grid options in
    /// MultiMarketOptions; OperationMode says whether it floats or sits in the tabbed ladder window.
    /// </summary>
    public class LadderFormOptions : FloatingControlOptions
    {
        public EnhancedType<LadderOptions.LadderOperationModeEnum> OperationMode = new EnhancedType<LadderOptions.LadderOperationModeEnum>(LadderOptions.LadderOperationModeEnum.Floating);

        protected override FloatingControlOptions NewObjectOptions()
        {
            return new LadderFormOptions();
        }

        protected override void SetObject(object obj)
        {
            LadderFormOptions options = obj as LadderFormOptions;
            OperationMode.Value = options.OperationMode.Value;
            base.SetObject(obj);
        }

        public void SetObject2(object obj)
        {
            SetObject(obj);
        }
    }
}
