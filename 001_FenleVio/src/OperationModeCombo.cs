namespace FenleVio
{
    using BetfairAPI.Betfair_Simulator;
    using BetfairAPI.TaskBase;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using FenleVio.CoreDataTypes;
    using FenleVio.Options;

    public class OperationModeCombo : ComboBox
    {
        public OperationModeCombo()
        {
            base.DrawMode = DrawMode.OwnerDrawFixed;
            // Only the modes of the active exchange are listed; any other exchange value leaves
            // the list empty.
            switch (BetfairAPITask.BetdaqFlag.Value)
            {
                case BetfairAPITask.ProductExchange.Betfair:
                    base.Items.Add(ApplicationOptions.OperationModeEnum.Betfair_Live);
                    base.Items.Add(ApplicationOptions.OperationModeEnum.Betfair_Training_Mode);
                    break;

                case BetfairAPITask.ProductExchange.Betdaq:
                    base.Items.Add(ApplicationOptions.OperationModeEnum.Betdaq_COM);
                    base.Items.Add(ApplicationOptions.OperationModeEnum.Betdaq_UK);
                    break;

                case BetfairAPITask.ProductExchange.Matchbook:
                    base.Items.Add(ApplicationOptions.OperationModeEnum.Matchbook);
                    break;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            StringFormat format = new StringFormat(StringFormatFlags.NoClip)
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Near
            };
            e.DrawBackground();
            // White text on the focused row, black elsewhere.
            using (Brush brush = new SolidBrush(((e.State & DrawItemState.Focus) == DrawItemState.Focus) ? Color.White : Color.Black))
            {
                // Underscores in the enum name become spaces before translation, so Betfair_Live
                // is looked up as "Betfair Live".
                if (e.Index >= 0)
                {
                    e.Graphics.DrawString(TranslationManager.Translate("Login Form", base.Items[e.Index].ToString().Replace('_', ' ')), this.Font, brush, new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height), format);
                }
            }
            base.OnDrawItem(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // The cast throws if nothing is selected, since SelectedItem is then null.
            ApplicationOptionsManager.ApplicationOptions.OperationMode.Value = (ApplicationOptions.OperationModeEnum)base.SelectedItem;
            // Training mode is on only for Betfair_Training_Mode; every other mode turns it off.
            BetfairAPITask.TrainingMode.Value = ApplicationOptionsManager.ApplicationOptions.OperationMode.Value == ApplicationOptions.OperationModeEnum.Betfair_Training_Mode;
            // The simulated balance is reset from the saved bank on every selection, whatever the
            // mode.
            BetfairSimulator.SetAccountBalance(ApplicationOptionsManager.ApplicationOptions.TrainingModeBank.Value);
            switch (ApplicationOptionsManager.ApplicationOptions.OperationMode.Value)
            {
                case ApplicationOptions.OperationModeEnum.Betfair_Live:
                    break;

                case ApplicationOptions.OperationModeEnum.Betfair_Training_Mode:
                    break;

                case ApplicationOptions.OperationModeEnum.Betdaq_COM:
                    break;

                case ApplicationOptions.OperationModeEnum.Betdaq_UK:
                    break;

                case ApplicationOptions.OperationModeEnum.Matchbook:
                    break;
            }
            // Every mode other than Betdaq_COM, including the non-Betdaq ones, sets the co.uk
            // domain.
            BetfairAPITask.BetdaqDomain.Value = (ApplicationOptionsManager.ApplicationOptions.OperationMode.Value == ApplicationOptions.OperationModeEnum.Betdaq_COM) ? "gbextrader.betdaq.com" : "gbextrader.betdaq.co.uk";
            // Listeners run only after the options, training flag and domain are all updated.
            base.OnSelectedIndexChanged(e);
        }

        public string getAppString()
        {
            if (!BetfairAPITask.TrainingMode.Value)
            {
                return "YOUR_APP_KEY";
            }
            return "YOUR_APP_KEY";
        }
    }
}
