/*
 * Supplies shared drawing resources, layout widths, orderable info-control lists and the context
 * menu for a MainInfoPanel. The static constructor builds the fonts and string formats once.
 * PopulateContextMenu fills a menu with items that read or write application options and the
 * shared BetsControl display options. Most items that derive from BetDisplayLayoutManagerMenuItem
 * refresh the panel when clicked. InfoControlsList reorders controls by swapping values between
 * fixed integer keys and reports changes through one static event shared by every list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.Options;
using FenleVio.Controls.Cloud;

namespace FenleVio.Controls
{
    public class LayoutManager
    {
        /// <summary>
        /// Menu item that opens the settings directory through Process.Start.
        /// </summary>
        protected class SettingsFolderMenuItem : ToolStripMenuItem
        {
            public SettingsFolderMenuItem(string text)
            {
                // Image comes from the shared IconManager list by key, and the drop-down uses the
                // same list so child items can set ImageKey.
                Image = IconManager.m_ImageList.Images["41"];
                Text = text;
                DropDown.ImageList = IconManager.m_ImageList;
            }
            protected override void OnClick(System.EventArgs e)
            {
                // Any exception from starting the process is caught and dropped, so the base click
                // handling still runs if the folder cannot be opened.
                try
                {
                    System.Diagnostics.Process.Start(frmMain.SettingsDir);
                }
                catch (Exception) { }



                base.OnClick(e);
            }
        }
        /// <summary>
        /// Integer submenu over TrainingModeBankList, bound to the current TrainingModeBank option.
        /// </summary>
        private class TrainingModeStartingBankMenu : EnhancedTypeSubMenu<int>
        {
            public TrainingModeStartingBankMenu() : base(ApplicationOptionsManager.ApplicationOptions.TrainingModeBank, ApplicationOptionsManager.ApplicationOptions.TrainingModeBankList.ToArray(), TranslationManager.Translate("Main Info Bar Menu", "Training Mode Starting Bank"))
            {
                ImageKey = "10";
            }

            public override void SetMenu()
            {
                // Shown only in training mode while the available balance equals the configured
                // starting bank; e.g. bank 1000 and balance 1000 shows it, but once the balance
                // becomes 990 it is hidden.
                Visible = BetfairAPI.TaskBase.BetfairAPITask.TrainingMode == true && BetfairAPIImplementations.AccountFunds.UK_Funds.availBalance == ApplicationOptionsManager.ApplicationOptions.TrainingModeBank.Value;

                base.SetMenu();
            }
        }
        /// <summary>
        /// Bool option item whose visibility depends on the exchange and the profit/loss display
        /// mode.
        /// </summary>
        private class TradeSharkHedgingMenuItem : EnhancedTypeBoolMenuItem
        {
            public TradeSharkHedgingMenuItem(BOOL value, string text, string imageKeyChecked, string imageKeyUnChecked, Control control) : base(value, text, imageKeyChecked, imageKeyUnChecked, control)
            {
            }

            public override void SetMenu()
            {
                base.SetMenu();

                // Visible is assigned after base.SetMenu, so this decision wins over anything the
                // base assigns; the item is hidden only when the exchange is Betdaq and
                // profit/loss is shown excluding commission.
                Visible = BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value != BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq || ApplicationOptionsManager.ApplicationOptions.ProfitAndLossDisplayType.Value != ApplicationOptions.ProfitLossDisplayEnum.Excluding_Commission;
            }
        }
        /// <summary>
        /// Opens the modal ordering dialog for the panel's info controls.
        /// </summary>
        private class ControlDisplayOrderMenuItem : BetDisplayLayoutManagerMenuItem, FenleVioMenu
        {
            public ControlDisplayOrderMenuItem(MainInfoPanel control, LayoutManager manager) : base(control, manager)
            {
                ImageKey = "158";
                Text = TranslationManager.Translate("Form Action", "Display Order");
                Image = IconManager.m_ImageList.Images[ImageKey];
            }
            protected override void OnClick(EventArgs e)
            {
                // ShowDialog blocks until the dialog closes, so the base OnClick refresh that
                // follows redraws with the new order.
                InfoPanelControlOrdering myForm = new InfoPanelControlOrdering(LayoutManager, Control);
                myForm.ShowDialog();

                base.OnClick(e);
            }

            public void SetMenu()
            {
                // Hidden until a market has been assigned to the manager.
                Visible = LayoutManager.Market != null;
            }
        }
        /// <summary>
        /// Base for items that change how the panel draws; it holds the panel and manager passed in
        /// by PopulateContextMenu.
        /// </summary>
        protected abstract class BetDisplayLayoutManagerMenuItem : ToolStripMenuItem
        {
            protected readonly MainInfoPanel Control;
            protected readonly LayoutManager LayoutManager;
            protected BetDisplayLayoutManagerMenuItem(MainInfoPanel control, LayoutManager manager)
            {
                Control = control;
                LayoutManager = manager;
                DropDown.ImageList = IconManager.m_ImageList;
            }
            protected override void OnClick(EventArgs e)
            {
                // Derived OnClick overrides set their value first and then call this, so the
                // refresh draws with the new setting.
                Control.Refresh();

                base.OnClick(e);
            }
        }
        /// <summary>
        /// One item per BetTotalDisplayEnum value, writing the static BetsControl.BetDisplayOptions
        /// shared by all bet controls.
        /// </summary>
        protected class BetTotalDisplay_MenuItem : BetDisplayLayoutManagerMenuItem
        {
            private BetTotalDisplayEnum m_bet_total_display;

            public BetTotalDisplay_MenuItem(BetTotalDisplayEnum bet_total_display, MainInfoPanel control, LayoutManager manager) : base(control, manager)
            {
                m_bet_total_display = bet_total_display;

                // Any value other than Payout gets the combined "Profit / Liability" caption.
                if (bet_total_display == BetTotalDisplayEnum.Payout)
                {
                    Text = TranslationManager.Translate("Bet Control", "Payout");
                }
                else
                {
                    Text = TranslationManager.Translate("Bet Control", "Profit") + " / " + TranslationManager.Translate("Bet Control", "Liability");
                }

            }
            protected override void OnClick(EventArgs e)
            {
                BetsControl.BetDisplayOptions.BetTotalDisplay = m_bet_total_display;
                
                base.OnClick(e);
            }
            protected override void OnPaint(PaintEventArgs e)
            {
                // Checked state is recomputed on every paint from the shared option instead of
                // being stored, and the checked item is disabled, so the two items behave like a
                // radio pair.
                Checked = BetsControl.BetDisplayOptions.BetTotalDisplay == m_bet_total_display;
                Enabled = !Checked;

                base.OnPaint(e);
            }
        }
        public enum BetLayoutTypeEnum
        {
            List,
            Standard,
            Slim,
            Ultra_Slim
        }
        public enum BetTotalDisplayEnum
        {
            Payout,
            Profit_Liability
        }
        /// <summary>
        /// Position is the ascending key order; moves swap values between slots while keys stay
        /// fixed. "Up" means toward the last index and "Down" toward index 0.
        /// </summary>
        public class InfoControlsList : SortedList<int, MainInfoPanel.InfoControl>
        {
            public bool IsFirstItem(MainInfoPanel.InfoControl ctrl)
            {
                // Requires a non-empty list, as Values[0] throws on an empty SortedList.
                return Values[0] == ctrl;
            }
            public bool IsLastItem(MainInfoPanel.InfoControl ctrl)
            {
                return Values[Count - 1] == ctrl;
            }

            /// <summary>
            /// Swaps with the next index; does nothing if ctrl is already last. ctrl must be in the
            /// list, since IndexOfValue returns -1 otherwise.
            /// </summary>
            public void MoveUp(MainInfoPanel.InfoControl ctrl)
            {
                if (!IsLastItem(ctrl))
                {
                    Swap(IndexOfValue(ctrl), IndexOfValue(ctrl) + 1, true);
                }
            }

            /// <summary>
            /// Swaps with the previous index; does nothing if ctrl is already first.
            /// </summary>
            public void MoveDown(MainInfoPanel.InfoControl ctrl)
            {
                if (!IsFirstItem(ctrl))
                {
                    Swap(IndexOfValue(ctrl), IndexOfValue(ctrl) - 1, true);
                }
            }

            /// <summary>
            /// Places Source next to Destination, on its lower-index side when Below is true and
            /// its higher-index side otherwise.
            /// </summary>
            public void MoveTo(MainInfoPanel.InfoControl Source, MainInfoPanel.InfoControl Destination, Boolean Below)
            {
                Int32 iSource = IndexOfValue(Source);
                Int32 iDestination = IndexOfValue(Destination);

                // Steps needed to reach Destination's slot; one step fewer when Source stops
                // beside it. Source 1, Destination 4, Below true: 3 becomes 2, Source ends at 3
                // below Destination at 4. With Below false: 3 steps, Source at 4 and Destination
                // shifted to 3.
                Int32 mv = System.Math.Abs(iSource - iDestination);

                if (Below && iSource < iDestination)
                {
                    mv--;
                }
                if (!Below && iSource > iDestination)
                {
                    mv--;
                }

                // Each step goes through Swap with trigger on, so ListChanged fires once per step
                // plus once more below; when Source equals Destination only the final event fires.
                for (Int32 i = 0; i < mv; i++)
                {
                    if (iSource > iDestination)
                    {
                        MoveDown(Source);
                    }
                    else
                    {
                        MoveUp(Source);
                    }
                }
                ListChanged.TriggerEvent();
            }

            /// <summary>
            /// Walks ctrl down to index 0 one swap at a time, raising ListChanged for each swap and
            /// once at the end.
            /// </summary>
            public void MoveToBottom(MainInfoPanel.InfoControl ctrl)
            {
                while (!IsFirstItem(ctrl))
                {
                    MoveDown(ctrl);
                }
                ListChanged.TriggerEvent();
            }

            /// <summary>
            /// Exchanges the values stored under two keys, leaving the keys in place.
            /// </summary>
            public void Swap(Int32 index1, Int32 index2, Boolean trigger)
            {
                // Only index2's upper end is clamped; e.g. Count 3 and Swap(1, 5) swaps indices 1
                // and 2. index1 is used as given.
                if (index2 >= Count)
                {
                    index2 = Count - 1;
                }

                MainInfoPanel.InfoControl temp = this[Keys[index1]];
                this[Keys[index1]] = this[Keys[index2]];
                this[Keys[index2]] = temp;

                if (trigger) { 
                    ListChanged.TriggerEvent();
                }
            }

            /// <summary>
            /// Static, so MarketControls, SelectionControls and every other list share it, and a
            /// handler cannot tell which list changed.
            /// </summary>
            public static readonly VoidEvent ListChanged = new VoidEvent();
        }
        /// <summary>
        /// Set up in the static constructor; all three centre text vertically and differ only in
        /// horizontal alignment.
        /// </summary>
        public static StringFormat LeftAlignStringFormat;
        public static StringFormat CenterAlignStringFormat;
        public static StringFormat RightAlignStringFormat;

        public static readonly Font BoldFont;
        public static readonly Font StandardFont;

        /// <summary>
        /// ControlDisplayOrderMenuItem shows only while Market is non-null.
        /// </summary>
        public FenleVio.CoreDataTypes.Market Market;
        public FenleVio.CoreDataTypes.Selection Selection;
        public FenleVio.CoreDataTypes.SelectionDisplayManager SelectionDisplayManager;

        public bool SingleSelectionOnly;

        /// <summary>
        /// Readonly references to separate lists; their contents can still be reordered through the
        /// list methods.
        /// </summary>
        public readonly InfoControlsList MarketControls = new InfoControlsList();
        public readonly InfoControlsList SelectionControls = new InfoControlsList();

        /// <summary>
        /// Instance wrapper over ControlWidthStatic so callers can use either form.
        /// </summary>
        public Int32 ControlWidth(BetLayoutTypeEnum LayoutType)
        {
            return ControlWidthStatic(LayoutType);
        }
        /// <summary>
        /// Fixed width per layout type; any value outside the four named ones returns 0.
        /// </summary>
        public static Int32 ControlWidthStatic(BetLayoutTypeEnum LayoutType)
        {
            if (LayoutType == BetLayoutTypeEnum.List)
            {
                return 593;
            }
            else if(LayoutType == BetLayoutTypeEnum.Standard)
            {
                return 397;
            }
            else if (LayoutType == BetLayoutTypeEnum.Slim)
            {
                return 275;
            }
            else if (LayoutType == BetLayoutTypeEnum.Ultra_Slim)
            {
                return 224;
            }
            return 0;
        }

        /// <summary>
        /// Runs once before first use of the type, so the fonts and formats exist before any
        /// drawing code reads them.
        /// </summary>
        static LayoutManager()
        {
            BoldFont = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            StandardFont = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);

            LeftAlignStringFormat = new StringFormat();
            LeftAlignStringFormat.LineAlignment = StringAlignment.Center;
            LeftAlignStringFormat.Alignment = StringAlignment.Near;

            CenterAlignStringFormat = new StringFormat();
            CenterAlignStringFormat.LineAlignment = StringAlignment.Center;
            CenterAlignStringFormat.Alignment = StringAlignment.Center;

            RightAlignStringFormat = new StringFormat();
            RightAlignStringFormat.LineAlignment = StringAlignment.Center;
            RightAlignStringFormat.Alignment = StringAlignment.Far;
        }
        /// <summary>
        /// Virtual so subclasses can extend the menu. The training bank menu goes to index 0, ahead
        /// of any items already present; everything else is appended after them.
        /// </summary>
        public virtual void PopulateContextMenu(ToolStripItemCollection items, MainInfoPanel control)
        {
            items.Insert(0, new TrainingModeStartingBankMenu());
            items.Add(new ToolStripSeparator());

            items.Add(new SettingsFolderMenuItem(TranslationManager.Translate("Main Info Bar Menu", "Open Settings Folder")));

            items.Add(new ProfileSchemeManager.LoadProfileMenu());
            items.Add(new ProfileSchemeManager.SaveProfileMenu());
            items.Add(new ProfileSchemeManager.DeleteProfileMenu());
            items.Add(new CloudMenu(control, this));

            items.Add(new ToolStripSeparator());

            items.Add(new ControlDisplayOrderMenuItem(control, this));

            items.Add(new LayoutTypeSubMenu(ApplicationOptionsManager.ApplicationOptions.Layout, null));
            items.Add(new ColourSchemeManager.ColourSchemeManagerMenu());

            items.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.CaptionDisplayEnum>(ApplicationOptionsManager.ApplicationOptions.CaptionDisplay, TranslationManager.Translate("Main Info Bar Menu", "Caption Display"), "Main Info Bar Menu", "217"));

            items.Add(new ToolStripSeparator());

            items.Add(new TradeSharkHedgingMenuItem(ApplicationOptionsManager.ApplicationOptions.TradeSharkHedging, TranslationManager.Translate("Misc Controls", "TradeShark Hedging"), "93", "302", control));
            items.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowAccountBalance, TranslationManager.Translate("Misc Controls", "Account Balance"), "10", "184", control));

            // The virtual bets submenu is added only when the exchange is Betfair at the moment
            // the menu is built, unlike the SetMenu checks that set Visible on items.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
            {
                items.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.VirtualBetsEnum>(ApplicationOptionsManager.ApplicationOptions.ShowVirtualBets1, TranslationManager.Translate("Main Info Bar Menu", "Show Virtual Bets"), "Main Info Bar Menu", "124"));
            }

            items.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowHelpOnStartup, TranslationManager.Translate("Main Info Bar Menu", "Show Help On Start Up"), "175", "190", control));

            items.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ConfirmShutdown, TranslationManager.Translate("Main Info Bar Menu", "Confirm Application Close"), "176", "190", control));

            items.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.ConfirmBetsEnum>(ApplicationOptionsManager.ApplicationOptions.Confirm_Bets, TranslationManager.Translate("Main Info Bar Menu", "Confirm Bets"), "Misc Controls", "137"));

            // In ToolStrip text "&&" shows a single ampersand, because one "&" marks a mnemonic.
            items.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.ProfitLossDisplayEnum>(ApplicationOptionsManager.ApplicationOptions.ProfitAndLossDisplayType, TranslationManager.Translate("Main Info Bar Menu", "Profit, Loss && Hedge Display"), "Main Info Bar Menu", "12"));
            items.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.WarnOnMarketCloseEnum>(ApplicationOptionsManager.ApplicationOptions.WarnOnMarketClose, TranslationManager.Translate("Main Info Bar Menu", "Market Close Warning"), "Main Info Bar Menu", "219"));
            items.Add(new EnhancedTypeEnumSubMenu<FloatingChartFormOptions.FloatingChartTypeEnum>(ApplicationOptionsManager.FloatingChartFormOptions.FloatingChartType, TranslationManager.Translate("Main Info Bar Menu", "Streaming Chart Options"), "Misc Controls", "13"));
            items.Add(new EnhancedTypeIntSubMenu(ApplicationOptionsManager.ApplicationOptions.GraphHistory, TranslationManager.Translate("Main Info Bar Menu", "Streaming Chart History"), 0, 15, control, "13"));
            items.Add(new ToolStripSeparator());

            // The two bet total items are appended last, Profit/Liability first, and together act
            // as one choice.
            items.Add(new BetTotalDisplay_MenuItem(BetTotalDisplayEnum.Profit_Liability, control, this));
            items.Add(new BetTotalDisplay_MenuItem(BetTotalDisplayEnum.Payout, control, this));
        }
    }
}
