using System;
using System.Windows.Forms;
using ZedGraph;
using FenleVio.CoreDataTypes;
using System.Drawing;
using FenleVio.Options;
using BetfairAPI;
using BetfairAPI.DataTypes;

namespace FenleVio.Graphs
{
    public class WeightOfMoneyGraph : MarketGraph
    {
        /// <summary>
        /// Standard TALLALOR++ option provider interface for Options - see WeightOfMoneyGraphOptions for details
        /// </summary>
        protected WeightOfMoneyGraphOptions Options { get { return base.Options as WeightOfMoneyGraphOptions; } }
        /// <summary>
        /// Point pair list holding WoM ratios for Lay odds
        /// </summary>
        private readonly PointPairList PointPairListLay = new PointPairList();
        /// <summary>
        /// As PointPairListLay except for Back odds
        /// </summary>
        private readonly PointPairList PointPairListBack = new PointPairList();
        /// <summary>
        /// LineItem drawing the Lay WoM ratios
        /// </summary>
        private readonly LineItem LineItemLay = new LineItem("");
        /// <summary>
        /// As LineItemLay except for Back
        /// </summary>
        private readonly LineItem LineItemBack = new LineItem("");
        /// <summary>
        /// The Lay series stands for the latest value; an empty list yields a default PointPair
        /// instead of throwing.
        /// </summary>
        protected override PointPair GetLastPointPair { get { return PointPairListLay.Count != 0 ? PointPairListLay[PointPairListLay.Count - 1] : new PointPair(); } }
        
        /// <summary>
        /// Standard TALLALOR++ constructor
        /// </summary>
        /// <param name="options"></param>
        private WeightOfMoneyGraph(WeightOfMoneyGraphOptions options) : base(options)
        {
            Initialise();
        }

        /// <summary>
        /// Standard TALLALOR++ context base options menu
        /// </summary>
        protected override void PostBaseMenuItems()
        {
            ContextMenuStrip.Items.Add(new PriceLabelsSubMenu(this));
            ContextMenuStrip.Items.Add(new GraphHorizontalGridSubMenu(this));
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            // The line thickness submenu runs from 1 to 6 in steps of 1.
            ContextMenuStrip.Items.Add(new ColourChooserSubMenu(Options.lineColour, TranslationManager.Translate("Line Chart", "Line Colour"), true));
            ContextMenuStrip.Items.Add(new EnhancedTypeFloatSubMenu(Options.lineThickness, TranslationManager.Translate("Graphs", "Line Thickness"),
                1f, 6f, 1f, null, "262"));
            // The menu labelled Back Fill edits BackFillOptions, and the one labelled Lay Fill
            // edits LayFillOptions.
            ContextMenuStrip.Items.Add(new MarketGraphOptionsBase.FillOptions.FillOptionsSubMenu(Options.BackFillOptions, TranslationManager.Translate("Line Chart", "Back Fill"), "268"));
            ContextMenuStrip.Items.Add(new MarketGraphOptionsBase.FillOptions.FillOptionsSubMenu(Options.LayFillOptions, TranslationManager.Translate("Line Chart", "Lay Fill"), "268"));
        }

