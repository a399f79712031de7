/*
 * Builds the Multi Bet Tool's header from fixed-position controls and keeps every choice in the
 * static FloatingDutchingOptions rather than in the controls. ShowOptions copies the saved options
 * into the controls while Setting is true. After that, each control's event goes through Store,
 * which writes the option, refreshes visibility, optionally lays out the DutchingPanel again and
 * asks it to recalculate with its current market. The DutchingPanel reads the choices back through
 * the public properties, which turn saved indexes into tick, drip and timing values and work out
 * the amount to spread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.PendingBets;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls.Dutching
{
    /// <summary>
    /// The head of the Multi Bet Tool: the mode (dutch book, multi bet, stop entry) and its
    /// staking, back or lay, when the bets go (now, today, tomorrow, before or after the off, with
    /// the time), the stop entry condition, drip feeding, the amounts, the book figures, the
    /// column titles with their "all" boxes, and the place and reset buttons. Its choices are kept
    /// in the tool's saved options.
    /// </summary>
    public class DutchStakingMethodControl : UserControl
    {
        /// <summary>
        /// The options keep a position in these arrays, not the value itself; Index turns an
        /// out-of-range stored position into 0, the first choice.
        /// </summary>
        private static readonly int[] DripChunkChoices = { 1, 2, 3, 4, 5, 10, 20 };
        private static readonly int[] DripIntervalChoices = { 1, 2, 5, 10, 15, 30, 60 };
        /// <summary>
        /// Tick offsets for the stop entry price, listed from -6 to +6, so position 6 means no
        /// offset.
        /// </summary>
        private static readonly int[] TickChoices = { -6, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 6 };

        private readonly DutchingPanel Panel;
        private readonly ComboBox ModeBox = NewCombo(3, 3, 110);
        private readonly ComboBox StakingBox = NewCombo(118, 3, 110);
        private readonly RadioButton BackButton = new RadioButton { Location = new Point(235, 3), Size = new Size(50, 21) };
        private readonly RadioButton LayButton = new RadioButton { Location = new Point(287, 3), Size = new Size(50, 21) };
        private readonly ComboBox TimingBox = NewCombo(340, 3, 80);
        private readonly DateTimePicker TimePicker = new DateTimePicker { Location = new Point(425, 3), Size = new Size(80, 21), Format = DateTimePickerFormat.Time, ShowUpDown = true };
        private readonly ComboBox DripBox = NewCombo(510, 3, 45);
        private readonly ComboBox DripIntervalBox = NewCombo(560, 3, 45);
        private readonly Button PlaceButton = new Button { Location = new Point(640, 2), Size = new Size(60, 23) };
        private readonly Button ResetButton = new Button { Location = new Point(705, 2), Size = new Size(60, 23) };
        private readonly ComboBox ConditionBox = NewCombo(3, 30, 110);
        private readonly StakeControl ConditionOddsBox = new StakeControl { Location = new Point(118, 30), Size = new Size(50, 21) };
        private readonly CheckBox ExactBox = new CheckBox { Location = new Point(172, 30), Size = new Size(85, 21) };
        private readonly ComboBox TicksBox = NewCombo(260, 30, 50);
        private readonly StakeControl StakeBox = new StakeControl { Location = new Point(640, 30), Size = new Size(54, 21) };
        private readonly StakeControl ProfitBox = new StakeControl { Location = new Point(707, 30), Size = new Size(54, 21) };
        private readonly StakeControl OddsBox = new StakeControl { Location = new Point(550, 30), Size = new Size(54, 21) };
        private readonly Label TotalOddsLabel = NewLabel(550, 57, 54);
        private readonly Label BackBookLabel = NewLabel(239, 30, 54);
        private readonly Label LayBookLabel = NewLabel(296, 30, 54);
        private readonly CheckBox BackAllBox = new CheckBox { Location = new Point(375, 57), Size = new Size(15, 20) };
        private readonly CheckBox LayAllBox = new CheckBox { Location = new Point(424, 57), Size = new Size(15, 20) };
        private readonly CheckBox ManualAllBox = new CheckBox { Location = new Point(473, 57), Size = new Size(15, 20) };
        /// <summary>
        /// True while ShowOptions fills the controls; Store returns at once while it is set, so
        /// loading the saved choices neither writes them back nor triggers a recalculation.
        /// </summary>
        private bool Setting;

        /// <summary>
        /// Static, so every instance of this control reads and writes the same saved choices.
        /// </summary>
        private static FloatingDutchingForm.FloatingDutchingOptions Options => ApplicationOptionsManager.FloatingDutchingOptions;

        private static ComboBox NewCombo(int x, int y, int width)
        {
            // DropDownList allows only the listed items, so once an item is chosen SelectedIndex
            // names a position in the list.
            return new ComboBox { Location = new Point(x, y), Size = new Size(width, 21), DropDownStyle = ComboBoxStyle.DropDownList };
        }

        private static Label NewLabel(int x, int y, int width)
        {
            return new Label { Location = new Point(x, y), Size = new Size(width, 20), TextAlign = ContentAlignment.MiddleCenter };
        }

        public DutchStakingMethodControl(DutchingPanel panel)
        {
            Panel = panel;
            Size = new Size(770, 80);
            Setting = true;
            // Items go in the order Enum.GetValues returns, which is by value. The casts between
            // SelectedIndex and each enum, here and in ShowOptions, rely on the values being 0, 1,
            // 2 and so on.
            foreach (MultiBetModeEnum mode in Enum.GetValues(typeof(MultiBetModeEnum))) ModeBox.Items.Add(ChoiceText("Mode", mode));
            foreach (MultiBetStakingEnum staking in Enum.GetValues(typeof(MultiBetStakingEnum))) StakingBox.Items.Add(ChoiceText("Staking", staking));
            foreach (MultiBetTimingEnum timing in Enum.GetValues(typeof(MultiBetTimingEnum))) TimingBox.Items.Add(ChoiceText("Timing", timing));
            foreach (MultiBetPendingEnum condition in Enum.GetValues(typeof(MultiBetPendingEnum))) ConditionBox.Items.Add(ChoiceText("Condition", condition));
            foreach (int chunks in DripChunkChoices) DripBox.Items.Add(chunks);
            foreach (int seconds in DripIntervalChoices) DripIntervalBox.Items.Add(seconds + "s");
            // Positive offsets get a plus sign, so the box reads -6 to -1, 0, then +1 to +6.
            foreach (int ticks in TickChoices) TicksBox.Items.Add((ticks > 0 ? "+" : "") + ticks);
            BackButton.Text = TranslationManager.Translate("MultiBet", "Back");
            LayButton.Text = TranslationManager.Translate("MultiBet", "Lay");
            PlaceButton.Text = TranslationManager.Translate("MultiBet", "Place Bets");
            ResetButton.Text = TranslationManager.Translate("MultiBet", "Reset");
            ExactBox.Text = TranslationManager.Translate("MultiBet", "Exact Price");
            // Starts at the next whole hour, so at 14:37 it shows 15:00; BetDateTime later uses
            // only the time of day.
            TimePicker.Value = DateTime.Now.Date.AddHours(DateTime.Now.Hour + 1);

            Controls.AddRange(new Control[] { ModeBox, StakingBox, BackButton, LayButton, TimingBox, TimePicker, DripBox, DripIntervalBox, PlaceButton, ResetButton,
                ConditionBox, ConditionOddsBox, ExactBox, TicksBox, StakeBox, ProfitBox, OddsBox, TotalOddsLabel, BackBookLabel, LayBookLabel,
                BackAllBox, LayAllBox, ManualAllBox });
            AddTitle(3, TranslationManager.Translate("MultiBet", "Selection"), 230);
            AddTitle(239, TranslationManager.Translate("MultiBet", "Back"), 54);
            AddTitle(296, TranslationManager.Translate("MultiBet", "Lay"), 54);
            AddTitle(494, TranslationManager.Translate("MultiBet", "Matched %"), 54);
            AddTitle(640, TranslationManager.Translate("MultiBet", "Stake"), 54);
            AddTitle(707, TranslationManager.Translate("MultiBet", "Profit"), 54);

            // The saved choices are shown before any handler is attached below, and Setting stays
            // true meanwhile.
            ShowOptions();
            Setting = false;

            // Mode, staking and side pass true, so Store also lays the DutchingPanel out again;
            // every other choice passes false.
            ModeBox.SelectedIndexChanged += delegate { Store(() => Options.MultiBetMode.Value = (MultiBetModeEnum)ModeBox.SelectedIndex, true); };
            StakingBox.SelectedIndexChanged += delegate { Store(() => Options.StakingMode.Value = (MultiBetStakingEnum)StakingBox.SelectedIndex, true); };
            // Only the back button is watched. The two radio buttons share this container, so
            // checking Lay unchecks Back, whose CheckedChanged then stores Backing as false.
            BackButton.CheckedChanged += delegate { Store(() => Options.Backing.Value = BackButton.Checked, true); };
            TimingBox.SelectedIndexChanged += delegate { Store(() => Options.BetTiming.Value = (MultiBetTimingEnum)TimingBox.SelectedIndex, false); };
            ConditionBox.SelectedIndexChanged += delegate { Store(() => Options.PendingIndex.Value = ConditionBox.SelectedIndex, false); };
            TicksBox.SelectedIndexChanged += delegate { Store(() => Options.thenLtpIndex.Value = TicksBox.SelectedIndex, false); };
            DripBox.SelectedIndexChanged += delegate { Store(() => Options.DripIndex.Value = DripBox.SelectedIndex, false); };
            DripIntervalBox.SelectedIndexChanged += delegate { Store(() => Options.DripIntervalIndex.Value = DripIntervalBox.SelectedIndex, false); };
            // The two saved flags are kept opposite: checked means ConditionalPrice true and
            // ConditionalLTP false, and unchecked means the reverse.
            ExactBox.CheckedChanged += delegate { Store(() => { Options.ConditionalPrice.Value = ExactBox.Checked; Options.ConditionalLTP.Value = !ExactBox.Checked; }, false); };
            ConditionOddsBox.OnStakeChange.EventHandlers += delegate { Store(() => Options.Price.Value = ConditionOddsBox.Stake, false); };
            StakeBox.OnStakeChange.EventHandlers += delegate { Store(() => Options.Stake.Value = StakeBox.Stake, false); };
            ProfitBox.OnStakeChange.EventHandlers += delegate { Store(() => Options.Profit.Value = ProfitBox.Stake, false); };
            OddsBox.OnStakeChange.EventHandlers += delegate { Store(() => Options.Odds.Value = OddsBox.Stake, false); };
            // Click comes after the box has toggled, so only a box that is now checked acts: it
            // calls the panel's matching method and clears the other two boxes. Unchecking a box
            // changes nothing on the panel.
            BackAllBox.Click += delegate { if (BackAllBox.Checked) { Panel.backAll(); resetLayAllBox(); resetManualAllBoxBox(); } };
            LayAllBox.Click += delegate { if (LayAllBox.Checked) { Panel.layAll(); resetBackAllBox(); resetManualAllBoxBox(); } };
            ManualAllBox.Click += delegate { if (ManualAllBox.Checked) { Panel.manualAll(); resetBackAllBox(); resetLayAllBox(); } };
            PlaceButton.Click += delegate { Panel.placeBets(); };
            ResetButton.Click += delegate { Panel.resetAll(); };
            DoLayout();
        }

        private static string ChoiceText(string kind, object value)
        {
            // Underscores become spaces before translation, so a value such as TOTAL_LIABILITY is
            // looked up as TOTAL LIABILITY.
            return TranslationManager.Translate("MultiBet", value.ToString().Replace('_', ' '));
        }

        private void AddTitle(int x, string text, int width)
        {
            Label title = NewLabel(x, 57, width);
            title.Text = text;
            // Each title gets its own bold copy of the control's current font.
            title.Font = new Font(Font, FontStyle.Bold);
            Controls.Add(title);
        }

        private void ShowOptions()
        {
            ModeBox.SelectedIndex = (int)Options.MultiBetMode.Value;
            StakingBox.SelectedIndex = (int)Options.StakingMode.Value;
            BackButton.Checked = Options.Backing.Value;
            LayButton.Checked = !Options.Backing.Value;
            TimingBox.SelectedIndex = (int)Options.BetTiming.Value;
            // Stored indexes are clamped with Index; for example, a saved DripIndex of 9, past the
            // seven drip choices, shows as position 0, one chunk.
            ConditionBox.SelectedIndex = Index(Options.PendingIndex.Value, ConditionBox.Items.Count);
            TicksBox.SelectedIndex = Index(Options.thenLtpIndex.Value, TickChoices.Length);
            DripBox.SelectedIndex = Index(Options.DripIndex.Value, DripChunkChoices.Length);
            DripIntervalBox.SelectedIndex = Index(Options.DripIntervalIndex.Value, DripIntervalChoices.Length);
            ExactBox.Checked = Options.ConditionalPrice.Value;
            ConditionOddsBox.Stake = Options.Price.Value;
            StakeBox.Stake = Options.Stake.Value;
            ProfitBox.Stake = Options.Profit.Value;
            OddsBox.Stake = Options.Odds.Value;
        }

        private static int Index(int index, int count)
        {
            return index < 0 || index >= count ? 0 : index;
        }

        /// <summary>
        /// Keeps a change in the options; a change of mode, staking or side lays the rows out
        /// again, and every change recalculates them.
        /// </summary>
        private void Store(Action store, bool relayout)
        {
            if (Setting) return;
            // The option is written before DoLayout and the recalculation, since both read the
            // options rather than the controls.
            store();
            DoLayout();
            if (relayout) Panel.DoLayout();
            Panel.OnMarketDataUpdated(Panel.Market);
        }

        public DutchingPanel.MultiBetTypeEnum MultiBetType
        {
            get
            {
                // Mode and staking together pick the type. For example, MULTI_BET with
                // TOTAL_LIABILITY gives MULTI_LIABILITY, and DUTCH_BOOK or any mode not listed
                // falls to the dutching types.
                bool liability = Options.StakingMode.Value == MultiBetStakingEnum.TOTAL_LIABILITY;
                switch (Options.MultiBetMode.Value)
                {
                    case MultiBetModeEnum.MULTI_BET:
                        return liability ? DutchingPanel.MultiBetTypeEnum.MULTI_LIABILITY : DutchingPanel.MultiBetTypeEnum.MULTI_STAKE;
                    case MultiBetModeEnum.STOP_ENTRY:
                        return liability ? DutchingPanel.MultiBetTypeEnum.STOP_ENTRY_LIABILITY : DutchingPanel.MultiBetTypeEnum.STOP_ENTRY;
                    default:
                        return liability ? DutchingPanel.MultiBetTypeEnum.DUTCHING_LIABILITY : DutchingPanel.MultiBetTypeEnum.DUTCHING;
                }
            }
        }

        public bool BackType => Options.Backing.Value;

        public BetTypeEnum BetType => BackType ? BetTypeEnum.B : BetTypeEnum.L;

        public bool NowRadioButton => Options.BetTiming.Value == MultiBetTimingEnum.NOW;

        public bool TodayRadioButton => Options.BetTiming.Value == MultiBetTimingEnum.TODAY;

        /// <summary>
        /// The time chosen, today's date; before or after the off only its time counts.
        /// </summary>
        public DateTime BetDateTime => DateTime.Now.Date + TimePicker.Value.TimeOfDay;

        /// <summary>
        /// A stop entry waits for its condition; the others go now or at their time.
        /// </summary>
        public PendingBetTypeEnum PendingBetType
        {
            get
            {
                // For a stop entry only positions 0 and 1 of the saved condition count, and
                // anything else becomes 0. The choice at LESS_THAN_OR_EQUAL_CONDITION gives the
                // matching pending type and every other choice gives the greater-or-equal one; the
                // timing is ignored in this case.
                if (Options.MultiBetMode.Value == MultiBetModeEnum.STOP_ENTRY)
                    return (MultiBetPendingEnum)Index(Options.PendingIndex.Value, 2) == MultiBetPendingEnum.LESS_THAN_OR_EQUAL_CONDITION
                        ? PendingBetTypeEnum.LESS_THAN_OR_EQUAL_CONDITION : PendingBetTypeEnum.GREATER_THAN_OR_EQUAL_CONDITION;
                // Any timing not named below, including NOW, gives NOW_TIME.
                switch (Options.BetTiming.Value)
                {
                    case MultiBetTimingEnum.TODAY: return PendingBetTypeEnum.TODAY_TIME;
                    case MultiBetTimingEnum.TOMORROW: return PendingBetTypeEnum.TOMORROW_TIME;
                    case MultiBetTimingEnum.PRE_OFF: return PendingBetTypeEnum.PRE_OFF_TIME;
                    case MultiBetTimingEnum.POST_OFF: return PendingBetTypeEnum.POST_OFF_TIME;
                    default: return PendingBetTypeEnum.NOW_TIME;
                }
            }
        }

        /// <summary>
        /// The odds the stop entry condition compares with.
        /// </summary>
        public double ConditionalOdds => Options.Price.Value;

        /// <summary>
        /// The bets go at their own prices; otherwise at the trigger price moved by the ticks.
        /// </summary>
        public bool UseConditionPriceExact => Options.ConditionalPrice.Value;

        /// <summary>
        /// Maps the saved position to ticks: position 8 gives +2, position 6 gives 0, and an
        /// out-of-range position gives -6, the first choice.
        /// </summary>
        public double ConditionalPriceDifference => TickChoices[Index(Options.thenLtpIndex.Value, TickChoices.Length)];

        /// <summary>
        /// Saved position 5 gives 10 chunks; an out-of-range position gives 1.
        /// </summary>
        public int DripChunks => DripChunkChoices[Index(Options.DripIndex.Value, DripChunkChoices.Length)];

        /// <summary>
        /// Seconds between the drip-fed parts.
        /// </summary>
        public int DripInterval => DripIntervalChoices[Index(Options.DripIntervalIndex.Value, DripIntervalChoices.Length)];

        /// <summary>
        /// These read the saved options, which the StakeControls write through Store, so they hold
        /// the last value typed once construction is done.
        /// </summary>
        public double Odds => Options.Odds.Value;

        public double Stake => Options.Stake.Value;

        public double Profit => Options.Profit.Value;

        public double TotalOdds
        {
            // Zero or a negative total leaves the label empty; 3.456 shows as 3.46 in the current
            // culture's format.
            set { TotalOddsLabel.Text = value > 0 ? Math.Round(value, 2).ToString() : ""; }
        }

        public string backBook
        {
            set { BackBookLabel.Text = value; }
        }

        public string layBook
        {
            set { LayBookLabel.Text = value; }
        }

        /// <summary>
        /// The amount the dutch is spread over: the stake typed; with minimum staking the stake of
        /// the selection of smallest share is the one typed; a lay liability is the loss should a
        /// selection win.
        /// </summary>
        public double totalStake(double totalPercent, double minimumPercent)
        {
            // With MINIMUM_STAKE, a typed 10, a total of 90 percent and a smallest share of 15
            // percent give 10 × 90 / 15 = 60. With TOTAL_LIABILITY on a lay, 10 and a total of 80
            // percent give 10 × 80 / 20 = 40. A back bet, a zero smallest share, or a total of 0
            // or of 100 and over returns the typed amount.
            double amount = Options.Stake.Value;
            switch (Options.StakingMode.Value)
            {
                case MultiBetStakingEnum.MINIMUM_STAKE:
                    return minimumPercent > 0 ? amount * totalPercent / minimumPercent : amount;
                case MultiBetStakingEnum.TOTAL_LIABILITY:
                    return !BackType && totalPercent > 0 && totalPercent < 100 ? amount * totalPercent / (100 - totalPercent) : amount;
                default:
                    return amount;
            }
        }

        /// <summary>
        /// Clears one all box without acting on the panel; setting Checked in code does not raise
        /// Click, so the panel's all methods are not called from here.
        /// </summary>
        public void resetBackAllBox()
        {
            BackAllBox.Checked = false;
        }

        public void resetLayAllBox()
        {
            LayAllBox.Checked = false;
        }

        public void resetManualAllBoxBox()
        {
            ManualAllBox.Checked = false;
        }

        /// <summary>
        /// Shows the entries the mode uses: the condition for a stop entry, the time for a timed
        /// bet, odds and profit for multi bets.
        /// </summary>
        public void DoLayout()
        {
            // Visibility follows the saved options, so Store calls this after each change. For
            // example, a stop entry with Exact Price unchecked shows the condition, its odds, the
            // exact box and the ticks, and hides the timing and the time.
            bool stopEntry = Options.MultiBetMode.Value == MultiBetModeEnum.STOP_ENTRY;
            bool dutch = Options.MultiBetMode.Value == MultiBetModeEnum.DUTCH_BOOK;
            ConditionBox.Visible = ConditionOddsBox.Visible = ExactBox.Visible = stopEntry;
            TicksBox.Visible = stopEntry && !Options.ConditionalPrice.Value;
            TimingBox.Visible = !stopEntry;
            // The time is hidden for NOW and also for every stop entry.
            TimePicker.Visible = !stopEntry && !NowRadioButton;
            OddsBox.Visible = !dutch;
            ProfitBox.Visible = !dutch;
            // Dutch books show the combined odds label in place of the odds and profit entries.
            TotalOddsLabel.Visible = dutch;
            BackColor = Palette.Colour("Control Back Color");
        }
    }
}
