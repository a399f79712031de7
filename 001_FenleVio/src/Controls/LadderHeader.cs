/*
 * Builds and maintains the header strip docked at the top of each ladder: selection name and silk,
 * a stake box with a staking-type button, win/lose and what-if profit/loss labels, a book-profit
 * label that hedges on click, a net-stake label and, in one login mode, a parallel-market combo
 * box. The constructor creates and styles the child controls once and subscribes handlers to
 * per-control and static events. DoLayout detaches the movable children and re-parents them into
 * two or three row panels according to the header-lines option, and UpdateLadders refreshes their
 * text and colours from the ladder's current selection. Keystrokes reaching the stake box become
 * shortcuts that change staking type, hedge, cancel bets or sort selections. Stake and staking
 * type are saved on the selection before a selection switch and restored after it when the
 * application option asks for per-selection staking.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using System.Drawing;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using BetfairAPI.Betfair;
using BetfairAPI.Betfair.Sports.Global;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls
{
    /// <summary>
    /// Panel docked to the top of a Ladder; it keeps the ladder to reach its options, selection and
    /// ladder row, and the ladder exposes it back as Ladder.Header, which OnMouseEnter and
    /// OnPreSelectionSwitch use.
    /// </summary>
    public class LadderHeader : Panel
    {
        #region Variables
        /// <summary>
        /// Starting width in pixels of the stake box; StakeBox_TextChanged recomputes the width
        /// from the text when DoLayout runs.
        /// </summary>
        const int StakeWidth = 50;
        /// <summary>
        /// Opened from the selection label or the silk; lists other selections of the market so one
        /// can be swapped into this ladder.
        /// </summary>
        private SelectionChooserMenu SelectionChooser;
        /// <summary>
        /// Built around the stake box's own StakingType object, so choosing an item changes the
        /// stake box's staking type directly.
        /// </summary>
        private StakingTypeMenu StakingMenu;
        Label SelectionLabel = new Label();
        Label SilkLabel = new Label();
        Ladder Ladder;
        /// <summary>
        /// Typed as the nested ProfitLossLabel so that assignments to Text go through its flashing
        /// setter rather than Label.Text.
        /// </summary>
        ProfitLossLabel ProfitLossWinLabel;
        /// <summary>
        /// What-if labels shown beside the win/lose P/L; ChangeWhatIf fills them with a leading
        /// "&gt; " and clears them when there is no what-if price.
        /// </summary>
        Label ProfitLossWinIfLabel = new Label();
        Label ProfitLossLoseIfLabel = new Label();
        Label BookProfitLabel = new Label();
        ProfitLossLabel ProfitLossLoseLabel;
       
        /// <summary>
        /// Public so other code can read and set the stake, staking type and text; the header
        /// subscribes to several of its events in the constructor.
        /// </summary>
        public readonly StakeControl StakeBox = new StakeControl();
        Label StakeTypeLabel = new Label();
        private ContextMenuStrip StakeMenu;
        /// <summary>
        /// Static, so every header subscribes ChangeWhatIf to the same event; the handler ignores
        /// raisers whose ladder shows a different market.
        /// </summary>
        public static readonly VoidEventWithParam<LadderHeaderWhatIf> WhatIf = new VoidEventWithParam<LadderHeaderWhatIf>();
        Label NETLabel = new Label();
        /// <summary>
        /// Raised with a market to reset the stakes of headers showing that market, or with null to
        /// reset every header that has a selection.
        /// </summary>
        public static readonly VoidEventWithParam<Market> SetDefaultStakes = new VoidEventWithParam<Market>();
        /// <summary>
        /// Raised by SelectionChooserMenuItem around a swap; every header also listens to the
        /// SelectionSortOptions and Ladders events of the same names.
        /// </summary>
        public static readonly VoidEventWithParam<Market> PreSelectionSwitch = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> PostSelectionSwitch = new VoidEventWithParam<Market>();
        /// <summary>
        /// Modifier state captured in StakeBox_KeyDown because KeyPress arguments carry only the
        /// character; each flag is an exact match, so Ctrl+Shift leaves both false.
        /// </summary>
        bool CtrlPressed = false;
        bool ShiftPressed = false;
        /// <summary>
        /// Private static event raised by the "... Market" shortcuts: triggering it from one header
        /// sets the staking type on every header instance that subscribed.
        /// </summary>
        private static readonly VoidEventWithParam<StakingTypeEnum> SetStakingType = new VoidEventWithParam<StakingTypeEnum>();
     
        /// <summary>
        /// Row panels filled by DoLayout; Line1 docks to the top, Line2 and Line3 to the bottom,
        /// and the header height is the sum of the rows in use plus HorseInfoLine.
        /// </summary>
        Panel Line1 = new Panel();
        Panel Line2 = new Panel();
        Panel Line3 = new Panel();
        Panel StakeTypeHolder = new Panel();
        /// <summary>
        /// Bottom row holding the jockey and trainer labels; DoLayout sets its height to zero when
        /// it should not show.
        /// </summary>
        Panel HorseInfoLine = new Panel();      
        Label JockeyLabel = new Label();
        Label TrainerLabel = new Label();

        /// <summary>
        /// Its selected index is copied to Ladder.ParallelMarketIndex by
        /// ParallelMarketComboBox_SelectedIndexChanged.
        /// </summary>
        private ComboBox ParallelMarketComboBox = new ComboBox();
        #endregion Variables
        /// <summary>
        /// The ContextMenuStrip passed in becomes the header's own right-click menu. Row panels,
        /// the silk label and HorseInfoLine are added to the header here, but the name, stake box,
        /// P/L and NET labels are only placed into rows by DoLayout, which must run before they
        /// appear.
        /// </summary>
        public LadderHeader(Ladder ladder, ContextMenuStrip cms)
        {
            this.ContextMenuStrip = cms;
            // Uses StakeBox.StakingType, which exists already because field initialisers run
            // before the constructor body.
            StakingMenu = new StakingTypeMenu(StakeBox.StakingType, ladder);
            DoubleBuffered = true;
            Padding = new Padding(0, 0, 0, 1);
            Ladder = ladder;
            BackColor = Color.Black;
            Dock = DockStyle.Top;
            // Initial height from the separate-line option, 60 with it and 40 without; DoLayout
            // later replaces it with the summed row heights.
            Height = Ladder.Options.PL_On_SeparateLine ? 60 : 40;

            SelectionChooser = new SelectionChooserMenu(Ladder);

            this.ParallelMarketComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ParallelMarketComboBox.Items.AddRange(new object[] { "0", "K", "1", "2" });
            // Shown only in the frmLogin.CrazyPsychoMode mode; DoLayout also parents it into a row
            // only in that mode.
            this.ParallelMarketComboBox.Visible = frmLogin.CrazyPsychoMode;
            this.ParallelMarketComboBox.Padding = new Padding(3, 0, 0, 0);
            this.ParallelMarketComboBox.AutoSize = false;
            this.ParallelMarketComboBox.Size = new Size(30, 15);
            
            StakeTypeLabel.Text = "S";
            StakeTypeLabel.TextAlign = ContentAlignment.MiddleCenter;
            StakeTypeLabel.Dock = DockStyle.Fill;
            StakeTypeLabel.BackColor = Color.Red;
            StakeTypeLabel.ForeColor = Color.White;
            StakeTypeLabel.Cursor = Cursors.Hand;

            StakeTypeHolder.BackColor = Color.White;
            StakeTypeHolder.Padding = new Padding(0, 1, 1, 1);
            StakeTypeHolder.Size = new Size(20, 20);
            StakeTypeHolder.Dock = DockStyle.Right;
            StakeTypeHolder.Controls.Add(StakeTypeLabel);

            BookProfitLabel.ForeColor = Color.Green;
            BookProfitLabel.Dock = DockStyle.Right;
            BookProfitLabel.Padding = new Padding(5, 3, 5, 0);
            BookProfitLabel.TextAlign = ContentAlignment.TopRight;
            BookProfitLabel.BackColor = Color.White;
            BookProfitLabel.AutoSize = true;

            ProfitLossWinLabel = new ProfitLossLabel(Ladder);
            ProfitLossWinLabel.Dock = DockStyle.Left;
            ProfitLossWinLabel.BackColor = Color.White;
            ProfitLossWinLabel.Padding = new Padding(5, 3, 0, 0);
            ProfitLossWinLabel.TextAlign = ContentAlignment.TopLeft;
            ProfitLossWinLabel.AutoSize = true;
          
            ProfitLossWinIfLabel.Dock = DockStyle.Left;
            ProfitLossWinIfLabel.BackColor = Color.White;
            ProfitLossWinIfLabel.Padding = new Padding(0, 3, 0, 0);
            ProfitLossWinIfLabel.TextAlign = ContentAlignment.TopLeft;
            ProfitLossWinIfLabel.AutoSize = true;

            ProfitLossLoseLabel = new ProfitLossLabel(Ladder);
            ProfitLossLoseLabel.Dock = DockStyle.Left;
            ProfitLossLoseLabel.BackColor = Color.White;
            ProfitLossLoseLabel.Padding = new Padding(5, 3, 3, 0);
            ProfitLossLoseLabel.TextAlign = ContentAlignment.TopLeft;
            ProfitLossLoseLabel.AutoSize = true;
          
            ProfitLossLoseIfLabel.Dock = DockStyle.Left;
            ProfitLossLoseIfLabel.BackColor = Color.White;
            ProfitLossLoseIfLabel.Padding = new Padding(0, 3, 3, 0);
            ProfitLossLoseIfLabel.TextAlign = ContentAlignment.TopLeft;
            ProfitLossLoseIfLabel.AutoSize = true;             

            SelectionLabel.Dock = DockStyle.Fill;
            SelectionLabel.Height = 18;
            SelectionLabel.BackColor = Color.White;
            SelectionLabel.ForeColor = Color.Black;
            SelectionLabel.Padding = new Padding(5, 3, 3, 0);
            SelectionLabel.TextAlign = ContentAlignment.TopLeft;
            SelectionLabel.AutoSize = true;
            SelectionLabel.Cursor = Cursors.Hand;

            StakeBox.Visible = true;
            StakeBox.Dock = DockStyle.Right;
            // Starting stake of 2 until default stakes, a shortcut or a selection's saved stake
            // replace it.
            StakeBox.Stake = 2d;
            StakeBox.TextAlign = HorizontalAlignment.Center;
            StakeBox.Width = StakeWidth;
            StakeBox.BorderStyle = BorderStyle.Fixed3D;
            StakeBox.Cursor = Cursors.Hand;
            // StakeMenu is the stake box's own context menu, so a left click via StakeBox_Click
            // shows the same menu as a right click on the box.
            StakeMenu = StakeBox.ContextMenuStrip;

            Line1.BackColor = Color.White;
            Line1.Dock = DockStyle.Top;
            Line1.Height = 20;
            Controls.Add(Line1);

            Line2.BackColor = Color.White;
            Line2.Dock = DockStyle.Bottom;
            Line2.Height = 20;
            Controls.Add(Line2);

            SilkLabel.BackColor = Color.White;
            SilkLabel.Dock = DockStyle.Left;
            SilkLabel.ImageAlign = ContentAlignment.MiddleLeft;
            SilkLabel.Padding = new Padding(2,2,2,2);
            SilkLabel.Cursor = Cursors.Hand;
            Controls.Add(SilkLabel);

            Line3.BackColor = Color.White;
            Line3.Dock = DockStyle.Bottom;
            // With the separate-line option off, Line3 starts at zero height.
            Line3.Height = Ladder.Options.PL_On_SeparateLine ? 20 : 0;
            Controls.Add(Line3);

            NETLabel.BackColor = Color.FromArgb(245,245,245);
            NETLabel.Text = "NET";
            NETLabel.Dock = DockStyle.Right;
            NETLabel.Padding = new Padding(5, 3, 5, 0);
            NETLabel.AutoSize = true;
            NETLabel.Cursor = Cursors.Hand;

            // Paints the staking-type button once so it shows the initial staking type before any
            // change event fires.
            StakingTypeChange();

            // Static event shared by every header; OnMarketGotSilks filters it to this ladder's
            // market.
            Market.SilksRetrieved.EventHandlers += OnMarketGotSilks;

            SelectionLabel.Click += new EventHandler(SelectionLabel_Click);
            SilkLabel.Click += new EventHandler(SelectionLabel_Click);
            StakeTypeLabel.Click += new EventHandler(StakeTypeButton_Click);
            StakeBox.StakingType.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(StakingTypeChange);
            // Static event of the generic menu item type, so every header subscribes;
            // ChangeStakingType copies the Value of the EnhancedType carried in the event data
            // into this header's staking type.
            FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<EnhancedType<StakingTypeEnum>>.RightClicked.EventHandlers += new VoidEventWithParam<FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<EnhancedType<StakingTypeEnum>>.MenuData>.DataChangedDelegate<FenleVio.CoreDataTypes.FenleVioToolStripMenuItem<EnhancedType<StakingTypeEnum>>.MenuData>(ChangeStakingType);
            // Applying changes in the stake box pushes its stake to every ladder in the row
            // through ChangeAllStaking.
            StakeBox.ApplyChanges.EventHandlers += new VoidEvent.VoidDelegate(ChangeAllStaking);
            WhatIf.EventHandlers += new VoidEventWithParam<LadderHeaderWhatIf>.DataChangedDelegate<LadderHeaderWhatIf>(ChangeWhatIf);
            StakeBox.TextChanged += new EventHandler(StakeBox_TextChanged);
            // Lets the stake box ask the header for its market through GetMarket.
            StakeBox.MyMarket.EventHandlers += new ObjectEvent<Market>.ObjectDelegate(GetMarket);
            StakeBox.Click += new EventHandler(StakeBox_Click);
            BookProfitLabel.Click += new EventHandler(BookProfitLabel_Click);
            NETLabel.Click += new EventHandler(NETLabel_Click);

            // Each part that gets these handlers forwards enter and leave, so hovering over the
            // header makes this ladder current and focuses the stake box, which routes keystrokes
            // to StakeBox_KeyPress.
            SelectionLabel.MouseEnter += new EventHandler(OnMouseEnter);
            SilkLabel.MouseEnter += new EventHandler(OnMouseEnter);
            ProfitLossWinLabel.MouseEnter += new EventHandler(OnMouseEnter);
            ProfitLossWinIfLabel.MouseEnter += new EventHandler(OnMouseEnter);
            ProfitLossLoseLabel.MouseEnter += new EventHandler(OnMouseEnter);
            ProfitLossLoseIfLabel.MouseEnter += new EventHandler(OnMouseEnter);
            BookProfitLabel.MouseEnter += new EventHandler(OnMouseEnter);
            StakeTypeLabel.MouseEnter += new EventHandler(OnMouseEnter);
            Line1.MouseEnter += new EventHandler(OnMouseEnter);
            Line2.MouseEnter += new EventHandler(OnMouseEnter);
            Line3.MouseEnter += new EventHandler(OnMouseEnter);
            StakeTypeHolder.MouseEnter += new EventHandler(OnMouseEnter);
            StakeBox.MouseEnter += new EventHandler(OnMouseEnter);
            SelectionLabel.MouseLeave += new EventHandler(OnMouseLeave);
            SilkLabel.MouseLeave += new EventHandler(OnMouseLeave);
            ProfitLossWinLabel.MouseLeave += new EventHandler(OnMouseLeave);
            ProfitLossWinIfLabel.MouseLeave += new EventHandler(OnMouseLeave);
            ProfitLossLoseLabel.MouseLeave += new EventHandler(OnMouseLeave);
            ProfitLossLoseIfLabel.MouseLeave += new EventHandler(OnMouseLeave);
            BookProfitLabel.MouseLeave += new EventHandler(OnMouseLeave);
            StakeTypeLabel.MouseLeave += new EventHandler(OnMouseLeave);
            Line1.MouseLeave += new EventHandler(OnMouseLeave);
            Line2.MouseLeave += new EventHandler(OnMouseLeave);
            Line3.MouseLeave += new EventHandler(OnMouseLeave);
            StakeTypeHolder.MouseLeave += new EventHandler(OnMouseLeave);
            StakeBox.MouseLeave += new EventHandler(OnMouseLeave);
            // Every header responds to SetDefaultStakes; OnSetDefaultStakes checks the market
            // argument itself.
            SetDefaultStakes.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnSetDefaultStakes);
            StakeBox.KeyPress += new KeyPressEventHandler(StakeBox_KeyPress);
            StakeBox.KeyDown += new KeyEventHandler(StakeBox_KeyDown);
            SetStakingType.EventHandlers += new VoidEventWithParam<StakingTypeEnum>.DataChangedDelegate<StakingTypeEnum>(OnSetStakingType);
            // A header listens to three Pre/Post pairs, from SelectionSortOptions, Ladders and
            // this class, so a switch raised by any of them saves and restores staking through the
            // same two handlers.
            SelectionSortOptions.PreSelectionSwitch.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnPreSelectionSwitch);
            SelectionSortOptions.PostSelectionSwitch.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnPostSelectionSwitch);
            Ladders.PreSelectionSwitch.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnPreSelectionSwitch);
            Ladders.PostSelectionSwitch.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnPostSelectionSwitch);

            HorseInfoLine.BackColor = Color.White;
            HorseInfoLine.Height = 17;
            HorseInfoLine.Dock = DockStyle.Bottom;
            HorseInfoLine.Padding = new Padding(2, 0, 0, 0);
            // Jockey docks left and trainer docks right within the same row; UpdateLadders shrinks
            // their shared font when the two overlap the row width.
            HorseInfoLine.Controls.Add(JockeyLabel);
            HorseInfoLine.Controls.Add(TrainerLabel);

            JockeyLabel.Dock = DockStyle.Left;
            JockeyLabel.BackColor = Color.White;
            JockeyLabel.AutoSize = true;
            TrainerLabel.Dock = DockStyle.Right;
            TrainerLabel.BackColor = Color.White;
            TrainerLabel.AutoSize = true;
            Controls.Add(HorseInfoLine);

            PreSelectionSwitch.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnPreSelectionSwitch);
            PostSelectionSwitch.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnPostSelectionSwitch);

            // A palette change repaints the staking-type button in the current palette colours.
            Palette.PaletteChanged.EventHandlers += new VoidEvent.VoidDelegate(StakingTypeChange);

            ParallelMarketComboBox.SelectedIndexChanged += new EventHandler(ParallelMarketComboBox_SelectedIndexChanged);
           

        }

        /// <summary>
        /// Handler for the static SetStakingType event; sets this header's staking type whichever
        /// header raised it.
        /// </summary>
        private void OnSetStakingType(StakingTypeEnum type)
        {
            StakeBox.StakingType.Value = type;
        }

        /// <summary>
        /// Stores the chosen index on the ladder; setting SelectedIndex from code, as DoLayout and
        /// OnPreSelectionSwitch do, also runs this.
        /// </summary>
        private void ParallelMarketComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Ladder.ParallelMarketIndex = this.ParallelMarketComboBox.SelectedIndex;
        }

        /// <summary>
        /// Rebuilds the header for the current options and selection: names the selection, sizes
        /// rows, detaches movable children, applies fonts, sizes the jockey/trainer row, re-parents
        /// children into two or three rows and resizes the stake box. SuspendLayout and
        /// ResumeLayout keep the re-parenting to a single layout pass.
        /// </summary>
        public void DoLayout()
        {
            SuspendLayout();
            if (Ladder.Selection != null) SelectionLabel.Text = Ladder.Selection.Name;
            // AutoSize is briefly on so SelectionLabel.Height follows its text and current font;
            // each row is two pixels shorter than that, and AutoSize is turned off again at the
            // end so the label can fill its row.
            SelectionLabel.AutoSize = true;
            // Row heights are taken at this point, before the fonts below are assigned.
            Line1.Height = Line2.Height = Line3.Height = SelectionLabel.Height - 2;
           
            // Detaching each movable child lets the chosen mode put it into a different row; if
            // HeaderLines matches neither branch below, these controls stay detached.
            SelectionLabel.Parent = null;
            ProfitLossWinLabel.Parent = null;
            ProfitLossWinIfLabel.Parent = null;
            StakeBox.Parent = null;
            BookProfitLabel.Parent = null;
            ProfitLossLoseLabel.Parent = null;
            ProfitLossLoseIfLabel.Parent = null;
            StakeTypeHolder.Parent = null;
            NETLabel.Parent = null;
            // Made visible here; UpdateLadders decides the final visibility from the net stake and
            // options.
            NETLabel.Visible = true;

            this.ParallelMarketComboBox.Parent = null;
            if (frmLogin.CrazyPsychoMode)
            {
                this.ParallelMarketComboBox.Visible = true;
                // Restores the combo from the ladder's stored index; this raises
                // SelectedIndexChanged, which writes the same index back.
                this.ParallelMarketComboBox.SelectedIndex = this.Ladder.ParallelMarketIndex;
            }

            SelectionLabel.Font = ProfitLossWinLabel.Font = ProfitLossWinIfLabel.Font = StakeBox.Font = BookProfitLabel.Font = ProfitLossLoseLabel.Font = StakeTypeHolder.Font = NETLabel.Font = Ladder.Options.HeaderBoldFont;
			// The what-if labels get a bold italic copy of the header font to set them apart from
			// the actual P/L; the jockey and trainer labels get a regular copy.
			ProfitLossLoseIfLabel.Font = ProfitLossWinIfLabel.Font = new Font(SelectionLabel.Font, FontStyle.Bold | FontStyle.Italic);
            JockeyLabel.Font = TrainerLabel.Font = new Font(SelectionLabel.Font, FontStyle.Regular);
            Ladder.StakeButtons.DoLayout();

            if (Ladder.Selection != null)
            {
                // The jockey/trainer row is three quarters of the label height, with integer
                // division (a label height of 18 gives 18/4*3 = 12), only when ShowJockeyTrainer
                // is on and the event type id is 7 or 100004.
                HorseInfoLine.Height = Ladder.Options.ShowJockeyTrainer 
                    && (Ladder.Selection.Market.EventTypeId == 7 || Ladder.Selection.Market.EventTypeId == 100004) ? SelectionLabel.Height / 4 * 3 : 0;
                // Second filter: the row keeps that height only when the Betdaq flag is set or the
                // market's ISO3 country is GBR, IRL, AUS or NZL, otherwise it collapses to zero.
                // With no selection, the row keeps whatever height it had.
                HorseInfoLine.Height = (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq 
                        || Ladder.Selection.Market.CountryISO3 == "GBR" 
                        || Ladder.Selection.Market.CountryISO3 == "IRL"
                        || Ladder.Selection.Market.CountryISO3 == "AUS"
                        || Ladder.Selection.Market.CountryISO3 == "NZL")
                        ? HorseInfoLine.Height : 0;
            }

            // Two-line mode: Line1 holds name, stake box and type button; Line2 holds the P/L
            // labels, NET and book profit; Line3 is hidden and left out of the height.
            if (Ladder.Options.HeaderLines.Value == LadderOptions.HeaderLinesEnum._2_Line)
            {
                BookProfitLabel.Dock = DockStyle.Right;
                NETLabel.Dock = DockStyle.Right;
                BookProfitLabel.TextAlign = ContentAlignment.TopLeft;
                NETLabel.TextAlign = ContentAlignment.TopLeft;
                ProfitLossLoseLabel.Dock = DockStyle.Left;
                ProfitLossLoseIfLabel.Dock = DockStyle.Left;
                ParallelMarketComboBox.Dock = DockStyle.Left;
                Line3.Visible = false;
                                
                // The order of Add calls decides where docked controls sit within a row, so
                // reordering them moves the labels.
                Line1.Controls.Add(SelectionLabel);
                Line1.Controls.Add(StakeBox);
                Line1.Controls.Add(StakeTypeHolder);
                Line2.Controls.Add(this.ProfitLossLoseIfLabel);
                Line2.Controls.Add(this.ProfitLossLoseLabel);
                Line2.Controls.Add(this.ProfitLossWinIfLabel);
                Line2.Controls.Add(this.ProfitLossWinLabel);
                Line2.Controls.Add(NETLabel);
                Line2.Controls.Add(BookProfitLabel);
                if (frmLogin.CrazyPsychoMode)
                {
                    Line2.Controls.Add(ParallelMarketComboBox);
                }
                // Height is the sum of the two rows and the jockey/trainer row, which may be zero.
                this.Height = Line1.Height + Line2.Height + HorseInfoLine.Height;
                // The silk, docked left across the full header, is aligned to the top in this
                // mode.
                SilkLabel.ImageAlign = ContentAlignment.TopLeft;
            }

            // Three-line mode: Line1 holds stake box, NET and book profit, Line2 the name, Line3
            // the P/L labels; NET and book profit move to the left and the lose labels to the
            // right.
            if (Ladder.Options.HeaderLines.Value == LadderOptions.HeaderLinesEnum._3_Line)
            {
                Line3.Visible = true;
                BookProfitLabel.Dock = DockStyle.Left;
                NETLabel.Dock = DockStyle.Left;
                ProfitLossLoseLabel.Dock = DockStyle.Right;
                ProfitLossLoseIfLabel.Dock = DockStyle.Right;

                BookProfitLabel.TextAlign = ContentAlignment.TopRight;
                NETLabel.TextAlign = ContentAlignment.TopRight;
                ParallelMarketComboBox.Dock = DockStyle.Left;

                Line1.Controls.Add(StakeBox);
                Line1.Controls.Add(NETLabel);
                Line1.Controls.Add(BookProfitLabel);
                Line2.Controls.Add(SelectionLabel);
                Line3.Controls.Add(this.ProfitLossWinIfLabel);
                Line3.Controls.Add(this.ProfitLossWinLabel);
                Line3.Controls.Add(this.ProfitLossLoseLabel);
                Line3.Controls.Add(this.ProfitLossLoseIfLabel);
                
                // For a market of type O whose number of winners is not 1, the staking-type button
                // sits beside the selection name in Line2; otherwise it joins the P/L labels in
                // Line3.
                if (Ladder.Selection != null
                    && Ladder.Selection.Market.MarketType == MarketTypeEnum.O 
                    && Ladder.Selection.Market.NumberOfWinners != 1)
                {
                    Line2.Controls.Add(StakeTypeHolder);
                }
                else
                {
                    Line3.Controls.Add(StakeTypeHolder);
                }

                if (frmLogin.CrazyPsychoMode)
                {
                    Line3.Controls.Add(ParallelMarketComboBox);
                }
                // Height sums all three rows plus the jockey/trainer row.
                this.Height = Line1.Height + Line2.Height + Line3.Height + HorseInfoLine.Height;
                SilkLabel.ImageAlign = ContentAlignment.BottomLeft;               
            }

            // Turned off so the Fill-docked label stretches to the space left in its row instead
            // of sizing to its text.
            SelectionLabel.AutoSize = false;

            // Nulls are passed because the handler reads only StakeBox; this refits the stake box
            // width to the font assigned above.
            StakeBox_TextChanged(null, null);
            ResumeLayout();
        }

        /// <summary>
        /// Marks this ladder as current and gives its stake box keyboard focus, so shortcuts typed
        /// while hovering reach StakeBox_KeyPress.
        /// </summary>
        private void OnMouseEnter(object sender, EventArgs e)
        {
            Ladder.CurrentLadder = Ladder;
            Ladder.Header.StakeBox.Focus();
        }

        /// <summary>
        /// Clears the current ladder only if it is still this one, so leaving this header after the
        /// pointer has entered another ladder does not wipe that ladder's claim.
        /// </summary>
        private void OnMouseLeave(object sender, EventArgs e)
        {
            
            if (Ladder.CurrentLadder == Ladder) Ladder.CurrentLadder = null;
        }

        /// <summary>
        /// Every header receives SilksRetrieved; only one showing a selection from that market
        /// repaints.
        /// </summary>
        protected void OnMarketGotSilks(Market Market)
        {
            if (Ladder.Selection != null 
                && Market == Ladder.Selection.Market)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Refreshes content from Ladder.Selection and does nothing when there is no selection:
        /// jockey and trainer, net stake label, stake box colour, P/L and book-profit labels, full
        /// name and silk.
        /// </summary>
        public void UpdateLadders()
        {
            if (Ladder.Selection != null)
            {
                // Missing silks data or a null name leaves the label empty rather than stale.
                if (Ladder.Selection.RacingSilks != null && Ladder.Selection.RacingSilks.jockeyName != null)
                {
                    JockeyLabel.Text = Ladder.Selection.RacingSilks.jockeyName;
                }
                else
                {
                    JockeyLabel.Text = "";
                }
                if (Ladder.Selection.RacingSilks != null && Ladder.Selection.RacingSilks.trainerName != null)
                {
                    TrainerLabel.Text = Ladder.Selection.RacingSilks.trainerName;
                }
                else
                {
                    TrainerLabel.Text = "";
                }
                // Each pass rebuilds both fonts 0.5pt smaller until the two labels fit the row or
                // the size is no more than 0.5; for example 8.25pt steps to 7.75, 7.25 and so on.
                // Nothing here grows the font back; DoLayout resets it from the header font.
                while (TrainerLabel.Width + JockeyLabel.Width > HorseInfoLine.Width && TrainerLabel.Font.Size > 0.5f)
                {
                    TrainerLabel.Font = JockeyLabel.Font = new Font(TrainerLabel.Font.FontFamily, TrainerLabel.Font.Size - 0.5f, FontStyle.Regular);
                }
                StakeBox.NET_Stake = Ladder.Selection.BetManager.NetStake;
                // The text shows the absolute net stake; the sign is shown by colour instead.
                NETLabel.Text = TranslationManager.CurrencyDisplay(Math.Abs(StakeBox.NET_Stake));
                // Shown only when the net stake rounds to a non-zero amount at two decimals and
                // NetStakeInHeader is on; 0.004 rounds to 0 and hides it. A positive net stake
                // uses the Lay Detail colour, zero or negative the Back Detail colour.
                NETLabel.Visible = Math.Round(StakeBox.NET_Stake, 2) != 0 && Ladder.Options.NetStakeInHeader;
                NETLabel.BackColor = StakeBox.NET_Stake > 0d ? Palette.Colour("Lay Detail") : Palette.Colour("Back Detail");
                NETLabel.ForeColor = Color.Black;

                // When the net stake is zero, the box shows NET and the option is
                // Set_To_Last_Stake, the stake is assigned to itself so the Stake setter runs
                // again on the last stake.
                if (Ladder.Selection.BetManager.NetStake == 0d && StakeBox.Text == "NET" && Ladder.Options.OnZeroNetStake.Value == LadderOptions.OnZeroNetStakeEnum.Set_To_Last_Stake)
                {
                    StakeBox.Stake = StakeBox.Stake;
                }

                StakeBox.BackColor = Palette.Colour("Control Back Color");

                // Goes through ProfitLossLabel's hiding Text setter because the field is typed as
                // ProfitLossLabel; since it runs on every update, a flashed label returns to white
                // on a later update after the persistence time.
                ProfitLossWinLabel.Text = Ladder.Selection.DisplayIfWinPL;
                ProfitLossWinLabel.ForeColor = Ladder.Selection.IfWinPositive ? Palette.Colour("Positive Value Color") : Palette.Colour("Negative Value Color");
                ProfitLossLoseLabel.Text = Ladder.Selection.DisplayIfLossPL;
                ProfitLossLoseLabel.ForeColor = Ladder.Selection.IfLossPositive ? Palette.Colour("Positive Value Color") : Palette.Colour("Negative Value Color");
                BookProfitLabel.Text = Ladder.Selection.DisplayBookProfitLoss;
                // Only a strictly positive book profit gets the positive colour; zero shows in the
                // negative colour.
                BookProfitLabel.ForeColor = Ladder.Selection.BookProfitLoss() > 0 ? Palette.Colour("Positive Value Color") : Palette.Colour("Negative Value Color");
                // Bold font and a hand cursor appear only when HedgeStake at the last matched
                // price is non-zero.
                BookProfitLabel.Font = Ladder.Selection.HedgeStake(Ladder.Selection.LastPriceMatched) == 0 ? Ladder.Options.HeaderStandardFont : Ladder.Options.HeaderBoldFont;
                BookProfitLabel.Cursor = Ladder.Selection.HedgeStake(Ladder.Selection.LastPriceMatched) == 0 ? Cursors.Default : Cursors.Hand;
                SelectionLabel.Text = Ladder.Selection.DisplayNameFull;

                // The silk shows only when the selection has an image and the ShowSilks
                // application option is on.
                if (Ladder.Selection.SilkImage != null
                     && Options.ApplicationOptionsManager.ApplicationOptions.ShowSilks)
                {
                    SilkLabel.Image = Ladder.Selection.SilkImage;
                    // Four extra pixels cover the label's padding of 2 on each side; the else
                    // branch hides the silk by zero width and leaves the image set.
                    SilkLabel.Width = SilkLabel.Image.Width + 4;
                }
                else
                {
                    SilkLabel.Width = 0;
                }
            }
        }

        #region Initialization

        /// <summary>
        /// Shared by the selection label and the silk, so clicking either opens the chooser at the
        /// pointer.
        /// </summary>
        private void SelectionLabel_Click(object sender, EventArgs e)
        {
            SelectionChooser.Show(MousePosition);
        }

        /// <summary>
        /// Focuses the stake box before showing the menu so keystrokes keep going to the stake box
        /// shortcuts.
        /// </summary>
        private void StakeTypeButton_Click(object sender, EventArgs e)
        {
            StakeBox.Focus();
            StakingMenu.Show(MousePosition);
        }

        /// <summary>
        /// Context menu over the stake box's EnhancedType&lt;StakingTypeEnum&gt;; MenuObject is
        /// that shared instance, so items read and write the header's staking type. Items for the
        /// six staking types are added in the constructor and rebuilt each time the menu opens.
        /// </summary>
        public class StakingTypeMenu : FenleVioContextMenuStrip<EnhancedType<StakingTypeEnum>>
        {
            Ladder Ladder;

            public StakingTypeMenu(EnhancedType<StakingTypeEnum> StakingType, Ladder ladder) : base(StakingType)
            {
                this.Ladder = ladder;
                this.ShowImageMargin = false;
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Stake)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Liability)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Tick_Profit)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Book_Profit)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Payout)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Exposure)));
            }

            /// <summary>
            /// Fresh items are built on each opening so they reflect the current staking type;
            /// layout runs with AutoSize on, then the menu is fixed at 150 pixels wide before the
            /// base handler runs.
            /// </summary>
            protected override void OnOpened(EventArgs e)
            {
                this.AutoSize = true;
                Items.Clear();
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Stake)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Liability)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Tick_Profit)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Book_Profit)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Payout)));
                Items.Add(new StakingTypeMenuItem(Ladder, MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Exposure)));
                this.PerformLayout();
                this.AutoSize = false;
                this.Width = 150 ;
                base.OnOpened(e);
            }

            /// <summary>
            /// Menu entry for one staking type that draws its own letter badge and translated name
            /// instead of the default text.
            /// </summary>
            public class StakingTypeMenuItem : EnhancedTypeSubMenu<StakingTypeEnum>.EnhancedTypeMenuItem<StakingTypeEnum>
            {
                Ladder Ladder;
                public StakingTypeMenuItem(Ladder ladder, EnhancedType<StakingTypeEnum> Data, EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum> menuItem) : base(Data, menuItem)
                {
                    this.Ladder = ladder;
                    Padding = new Padding(0);
                    BackColor = Color.White;
                    AutoSize = false;                  
                }

                /// <summary>
                /// Bold font marks the item whose Data equals the current staking type; the width
                /// is one pixel less than the parent menu, so Parent must be set when this runs.
                /// </summary>
                public override void SetMenu()
                {
                    this.Font = MenuItem.Data == MenuObject.Value ? this.Ladder.Options.HeaderBoldFont : this.Ladder.Options.HeaderStandardFont;
                    base.SetMenu();
                    this.Enabled = true;
                    this.Width = Parent.Width - 1;
                }
                
                /// <summary>
                /// Text is blanked before the base paint so the default text is not drawn; the item
                /// then fills a square of side Height at x = 2 in the type's dark colour, draws the
                /// type letter centred in white, and draws the translated name (underscores as
                /// spaces, Tick_Profit becomes "Tick Profit") from x = Height + 5.
                /// </summary>
                protected override void OnPaint(PaintEventArgs e)
                {
                    Text = "";
                    base.OnPaint(e);
                    using (Brush b = new SolidBrush(StakeControl.StakingTypeBackColorDark(MenuItem.Data)))
                    {
                        e.Graphics.FillRectangle(b, 2, 0, Height, Height-1);
                    }
                    using (Brush b = new SolidBrush(Color.White))
                    {
                        e.Graphics.DrawString(StakeControl.StakingTypeLetter(MenuItem.Data), Font, b, new RectangleF(2, 0, Height, Height), MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    }
                    using (Brush b = new SolidBrush(Color.Black))
                    {
                        e.Graphics.DrawString(TranslationManager.Translate("Misc Controls", MenuItem.Text.Replace('_', ' ')), Font, b, new RectangleF(Height + 5, 0, Width - Height - 5, Height), MainInfoPanel.InfoControl.StringFormat_Left_Center);
                    }


                }

            }

      
        }

        /// <summary>
        /// Repaints the header's staking-type button with the current type's letter and dark
        /// colour; run on staking-type changes, palette changes and default-stake resets.
        /// </summary>
        private void StakingTypeChange()
        {
            StakeTypeLabel.Text = StakeControl.StakingTypeLetter(StakeBox.StakingType.Value);
            StakeTypeLabel.BackColor = StakeControl.StakingTypeBackColorDark(StakeBox.StakingType.Value);
            StakeTypeLabel.ForeColor = Color.White;
        }

        /// <summary>
        /// Runs on every header for any staking-type menu item's right click, so each copies the
        /// same value.
        /// </summary>
        private void ChangeStakingType(FenleVioToolStripMenuItem<EnhancedType<StakingTypeEnum>>.MenuData newType)
        {
            StakeBox.StakingType.Value = newType.Data.Value;
        }

        /// <summary>
        /// Pushes this header's stake to every ladder in the row's Ladders collection; an exception
        /// is logged and not passed back to the event raiser.
        /// </summary>
        private void ChangeAllStaking()
        {
            try
            {
                Ladder.LadderRow.Ladders.SetStake(StakeBox.Stake);
            }
            catch (Exception a)
            {
                ErrorManager.LogException(this, "ChangeAllStaking()", a);
            }
        }

        /// <summary>
        /// Sets both the numeric stake and the visible text; the text is the double's default
        /// ToString in the current culture, so 2.5 becomes "2.5".
        /// </summary>
        public void SetStake(double stake)
        {
            StakeBox.Stake = stake;
            StakeBox.Text = stake.ToString();
        }

        /// <summary>
        /// Handles WhatIf raised by any header. It returns early when either ladder has no
        /// selection or the markets differ; a zero price or ShowWhatIf off clears both labels. Only
        /// market type O computes values: the win label on every ladder of a single-winner market,
        /// or on the raising ladder itself, and the lose label only on the raising ladder when the
        /// number of winners is not 1.
        /// </summary>
        public void ChangeWhatIf(LadderHeaderWhatIf whatIf)
        {
            if (
                Ladder.Selection == null
                || whatIf.Ladder.Selection == null
                || Ladder.Selection.Market != whatIf.Ladder.Selection.Market
                )
            {
                return;
            }

            if (whatIf.Price == 0 || !Ladder.Options.ShowWhatIf)
            {
                ProfitLossWinIfLabel.Text = "";
                ProfitLossLoseIfLabel.Text = "";
                return;
            }

            if (Ladder.Selection.Market.MarketType == MarketTypeEnum.O)
            {
                if (Ladder.Selection.Market.NumberOfWinners == 1
                    || ( Ladder.Selection == whatIf.Ladder.Selection))
                {
                    // Shows "> " plus the absolute net P/L and carries the sign by colour; -3.5
                    // shows "> " with the currency display of 3.5 in the negative colour, and zero
                    // uses the positive colour.
                    double pl = PLDisplayInfo.GetProfitLossNet(whatIf.WhatIfWin(Ladder.Selection), Ladder.Selection.Market);
                    ProfitLossWinIfLabel.ForeColor = pl < 0 ? Palette.Colour("Negative Value Color") : Palette.Colour("Positive Value Color");
                    ProfitLossWinIfLabel.Text = "> " + TranslationManager.CurrencyDisplay(Math.Abs(pl));
                }
                if (Ladder.Selection.Market.NumberOfWinners != 1
                    && (Ladder.Selection == whatIf.Ladder.Selection))
                {
                    double pl = PLDisplayInfo.GetProfitLossNet(whatIf.WhatIfLose(Ladder.Selection), Ladder.Selection.Market);
                    ProfitLossLoseIfLabel.ForeColor = pl < 0 ? Palette.Colour("Negative Value Color") : Palette.Colour("Positive Value Color");
                    ProfitLossLoseIfLabel.Text = "> " + TranslationManager.CurrencyDisplay(Math.Abs(pl));
                }
            }
           
        }

        /// <summary>
        /// Answers the stake box's MyMarket request with the market of the ladder row's Ladders
        /// rather than of Ladder.Selection.
        /// </summary>
        public Market GetMarket()
        {
            return Ladder.LadderRow.Ladders.Market;
        }

        /// <summary>
        /// A left click on the stake box opens its own context menu at the pointer.
        /// </summary>
        private void StakeBox_Click(object sender, EventArgs e)
        {
            StakeMenu.Show(MousePosition);
        }

        /// <summary>
        /// Width fits the text plus one extra "8", with "88" as the shortest measured string, plus
        /// 4 pixels: "5" measures "888" and "12.50" measures "12.508", using the shared
        /// Ladders.SizingGraphics.
        /// </summary>
        private void StakeBox_TextChanged(object sender, EventArgs e)
        {
            string Measure = StakeBox.Text.Length > "88".Length ? StakeBox.Text : "88";
            Measure += "8";
            StakeBox.Width = 4 + (int)Ladders.SizingGraphics.MeasureString(Measure, StakeBox.Font).Width;
        }

        /// <summary>
        /// Label whose Text hides Label.Text: a changed value stamps LastChange, and each
        /// assignment, changed or not, paints the background yellow while within
        /// LTPFlashPersistence milliseconds of the last change and white afterwards or when empty.
        /// With a persistence of 500, a new text at t = 0 is yellow, the same text again at t = 300
        /// stays yellow, and at t = 600 it turns white. Only assignments through a ProfitLossLabel
        /// reference reach this setter.
        /// </summary>
        private class ProfitLossLabel : Label
        {
            private Ladder Ladder;
            DateTime LastChange = DateTime.MinValue;
            new public string Text
            {
                get
                {
                    return base.Text;
                }
                set
                {
                    if (base.Text != value)
                    {
                        LastChange = DateTime.Now;
                        base.Text = value;
                    }
                    if ((DateTime.Now - LastChange).TotalMilliseconds > Ladder.Options.LTPFlashPersistence || base.Text == "")
                    {
                        BackColor = Color.White;
                    }
                    else
                    {
                        BackColor = Color.Yellow;
                    }
                }
            }
            public ProfitLossLabel(Ladder ladder)
            {
                Ladder = ladder;
            }
        }

        /// <summary>
        /// Hedges this ladder's selection only when a book profit is displayed; an empty label
        /// ignores clicks.
        /// </summary>
        private void BookProfitLabel_Click(object sender, EventArgs e)
        {
            if (BookProfitLabel.Text != "") Ladder.Hedge(Ladder.Selection, false, BetfairAPIImplementations.PlaceBetSource.LADDER_HEADER_BOOK_PROFIT_CLICK);
        }

        /// <summary>
        /// A null market resets every header with a selection; otherwise only headers on that
        /// market. Both stake and type come from the back-bet defaults, and the button is repainted
        /// explicitly.
        /// </summary>
        private void OnSetDefaultStakes(Market market)
        {
            if (Ladder.Selection != null)
            {
                if (market == null || market == Ladder.Selection.Market)
                {
                    StakeBox.Stake = ApplicationOptionsManager.DefaultStakingOptions.Stake(BetTypeEnum.B).Value;
                    StakeBox.StakingType.Value = ApplicationOptionsManager.DefaultStakingOptions.StakeType(BetTypeEnum.B).Value;
                    StakingTypeChange();
                }
            }
        }


        /// <summary>
        /// Puts NET into the stake box and selects it so the next keystroke replaces it.
        /// </summary>
        private void NETLabel_Click(object sender, EventArgs e)
        {
            StakeBox.Text = "NET";
            StakeBox.SelectAll();
        }

        /// <summary>
        /// Chooser entry for one selection: bold when some ladder already shows it (data.Ladder
        /// non-null), with its silk as the image. With saddle cloths enabled and a non-zero number,
        /// the number is prefixed; numbers below 10 get two extra spaces so they line up, 7 giving
        /// "7   Name" and 12 giving "12 Name".
        /// </summary>
        private class SelectionChooserMenuItem : FenleVioToolStripMenuItem<SelectionChooserMenuData>
        {
            Ladder Ladder;
            Label PriceLabel = new Label();
            public SelectionChooserMenuItem(SelectionChooserMenuData data, Ladder ladder) : base(data, data.Selection.DisplayName, null)
            {
                Ladder = ladder;
                Font = data.Ladder == null ? Ladder.Options.HeaderStandardFont : Ladder.Options.HeaderBoldFont;
                Image = data.Selection.SilkImage;
                Checked = Ladder == data.Ladder;
                BackColor = Color.White;
                Padding = new Padding(0);
                if (Options.ApplicationOptionsManager.ApplicationOptions.ShowSaddleColth.Value == true && ((data.Selection.RacingSilks != null) && (data.Selection.RacingSilks.saddleCloth != 0)))
                {
                    if (data.Selection.RacingSilks.saddleCloth < 10)
                        Text = "  " + Text;

                    Text = data.Selection.RacingSilks.saddleCloth + " " + Text;
                }
            }

            /// <summary>
            /// After the normal paint, the selection's last traded price is drawn right-aligned 5
            /// pixels from the right edge.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                using (Brush b = new SolidBrush(Color.Black))
                {
                    e.Graphics.DrawString(MenuObject.Selection.DisplayLastTradedPrice, Font, b, new RectangleF(0, 0, Width - 5, Height), MainInfoPanel.InfoControl.StringFormat_Right_Center);
                }
            }

            /// <summary>
            /// Raises the static PreSelectionSwitch so headers on this market save their staking,
            /// swaps this ladder's selection with the chosen one in the market's display manager,
            /// then raises PostSelectionSwitch so the headers restore staking for what they now
            /// show; the order must stay save, swap, restore.
            /// </summary>
            protected override void OnClick(EventArgs e)
            {
                PreSelectionSwitch.TriggerEvent(Ladder.LadderRow.Ladders.Market);
                Ladder.LadderRow.Ladders.Market.selectionDisplayManager.Swap(Ladder.Selection, MenuObject.Selection);
                PostSelectionSwitch.TriggerEvent(Ladder.LadderRow.Ladders.Market);
                base.OnClick(e);
            }
        }

        /// <summary>
        /// Chooser over this ladder; the constructor adds only a separator and the real items are
        /// rebuilt each time the menu opens.
        /// </summary>
        private class SelectionChooserMenu : FenleVioContextMenuStrip<Ladder>
        {
            public SelectionChooserMenu(Ladder ladder) : base(ladder)
            {                
                Items.Add(new ToolStripSeparator());            
            }

            protected override void OnOpened(EventArgs e)
            {
                Items.Clear();
                // Gets menu data for the selections from the row's Ladders and skips entries whose
                // ladder is this one.
                List<SelectionChooserMenuData> MenuItems = MenuObject.LadderRow.Ladders.GetSelectionMenuItems();

                foreach (SelectionChooserMenuData data in MenuItems)
                {
                    if (data.Ladder != MenuObject)
                    {
                        Items.Add(new SelectionChooserMenuItem(data, MenuObject));
                    }
                }

                // The image margin is decided from the first entry of the full list, which may be
                // an entry skipped above; an empty list gives no margin.
                ShowImageMargin = MenuItems.Count > 0 && MenuItems[0].Selection != null && MenuItems[0].Selection.SilkImage != null;
                base.OnOpened(e);
            }

        }


        /// <summary>
        /// Maps letter keys in either case to a stake-button index and bet type: Q W E Y U back on
        /// buttons 0 to 4, I O P A D lay on buttons 0 to 4. On a match it raises
        /// Ladder.ParallelMarketBet with price 0, the current stake, the bet type and the button
        /// index, and returns true so the caller stops further shortcut handling; an exception is
        /// logged and the flag set so far is returned.
        /// </summary>
        bool PsychoShortcut(KeyPressEventArgs e)
        {
            bool returnVal = false;
            try
            {
                int stakeButton = 0;
                BetTypeEnum betType = BetTypeEnum.B;

                switch (e.KeyChar)
                {
                    case 'Q':
                    case 'q':                    
                        returnVal = true;
                        stakeButton = 0;
                        betType = BetTypeEnum.B;
                        break;
                    case 'W':
                    case 'w':                     
                        returnVal = true;
                        stakeButton = 1;
                        betType = BetTypeEnum.B;
                        break;
                    case 'E':
                    case 'e':                    
                        returnVal = true;
                        stakeButton = 2;
                        betType = BetTypeEnum.B;
                        break;
                    case 'Y':
                    case 'y':                    
                        returnVal = true;
                        stakeButton = 3;
                        betType = BetTypeEnum.B;
                        break;
                    case 'U':
                    case 'u':                   
                        returnVal = true;
                        stakeButton = 4;
                        betType = BetTypeEnum.B;
                        break;
                    case 'I':
                    case 'i':                    
                        returnVal = true;
                        stakeButton = 0;
                        betType = BetTypeEnum.L;
                        break;
                    case 'O':
                    case 'o':                    
                        returnVal = true;
                        stakeButton = 1;
                        betType = BetTypeEnum.L;
                        break;
                    case 'P':
                    case 'p':                    
                        returnVal = true;
                        stakeButton = 2;
                        betType = BetTypeEnum.L;
                        break;
                    case 'A':
                    case 'a':                    
                        returnVal = true;
                        stakeButton = 3;
                        betType = BetTypeEnum.L;
                        break;
                    case 'D':
                    case 'd':                    
                        returnVal = true;
                        stakeButton = 4;
                        betType = BetTypeEnum.L;
                        break;
                    default:
                        returnVal = false;
                        break;
                }

                if (returnVal)
                {
                    double price = 0;
                    double stake = this.StakeBox.Stake;

                    Ladder.ParallelMarketBet.TriggerEvent(new ParallelMarketData(price, stake, betType, false, false, false, null, 1, stakeButton));
                }

            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "PsychoShortcut()", ex);
            }

            return returnVal;
        }


        #region KeyPress

        /// <summary>
        /// Records the modifiers of the key going down so StakeBox_KeyPress can match shortcuts
        /// that need Ctrl or Shift.
        /// </summary>
        void StakeBox_KeyDown(object sender, KeyEventArgs e)
        {
            CtrlPressed = e.Modifiers == Keys.Control;
            ShiftPressed = e.Modifiers == Keys.Shift;
        }

        /// <summary>
        /// Runs only with KeyboardShortcuts on. The checks are independent, so a keystroke matching
        /// several configured shortcuts runs each of them. Plain names act on this header or
        /// selection; "Market" variants raise SetStakingType for every header, or pass null to
        /// CancelAllBets to cover the whole market. Shortcuts that use Ladder.Selection need a
        /// selection.
        /// </summary>
        private void StakeBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Ladder.Options.KeyboardShortcuts)
                return;

            // In CrazyPsychoMode the letter shortcuts of PsychoShortcut take priority and end
            // handling when they match.
            if (frmLogin.CrazyPsychoMode && PsychoShortcut(e))
                return;
            
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Sort", e, CtrlPressed, ShiftPressed))
            {
                // Sorting is wrapped in the Pre/Post switch events so every header saves and
                // restores its staking around the reordering.
                FenleVio.Options.SelectionSortOptions.PreSelectionSwitch.TriggerEvent(Ladder.Selection.Market);
                Ladder.LadderRow.Ladders.Market.selectionDisplayManager.SelectionSortOptions.Sort.TriggerEvent();
                FenleVio.Options.SelectionSortOptions.PostSelectionSwitch.TriggerEvent(Ladder.Selection.Market);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Hedge", e, CtrlPressed, ShiftPressed))
            {
                Ladder.Hedge(Ladder.Selection, false, BetfairAPIImplementations.PlaceBetSource.LADDER_AND_STAKES_HEDGE_SHORTCUT);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Hedge Market", e, CtrlPressed, ShiftPressed))
            {
                Ladder.LadderRow.Ladders.HedgeMarket(BetfairAPIImplementations.PlaceBetSource.LADDER_AND_STAKES_HEDGE_MARKET_SHORTCUT);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Stake", e, CtrlPressed, ShiftPressed))
            {
                StakeBox.StakingType.Value = StakingTypeEnum.Stake;
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Stake Market", e, CtrlPressed, ShiftPressed))
            {
                // Every header subscribed to SetStakingType changes to Stake, not just this one.
                SetStakingType.TriggerEvent(StakingTypeEnum.Stake);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Liability", e, CtrlPressed, ShiftPressed))
            {
                StakeBox.StakingType.Value = StakingTypeEnum.Liability;
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Liability Market", e, CtrlPressed, ShiftPressed))
            {
                SetStakingType.TriggerEvent(StakingTypeEnum.Liability);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Tick", e, CtrlPressed, ShiftPressed))
            {
                StakeBox.StakingType.Value = StakingTypeEnum.Tick_Profit;
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Tick Market", e, CtrlPressed, ShiftPressed))
            {
                SetStakingType.TriggerEvent(StakingTypeEnum.Tick_Profit);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Book", e, CtrlPressed, ShiftPressed))
            {
                StakeBox.StakingType.Value = StakingTypeEnum.Book_Profit;
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Book Market", e, CtrlPressed, ShiftPressed))
            {
                SetStakingType.TriggerEvent(StakingTypeEnum.Book_Profit);

            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Payout", e, CtrlPressed, ShiftPressed))
            {
                StakeBox.StakingType.Value = StakingTypeEnum.Payout;
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Payout Market", e, CtrlPressed, ShiftPressed))
            {
                SetStakingType.TriggerEvent(StakingTypeEnum.Payout);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Exposure", e, CtrlPressed, ShiftPressed))
            {
                StakeBox.StakingType.Value = StakingTypeEnum.Exposure;
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Exposure Market", e, CtrlPressed, ShiftPressed))
            {
                SetStakingType.TriggerEvent(StakingTypeEnum.Exposure);
            }
            
            // Flips the shared CentreAllLadders option rather than centring only this ladder.
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Centre All Ladders", e, CtrlPressed, ShiftPressed))
            {
                Ladder.Options.CentreAllLadders.Toggle();
                
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Cancel All Bets", e, CtrlPressed, ShiftPressed))
            {
                // Passing this selection limits cancelling to it; the Market variants below pass
                // null for the whole market.
                Ladder.Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, true, Ladder.Selection);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Cancel All Bets Market", e, CtrlPressed, ShiftPressed))
            {
                Ladder.Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Bets, true, null);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Cancel All Lay Bets", e, CtrlPressed, ShiftPressed))
            {
                Ladder.Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Lay_Bets, true, Ladder.Selection);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Cancel All Lay Bets Market", e, CtrlPressed, ShiftPressed))
            {
                Ladder.Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Lay_Bets, true, null);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Cancel All Back Bets", e, CtrlPressed, ShiftPressed))
            {
                Ladder.Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Back_Bets, true, Ladder.Selection);
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Cancel All Back Bets Market", e, CtrlPressed, ShiftPressed))
            {
                Ladder.Selection.Market.CancelAllBets(Market.CancelBetsEnum.Cancel_All_Back_Bets, true, null);
            }
            // Same as clicking the NET label, followed by selecting the text again.
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Net Stake Select", e, CtrlPressed, ShiftPressed))
            {
                this.NETLabel_Click(null, null);
                StakeBox.SelectAll();
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Stake Restore", e, CtrlPressed, ShiftPressed))
            {
                // Assigning the stake to itself reruns the Stake setter, then selects the text so
                // typing replaces it.
                StakeBox.Stake = StakeBox.Stake;
                StakeBox.SelectAll();
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("LadderAndStakes", "Default Stake", e, CtrlPressed, ShiftPressed))
            {
                // Sets the back-bet default stake, then raises ApplyChanges so ChangeAllStaking
                // copies it to every ladder in the row.
                StakeBox.Stake = ApplicationOptionsManager.DefaultStakingOptions.Stake(BetTypeEnum.B).Value;
                StakeBox.ApplyChanges.TriggerEvent();
            }



        }



        #endregion KeyPress

        #region SelectionChange

        /// <summary>
        /// Resets the combo to index 0 on every header before the market check, which also writes 0
        /// to Ladder.ParallelMarketIndex through its handler. For this ladder's market under
        /// Use_Selection_Staking, it stores stake, staking type and box text on the current
        /// selection so OnPostSelectionSwitch can restore them.
        /// </summary>
        public void OnPreSelectionSwitch(Market market)
        {
            this.ParallelMarketComboBox.SelectedIndex = 0;

            if (Ladder.Selection != null 
                && Ladder.Selection.Market == market
                && Options.ApplicationOptionsManager.ApplicationOptions.OnSelectionChange.Value == ApplicationOptions.OnSelectionChangeEnum.Use_Selection_Staking)
            {
                Ladder.Selection.currentLadderProperties = new Selection.CurrentLadderProperties(StakeBox.Stake, StakeBox.StakingType.Value, Ladder.Header.StakeBox.Text);
            }
        }

        /// <summary>
        /// Reads the properties saved on whatever selection this ladder shows after the switch;
        /// nothing happens if none were saved or the option is off. A NET flag puts NET back in the
        /// box, and the ladder is refreshed last so it draws with the restored staking.
        /// </summary>
        public void OnPostSelectionSwitch(Market market)
        {
            if (Ladder.Selection != null  
                && Ladder.Selection.Market == market 
                && Ladder.Selection.currentLadderProperties != null
                && Options.ApplicationOptionsManager.ApplicationOptions.OnSelectionChange.Value == ApplicationOptions.OnSelectionChangeEnum.Use_Selection_Staking)
            {
                StakeBox.Stake = Ladder.Selection.currentLadderProperties.Stake;
                StakeBox.StakingType.Value = Ladder.Selection.currentLadderProperties.StakingType;
                if (Ladder.Selection.currentLadderProperties.IsNet) StakeBox.Text = "NET";
                Ladder.UpdateLadders(false);
            }
        }
        #endregion SelectionChange
        #endregion Methods
    }




}