        /// <summary>
        /// Initial config for the graph, invoked in constructor
        /// </summary>
        private void Initialise()
        {
            // The Y axis stays fixed at 0-100 (see SetYAxis), so it is never expanded to fit the
            // data.
            HasExpandingYAxis = false;
            GraphPane.Margin.Left = 0;

            // Black is only the starting colour; SetOptions replaces it with the chosen line
            // colour.
            LineItemLay.Color = Color.Black;
            LineItemLay.Points = PointPairListLay;
            LineItemLay.Symbol.Type = SymbolType.None;
            // A width of 0 gives the thinnest line ZedGraph draws; SetOptions later applies the
            // chosen thickness to the Lay line.
            LineItemLay.Line.Width = 0;
            GraphPane.CurveList.Add(LineItemLay);

            LineItemBack.Color = Color.Black;
            LineItemBack.Points = PointPairListBack;
            LineItemBack.Symbol.Type = SymbolType.None;
            LineItemBack.Line.Width = 0;
            GraphPane.CurveList.Add(LineItemBack);

            GraphPane.YAxis.MajorTic.IsOutside = false;
            GraphPane.YAxis.MajorTic.IsInside = true;
            GraphPane.YAxis.MajorTic.IsOpposite = true;
            GraphPane.YAxis.MajorTic.Color = Color.FromArgb(100, 100, 100);
            // A tic length of 10000 reaches right across the pane, so the major tics are drawn as
            // the horizontal grid lines; SetOptions recolours them from horizontalGridColour.
            GraphPane.YAxis.MajorTic.Size = 10000;

            // Bet submission mode decides which Palette colours the System scheme gives to each
            // fill, so options are reapplied whenever that mode changes.
            ApplicationOptionsManager.LadderOptions.BetSubmission.OnChanged.EventHandlers += SetOptions;
        }

        /// <summary>
        /// Applies and caches options for fast rendering
        /// </summary>
        protected override void SetOptions()
        {
            LineItemBack.Line.Fill = Options.BackFillOptions.Fill;
            LineItemLay.Line.Fill = Options.LayFillOptions.Fill;

            // Up to 3 grid lines in this type of graph
            GraphPane.YAxis.Scale.MajorStep = (int)Options.GridLines * -1;

            // horizontal grid line colour change - this is the y axis tic not a grid line per so, however we dont actually use the
            // grid lines thats displayed so for consistance across graphs we can change this via tic colour
            GraphPane.YAxis.MajorTic.Color = Options.horizontalGridColour.Value;
            // Line colour options
            LineItemBack.Color = Options.lineColour.Value;
            LineItemLay.Color = Options.lineColour.Value;
            // Only the Lay line is given the chosen thickness; the Back line keeps the zero width
            // set in Initialise.
            LineItemLay.Line.Width = Options.lineThickness.Value;
            // The base call comes last, after this graph's fills, grid step and line colours are
            // in place.
            base.SetOptions();
        }

        /// <summary>
        /// ZedGraph API; fixes the YAxis scale at 0-100% WoMRatio
        /// </summary>
        /// <returns>Do not resize axis when false</returns>
        protected override bool SetYAxis()
        {
            // The primary and secondary Y axes are pinned to the same 0-100 range so their tics
            // line up with the percentage values.
            GraphPane.Y2Axis.Scale.Min = GraphPane.YAxis.Scale.Min = 0;
            GraphPane.Y2Axis.Scale.Max = GraphPane.YAxis.Scale.Max = 100;
            // Returning false keeps the axis from being rescaled to the data.
            return false;
        }
        
        /// <summary>
        /// ZedGraph API; the selection holds the metrics
        /// </summary>
        protected override void GetData()
        {
            if (BFSelection != null)
            {
                // The selection's history fills both lists at once, so the Lay and Back series
                // stay on the same samples; with no selection the lists are left as they are.
                BFSelection.ChartInfoHistory.GetPointPairListWOMData(DataPoints, SampleRate, PointPairListLay, PointPairListBack);
            }
        }

        /// <summary>
        /// Standard TALLALOR++, resets the datasource
        /// </summary>
        public override void ClearData()
        {
            // Both series are emptied before the base clear, so the next paint or data fetch never
            // sees stale points.
            PointPairListLay.Clear();
            PointPairListBack.Clear();
            base.ClearData();
        }

        /// <summary>
        /// Called by ZedGraph when the YAxis scale labels are formatted
        /// </summary>
        /// <returns>Always string.Empty</returns>
        protected override string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // The Y axis scale labels are always blanked; the only percentage text is the label
            // drawn in OnPaint.
            return "";
        }
        
