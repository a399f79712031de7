/*
 * Shows the account's funds in five caption and amount label pairs. SetData copies
 * AccountFunds.UK_Funds into the amount labels, and DoLayout sizes the rows and the control from
 * the measured texts. The handler on AccountFunds.AvailableBalanceChanged reruns SetData on the
 * window's thread and is removed when the control is disposed. Captions, CaptionLabels and
 * ValueLabels share one index, so a row's caption and amount are matched by position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPIImplementations;

namespace FenleVio.Controls.AccountInfo
{
    /// <summary>
    /// The account's funds: the balance, what is available to bet, the exposure, the commission
    /// retained and the next discount, refreshed when the funds come in.
    /// </summary>
    public class AccountControl : UserControl
    {
        private readonly LayoutManager LayoutManager;
        private readonly MainInfoPanel.InfoControl.InfoControlDisplayOptions DisplayOptions;
        /// <summary>
        /// The order here fixes which amount goes in which row: SetData fills rows 0 to 3 from
        /// balance, availBalance, exposure and commissionRetain, and row 4 from nextDiscount.
        /// </summary>
        private readonly string[] Captions = { "Balance", "Available", "Exposure", "Commission Retained", "Next Discount" };
        private readonly Label[] CaptionLabels;
        private readonly Label[] ValueLabels;

        public AccountControl(LayoutManager layoutManager, MainInfoPanel.InfoControl.InfoControlDisplayOptions displayOptions)
        {
            LayoutManager = layoutManager;
            DisplayOptions = displayOptions;
            DoubleBuffered = true;
            CaptionLabels = new Label[Captions.Length];
            ValueLabels = new Label[Captions.Length];
            for (int i = 0; i < Captions.Length; i++)
            {
                Controls.Add(CaptionLabels[i] = new Label { Text = TranslationManager.Translate("Account Info", Captions[i]), TextAlign = ContentAlignment.MiddleLeft, Font = LayoutManager.StandardFont });
                Controls.Add(ValueLabels[i] = new Label { TextAlign = ContentAlignment.MiddleRight, Font = LayoutManager.BoldFont });
            }
            AccountFunds.AvailableBalanceChanged.EventHandlers += OnFundsChanged;
            SetData();
            DoLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) AccountFunds.AvailableBalanceChanged.EventHandlers -= OnFundsChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The funds arrive on a worker thread; the labels are set on the window's thread.
        /// </summary>
        private void OnFundsChanged()
        {
            // Skips an event arriving after disposal; BeginInvoke only queues SetData, so the
            // sending thread does not wait for the window.
            if (IsDisposed) return;
            if (InvokeRequired) BeginInvoke((MethodInvoker)SetData);
            else SetData();
        }

        private void SetData()
        {
            GetAccountFundsResp funds = AccountFunds.UK_Funds;
            double[] values = { funds.balance, funds.availBalance, funds.exposure, funds.commissionRetain };
            for (int i = 0; i < values.Length; i++) ValueLabels[i].Text = TranslationManager.CurrencyDisplay(values[i]);
            // The discount is shown as a plain number with a percent sign, not as currency.
            ValueLabels[4].Text = TranslationManager.DecimalDisplay(funds.nextDiscount, false) + "%";
        }

        /// <summary>
        /// One row per figure, caption left and amount right.
        /// </summary>
        public void DoLayout()
        {
            BackColor = Palette.Colour("Control Back Color");
            // Rows are the standard font's height plus 6; with a 13-pixel font each row is 19
            // pixels and the control is 5 × 19 + 2 = 97 pixels high.
            int rowHeight = LayoutManager.StandardFont.Height + 6;
            int captionWidth = 0;
            int valueWidth = 0;
            for (int i = 0; i < Captions.Length; i++)
            {
                captionWidth = Math.Max(captionWidth, TextRenderer.MeasureText(CaptionLabels[i].Text, CaptionLabels[i].Font).Width + 6);
                valueWidth = Math.Max(valueWidth, TextRenderer.MeasureText(ValueLabels[i].Text, ValueLabels[i].Font).Width + 6);
            }
            // Widths come from the texts present when DoLayout runs, each with 6 pixels of
            // padding. The amount column is kept at least 70 wide, and SetData on its own does not
            // call DoLayout.
            valueWidth = Math.Max(valueWidth, 70);
            for (int i = 0; i < Captions.Length; i++)
            {
                CaptionLabels[i].SetBounds(2, i * rowHeight, captionWidth, rowHeight);
                ValueLabels[i].SetBounds(2 + captionWidth, i * rowHeight, valueWidth, rowHeight);
                CaptionLabels[i].ForeColor = ValueLabels[i].ForeColor = Palette.Colour("Bet Detail Text");
            }
            Size = new Size(captionWidth + valueWidth + 6, Captions.Length * rowHeight + 2);
        }
    }
}
