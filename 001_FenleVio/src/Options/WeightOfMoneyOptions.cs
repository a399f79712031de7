/*
 * Settings for the weight-of-money display: a display format, an integer spread threshold and a
 * double weight threshold. Each setting lives in an EnhancedType holder, and SetObject copies all
 * three values from another instance. A menu built from the options exposes each setting as its
 * own submenu.
 */
using FenleVio.CoreDataTypes;

namespace FenleVio.Options
{
    public class WeightOfMoneyOptions : ObjectOptions<WeightOfMoneyOptions>
    {
        protected override WeightOfMoneyOptions NewObjectOptions()
        {
            return new WeightOfMoneyOptions();
        }

        /// <summary>
        /// Copies the current value of each of the three settings from obj into this instance's
        /// existing holders.
        /// </summary>
        protected override void SetObject(object obj)
        {
            WeightOfMoneyOptions wmo = obj as WeightOfMoneyOptions;
            WeightOfMoneyDisplayFormat.Value = wmo.WeightOfMoneyDisplayFormat.Value;
            SpreadThreshold.Value = wmo.SpreadThreshold.Value;
            WeightThreshold.Value = wmo.WeightThreshold.Value;
        }

        public enum WeightOfMoneyDisplayFormatEnum
        {
            Multiple,
            Multiple_Percentage,
            Weight_Percentage,
        }

        public EnhancedType<WeightOfMoneyDisplayFormatEnum> WeightOfMoneyDisplayFormat = new EnhancedType<WeightOfMoneyDisplayFormatEnum>(WeightOfMoneyDisplayFormatEnum.Multiple);
        /// <summary>
        /// Defaults: spread threshold 15, weight threshold 1.0.
        /// </summary>
        public EnhancedType<int> SpreadThreshold = new EnhancedType<int>(15);
        public EnhancedType<double> WeightThreshold = new EnhancedType<double>(1.0);

        public WeightOfMoneyOptions()
        {
        }

        public class WeightOfMoney_Menu : FenleVioToolStripMenuItem<WeightOfMoneyOptions>
        {
            public WeightOfMoney_Menu(WeightOfMoneyOptions options) : base(options, TranslationManager.Translate("Market Control", "Weight of Money"))
            {
                ImageKey = "167";

                // Display Format is an enum submenu. Empty Tick Threshold is an integer submenu
                // passed the values 1 and 15, and Weight Threshold is a double submenu passed 1.0,
                // 4.0 and 0.2.
                this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<WeightOfMoneyDisplayFormatEnum>(ApplicationOptionsManager.WeightOfMoneyOptions.WeightOfMoneyDisplayFormat, TranslationManager.Translate("Market Control", "Display Format"), "Market Control", "14"));
                this.DropDownItems.Add(new EnhancedTypeIntSubMenu(options.SpreadThreshold, TranslationManager.Translate("Market Control", "Empty Tick Threshold"), 1, 15, null, "168"));
                this.DropDownItems.Add(new EnhancedTypeDoubleSubMenu(options.WeightThreshold, TranslationManager.Translate("Market Control", "Weight Threshold"), 1.0, 4.0, 0.2, null, "169"));
            }
        }
    }
}