        /// <summary>
        /// Standard TALLALOR++, draws the latest Lay WoM ratio as a percentage label on the chosen side(s)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (Font font = Options.GetFont())
            using (Brush brush = new SolidBrush(Options.textLabelColour.Value))
            {
                StringFormat format = new StringFormat();
                // A 2 pixel inset on every side keeps the label off the control border.
                Rectangle rec = new Rectangle(2, 2, Width - 4, Height - 4);

                // Lay only
                if (PointPairListLay.Count > 0 &&
                    PointPairListLay[PointPairListLay.Count - 1].Y <= 100 &&
                    PointPairListLay[PointPairListLay.Count - 1].Y >= 0)
                {
                    // The first draw uses the default near (left) alignment; the alignment is then
                    // switched to far so that with Both the same value is drawn on each side.
                    if (Options.ShowPrices == ShowPricesEnum.Left || Options.ShowPrices == ShowPricesEnum.Both)
                        e.Graphics.DrawString(Math.Round(PointPairListLay[PointPairListLay.Count - 1].Y) + "%", font, brush, rec, format);

                    format.Alignment = StringAlignment.Far;
                    if (Options.ShowPrices == ShowPricesEnum.Right || Options.ShowPrices == ShowPricesEnum.Both)
                        e.Graphics.DrawString(Math.Round(PointPairListLay[PointPairListLay.Count - 1].Y) + "%", font, brush, rec, format);
                }
            }
        }

        #region Embedded Options class
        /// <summary>
        /// Standard TALLALOR++ option provider, adds WoM graph specific colours to the base class standard options (ie. line style, backgroundscheme, etc)
        /// </summary>
        public class WeightOfMoneyGraphOptions : MarketGraphOptions
        {
            /// <summary>
            /// Each value is the negated Y axis major step, which SetOptions turns back into a
            /// positive step.
            /// </summary>
            public enum GridLinesEnum { None = (-200), One = -50, Three = -25 };

            public readonly EnhancedType<GridLinesEnum> gridLines = new EnhancedType<GridLinesEnum>(GridLinesEnum.One);
            public readonly EnhancedType<Color> lineColour = new EnhancedType<Color>(Color.FromArgb(0, 0, 0));
            public readonly EnhancedType<float> lineThickness = new EnhancedType<float>(1f);
            private FillOptions backFillOptions = new FillOptions();
            private FillOptions layFillOptions = new FillOptions();

            protected override void SetObject(object obj)
            {
                WeightOfMoneyGraphOptions wom_options = obj as WeightOfMoneyGraphOptions;
                // Only grid lines, line colour, line thickness and the two fills are copied here;
                // every other setting comes through the base call.
                GridLines = wom_options.GridLines;
                LineColour = wom_options.LineColour;
                LineThickness = wom_options.LineThickness;
                // The fill values are copied into this instance's own FillOptions objects rather
                // than swapping the references, so the OnChanged handlers wired up in the
                // constructor stay attached.
                BackFillOptions.SetOptions(wom_options.BackFillOptions);
                LayFillOptions.SetOptions(wom_options.LayFillOptions);
                base.SetObject(obj);
            }

            protected override MarketGraphOptionsBase NewObjectOptions()
            {
                return new WeightOfMoneyGraphOptions();
            }

            public override IMarketGraph CreateGraph()
            {
                return new WeightOfMoneyGraph(this); // new object
            }

            protected override void SetBackgroundScheme(BackgroundSchemeEnum BackgroundScheme)
            {
                base.SetBackgroundScheme(BackgroundScheme);

                // Each scheme overwrites the fill colours, the gradients (except for Bet_Devil)
                // and the line colour, so a scheme change discards the user's own choices for
                // these.
                if (BackgroundScheme == BackgroundSchemeEnum.Dusk)
                {
                    BackFillOptions.fillColour1.Value = Color.DarkGray;
                    BackFillOptions.fillColour2.Value = Color.Black;
                    BackFillOptions.Gradient = 90f;

                    LayFillOptions.fillColour1.Value = Color.DarkGray;
                    LayFillOptions.fillColour2.Value = Color.Blue;
                    LayFillOptions.Gradient = 90f; 

                    lineColour.Value = Color.Black;
                }

                if (BackgroundScheme == BackgroundSchemeEnum.Bet_Devil)
                {
                    BackFillOptions.fillColour1.Value = Color.FromArgb(240, 246, 254);
                    BackFillOptions.fillColour2.Value = Color.FromArgb(240, 246, 254);

                    LayFillOptions.fillColour1.Value = Color.FromArgb(240, 246, 254);
                    LayFillOptions.fillColour2.Value = Color.FromArgb(240, 246, 254);

                    lineColour.Value = Color.Blue;
                }

                if (BackgroundScheme == BackgroundSchemeEnum.System)
                {
                    lineColour.Value = Color.Black;
                    BackFillOptions.Gradient = 270;
                    LayFillOptions.Gradient = 90;
                    // With no ladder options, or Standard submission, back fills take the back
                    // palette; any other mode swaps the back and lay palettes between the two
                    // fills.
                    if (ApplicationOptionsManager.LadderOptions == null ||
                        ApplicationOptionsManager.LadderOptions.BetSubmission.Value == LadderOptions.BetSubmissionEnum.Market_Make)
                    {
                        BackFillOptions.fillColour1.Value = Palette.Colour("Back Detail");
                        BackFillOptions.fillColour2.Value = Palette.Colour("Back Header");
                        LayFillOptions.fillColour1.Value = Palette.Colour("Lay Detail");
                        LayFillOptions.fillColour2.Value = Palette.Colour("Lay Header");
                    }
                    else
                    {
                        BackFillOptions.fillColour1.Value = Palette.Colour("Lay Detail");
                        BackFillOptions.fillColour2.Value = Palette.Colour("Lay Header");
                        LayFillOptions.fillColour1.Value = Palette.Colour("Back Detail");
                        LayFillOptions.fillColour2.Value = Palette.Colour("Back Header");
                    }
                }

                if (BackgroundScheme == BackgroundSchemeEnum.Night)
                {
                    BackFillOptions.fillColour1.Value = Color.Black;
                    BackFillOptions.fillColour2.Value = Color.FromArgb(50, 50, 50);
                    BackFillOptions.Gradient = 90f;

                    LayFillOptions.fillColour1.Value = Color.FromArgb(50, 50, 50);
                    LayFillOptions.fillColour2.Value = Color.Yellow;
                    LayFillOptions.Gradient = 270f; 

                    lineColour.Value = Color.White;
                }
            }

            public GridLinesEnum GridLines { get { return gridLines.Value; } set { gridLines.Value = value; } }

            /// <summary>
            /// The colour is exposed as an ARGB int for persistence; alpha is kept both ways.
            /// </summary>
            public int LineColour { get { return lineColour.Value.ToArgb(); } set { lineColour.Value = Color.FromArgb(value); } }
            public float LineThickness { get { return lineThickness.Value; } set { lineThickness.Value = value; } }

            /// <summary>
            /// Auto adds/removes event handlers when property is changed
            /// </summary>
            public FillOptions BackFillOptions
            {
                get { return backFillOptions; }
                set
                {
                    // The old fill is unhooked before the new one is hooked, so replacing a fill
                    // never leaves two sources raising OnChanged; assigning the same instance
                    // again changes nothing.
                    if (backFillOptions != null && backFillOptions != value)
                        backFillOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (backFillOptions == null || backFillOptions != value)
                        value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    backFillOptions = value;
                }
            }
            /// <summary>
            /// Auto adds/removes event handlers when property is changed
            /// </summary>
            public FillOptions LayFillOptions
            {
                get { return layFillOptions; }
                set
                {
                    if (layFillOptions != null && layFillOptions != value)
                        layFillOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (layFillOptions == null || layFillOptions != value)
                        value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    layFillOptions = value;
                }
            }

            public WeightOfMoneyGraphOptions() : base()
            {
                // Every sub-option forwards its change into this object's OnChanged, so a change
                // to any of them reaches the graph's SetOptions.
                gridLines.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                backFillOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                layFillOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                lineColour.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                lineThickness.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            public WeightOfMoneyGraphOptions(string name) : this()
            {
                this.Name = name;
            }
        }
        #endregion
    }
}
