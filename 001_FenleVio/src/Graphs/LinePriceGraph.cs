/*
 * Draws a price chart for one selection. It can show up to seven curves: best back, best lay, last
 * traded price, two moving averages and a pair of Bollinger bands. The nested options class holds
 * one style object per curve and relays each one's change event through its own OnChanged. The
 * graph reads those options in SetOptions, fills its point lists from the selection's chart
 * history in GetData, and then sizes a shared left/right Y axis in SetYAxis. Y values are
 * positions in the market's odds ladder, not prices. YAxis_ScaleFormatEvent turns a position back
 * into a displayed price.
 */
using FenleVio.CoreDataTypes;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace FenleVio.Graphs
{
    public class LinePriceGraph : MarketGraph
    {
        //-------------------------------------------------------

        private readonly PointPairList PointPairListLay = new PointPairList();
        /// <summary>
        /// Each list is the data source for the matching LineItem below. Initialise binds each pair
        /// once, so GetData and ClearData change what is drawn by refilling or emptying these lists
        /// in place.
        /// </summary>
        private readonly PointPairList PointPairListBack = new PointPairList();
        private readonly PointPairList PointPairListLTP = new PointPairList();
        private readonly PointPairList PointPairListMA1 = new PointPairList();
        private readonly PointPairList PointPairListMA2 = new PointPairList();
        private readonly PointPairList PointPairListBBL = new PointPairList();
        private readonly PointPairList PointPairListBBH = new PointPairList();

        /// <summary>
        /// The captions passed here are the curve labels as written. SetOptions restyles these
        /// items from the options, but it does not replace them.
        /// </summary>
        private readonly LineItem LineItemLay = new LineItem("Best Back Price"){};
        private readonly LineItem LineItemBack = new LineItem("Best Lay Price") { };
        private readonly LineItem LineItemLTP = new LineItem("Last Traded Price") { };
        private readonly LineItem LineItemMA1 = new LineItem("Moving Average 1") { };
        private readonly LineItem LineItemMA2 = new LineItem("Moving Average 2") { };
        private readonly LineItem LineItemBBL = new LineItem("Bollinger Band Low") { };
        private readonly LineItem LineItemBBH = new LineItem("Bollinger Band High") { };

        /// <summary>
        /// Ladder index used to centre a seven-step window when no visible curve has data. SetYAxis
        /// clamps it to at least 3 and at most four below the odds count before use.
        /// </summary>
        private int LastPrice = 0;
        /// <summary>
        /// True when the previous SetYAxis call found data. Only then may an existing wider axis
        /// range be kept instead of being recomputed.
        /// </summary>
        private bool HasData = false;

        //-------------------------------------------------------

        public class LinePriceGraphOptions : MarketGraphOptions
        {
            /// <summary>
            /// One style object per curve. Each property setter moves the OnChanged subscription
            /// from the old object to the new one, so only the current object can raise this
            /// options object's OnChanged.
            /// </summary>
            private MarketGraphOptionsBase.LineItemOptions backLineOptions;
            private MarketGraphOptionsBase.LineItemOptions layLineOptions;
            private MarketGraphOptionsBase.LineItemOptions lTPLineOptions;
            private MarketGraphOptionsBase.MovingAverageLineItemOptions mA1LineOptions;
            private MarketGraphOptionsBase.MovingAverageLineItemOptions mA2LineOptions;
            private MarketGraphOptionsBase.BollingerBandLineItemOptions bBLineOptions;
            private BOOL labelsInside;

            public LineItemOptions BackLineOptions
            {
                get { return backLineOptions; }
                set
                {
                    // Unsubscribing the outgoing object first stops a replaced style from still
                    // raising change events on these options.
                    if (backLineOptions != null && (backLineOptions != value)) backLineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    // Assigning the same instance skips both branches, so the handler is never
                    // added twice.
                    if (backLineOptions == null || (backLineOptions != value)) value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    backLineOptions = value;
                }
            }
            public LineItemOptions LayLineOptions
            {
                get { return layLineOptions; }
                set
                {
                    if (layLineOptions != null && (layLineOptions != value)) layLineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (layLineOptions == null || (layLineOptions != value)) value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    layLineOptions = value;
                }
            }
            public LineItemOptions LTPLineOptions
            {
                get { return lTPLineOptions; }
                set
                {
                    if (lTPLineOptions != null && (lTPLineOptions != value)) lTPLineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (lTPLineOptions == null || (lTPLineOptions != value)) value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    lTPLineOptions = value;
                }
            }
            public MovingAverageLineItemOptions MA1LineOptions
            {
                get { return mA1LineOptions; }
                set
                {
                    if (mA1LineOptions != null && (mA1LineOptions != value)) mA1LineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (mA1LineOptions == null || (mA1LineOptions != value)) value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    mA1LineOptions = value;
                }
            }
            public MovingAverageLineItemOptions MA2LineOptions
            {
                get { return mA2LineOptions; }
                set
                {
                    if (mA2LineOptions != null && (mA2LineOptions != value)) mA2LineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (mA2LineOptions == null || (mA2LineOptions != value)) value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    mA2LineOptions = value;
                }
            }
            public BollingerBandLineItemOptions BBLineOptions
            {
                get { return bBLineOptions; }
                set
                {
                    if (bBLineOptions != null && (bBLineOptions != value)) bBLineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    if (bBLineOptions == null || (bBLineOptions != value)) value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    bBLineOptions = value;
                }
            }

            /// <summary>
            /// Passes reads and writes straight through the BOOL wrapper, so a write raises that
            /// wrapper's change event, which the constructor relays to OnChanged.
            /// </summary>
            public bool LabelsInside
            {
                get { return labelsInside.Value; }
                set { labelsInside.Value = value; }
            }

            /// <summary>
            /// Expects obj to be another LinePriceGraphOptions. It copies values into the existing
            /// style objects through SetOptions rather than swapping the instances, so the
            /// subscriptions made in the constructor stay in place. The base copy runs last.
            /// </summary>
            protected override void SetObject(object obj)
            {
                LinePriceGraphOptions lineObj = obj as LinePriceGraphOptions;

                BackLineOptions.SetOptions(lineObj.BackLineOptions);
                LayLineOptions.SetOptions(lineObj.LayLineOptions);
                LTPLineOptions.SetOptions(lineObj.LTPLineOptions);
                MA1LineOptions.SetOptions(lineObj.MA1LineOptions);
                MA2LineOptions.SetOptions(lineObj.MA2LineOptions);
                BBLineOptions.SetOptions(lineObj.BBLineOptions);
                LabelsInside = lineObj.LabelsInside;
                base.SetObject(obj);
            }

            /// <summary>
            /// Lets the base class create a blank instance of this exact options type.
            /// </summary>
            protected override MarketGraphOptionsBase NewObjectOptions()
            {
                return new LinePriceGraphOptions();
            }

            /// <summary>
            /// The graph's constructor is private, so a LinePriceGraph is built from its options
            /// through this method.
            /// </summary>
            public override IMarketGraph CreateGraph()
            {
                return new LinePriceGraph(this);
            }

            protected override void SetBackgroundScheme(MarketGraph.MarketGraphOptions.BackgroundSchemeEnum BackgroundScheme)
            {
                //  Does base first
                //
                base.SetBackgroundScheme(BackgroundScheme);
                // Only the four schemes tested below change line colours and thicknesses. Any
                // other scheme keeps whatever the base call and the earlier settings left.
                if (BackgroundScheme == MarketGraph.MarketGraphOptions.BackgroundSchemeEnum.Dusk)
                {
                    BackLineOptions.lineColor.Value = Color.Magenta;
                    LayLineOptions.lineColor.Value = Color.Blue;
                    BBLineOptions.lineColor.Value = Color.Red;
                    LTPLineOptions.lineColor.Value = Color.White;
                    MA1LineOptions.lineColor.Value = Color.Yellow;
                    MA2LineOptions.lineColor.Value = Color.Lime;
                    // Dusk and Night use the same colours and thicknesses, and both widen only the
                    // back and lay lines.
                    BackLineOptions.LineThickness = 3;
                    LayLineOptions.LineThickness = 3;
                }
                // This scheme is the only one that also sets the last traded price line's
                // thickness, setting all three price lines to 1.
                if (BackgroundScheme == MarketGraph.MarketGraphOptions.BackgroundSchemeEnum.Bet_Devil)
                {
                    BackLineOptions.lineColor.Value = Color.FromArgb(66, 113, 147);
                    LayLineOptions.lineColor.Value = Color.FromArgb(163, 050, 109);
                    BBLineOptions.lineColor.Value = Color.FromArgb(139, 0, 0);
                    LTPLineOptions.lineColor.Value = Color.Black;
                    MA1LineOptions.lineColor.Value = Color.FromArgb(200, 200, 000);
                    MA2LineOptions.lineColor.Value = Color.FromArgb(128, 255, 128);
                    BackLineOptions.LineThickness = 1f;
                    LayLineOptions.LineThickness = 1f;
                    LTPLineOptions.LineThickness = 1f;
                }
                if (BackgroundScheme == MarketGraph.MarketGraphOptions.BackgroundSchemeEnum.TALLALOR_Pro)
                {
                    // With no ladder options, or with bet submission set to Market_Make, each line
                    // takes its own header colour. Any other mode swaps the back and lay palette
                    // colours between the two lines.
                    if (FenleVio.Options.ApplicationOptionsManager.LadderOptions == null || FenleVio.Options.ApplicationOptionsManager.LadderOptions.BetSubmission.Value == FenleVio.Options.LadderOptions.BetSubmissionEnum.Market_Make)
                    {
                        BackLineOptions.lineColor.Value = FenleVio.Options.Palette.Colour("Back Header");
                        LayLineOptions.lineColor.Value = FenleVio.Options.Palette.Colour("Lay Header");
                    }
                    else
                    {
                        BackLineOptions.lineColor.Value = FenleVio.Options.Palette.Colour("Lay Header");
                        LayLineOptions.lineColor.Value = FenleVio.Options.Palette.Colour("Back Header");
                    }
                    BBLineOptions.lineColor.Value = Color.Red;
                    LTPLineOptions.lineColor.Value = FenleVio.Options.Palette.Colour("Header Dark Shade");
                    MA1LineOptions.lineColor.Value = Color.Black;
                    MA2LineOptions.lineColor.Value = Color.Blue;
                    BackLineOptions.LineThickness = 3;
                    LayLineOptions.LineThickness = 3;
                }
                if (BackgroundScheme == MarketGraph.MarketGraphOptions.BackgroundSchemeEnum.Night)
                {
                    BackLineOptions.lineColor.Value = Color.Magenta;
                    LayLineOptions.lineColor.Value = Color.Blue;
                    BBLineOptions.lineColor.Value = Color.Red;
                    LTPLineOptions.lineColor.Value = Color.White;
                    MA1LineOptions.lineColor.Value = Color.Yellow;
                    MA2LineOptions.lineColor.Value = Color.Lime;
                    BackLineOptions.LineThickness = 3;
                    LayLineOptions.LineThickness = 3;
                }
            }

            /// <summary>
            /// Defaults: labels inside, moving averages of 30 and 60 and a band period of 60 (these
            /// are scaled by 1000 in GetData), and a text label size of 14. Every sub-option's
            /// change event is relayed so that any edit raises this object's OnChanged.
            /// </summary>
            public LinePriceGraphOptions()
            {
                backLineOptions = new MarketGraphOptionsBase.LineItemOptions();
                layLineOptions = new MarketGraphOptionsBase.LineItemOptions();
                lTPLineOptions = new MarketGraphOptionsBase.LineItemOptions();
                mA1LineOptions = new MarketGraphOptionsBase.MovingAverageLineItemOptions();
                mA2LineOptions = new MarketGraphOptionsBase.MovingAverageLineItemOptions();
                bBLineOptions = new MarketGraphOptionsBase.BollingerBandLineItemOptions();
                labelsInside = new BOOL(true);

                MA1LineOptions.lineColor.Value = Color.Blue;
                MA2LineOptions.lineColor.Value = Color.Magenta;
                MA1LineOptions.MovingAverageFrequency = 30;
                MA2LineOptions.MovingAverageFrequency = 60;
                BBLineOptions.MovingAverageFrequency = 60;
                TextLabelSize = 14;
                BackLineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                LayLineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                LTPLineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                MA1LineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                MA2LineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                BBLineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                labelsInside.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }
            /// <summary>
            /// Runs the default constructor first, so the defaults and relays are in place before
            /// the name is set.
            /// </summary>
            public LinePriceGraphOptions(string name)
                : this()
            {
                Name = name;
            }

            /// <summary>
            /// The menu item is bound to the same BOOL instance that LabelsInside reads, so
            /// toggling it raises OnChanged through the relay set up in the constructor.
            /// </summary>
            public EnhancedTypeBoolMenuItem LabelsMenu()
            {
                return new EnhancedTypeBoolMenuItem(labelsInside, TranslationManager.Translate("Graphs", "Labels Inside"));
            }

            public enum GridLines2Enum
            {
                None = -200,
                One = -50,
                Three = -25
            }
        }

        //-------------------------------------------------------

        protected LinePriceGraphOptions Options
        {
            // Gives the base options object as this graph's options type, or null if the base
            // holds some other type.
            get { return base.Options as LinePriceGraphOptions; }
        }

        /// <summary>
        /// Runs after the base menu entries. Each curve's submenu is given the whole options object
        /// along with its own style.
        /// </summary>
        protected override void PostBaseMenuItems()
        {
            ContextMenuStrip.Items.Add(new GraphHorizontalGridSubMenu(this));
            ContextMenuStrip.Items.Add(new PriceLabelsSubMenu(this));
            ContextMenuStrip.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            ContextMenuStrip.Items.Add(this.Options.LayLineOptions.ContextMenu(TranslationManager.Translate("Line Chart", "Best Lay Price"), Options));
            ContextMenuStrip.Items.Add(this.Options.BackLineOptions.ContextMenu(TranslationManager.Translate("Line Chart", "Best Back Price"), Options));
            ContextMenuStrip.Items.Add(this.Options.LTPLineOptions.ContextMenu(TranslationManager.Translate("Line Chart", "Last Traded Price"), Options));
            ContextMenuStrip.Items.Add(this.Options.MA1LineOptions.ContextMenu(TranslationManager.Translate("Graphs", "Moving Average 1"), Options));
            ContextMenuStrip.Items.Add(this.Options.MA2LineOptions.ContextMenu(TranslationManager.Translate("Graphs", "Moving Average 2"), Options));
            ContextMenuStrip.Items.Add(this.Options.BBLineOptions.ContextMenu(TranslationManager.Translate("Graphs", "Bollinger Bands"), Options));
        }

        /// <summary>
        /// Adds together the last X and Y of every curve that is enabled and has points, starting
        /// from a fresh PointPair. With one such curve that curve's last point is returned, and
        /// with none the fresh point is returned unchanged. The two band lists are both gated on
        /// the single BB option.
        /// </summary>
        protected override PointPair GetLastPointPair
        {
            get
            {
                PointPair ppl = new PointPair();
                if (Options.LayLineOptions.Enabled && PointPairListLay.Count > 0)
                {
                    ppl.X += PointPairListLay[PointPairListLay.Count - 1].X;
                    ppl.Y += PointPairListLay[PointPairListLay.Count - 1].Y;
                }
                if (Options.BackLineOptions.Enabled && PointPairListBack.Count > 0)
                {
                    ppl.X += PointPairListBack[PointPairListBack.Count - 1].X;
                    ppl.Y += PointPairListBack[PointPairListBack.Count - 1].Y;
                }
                if (Options.LTPLineOptions.Enabled && PointPairListLTP.Count > 0)
                {
                    ppl.X += PointPairListLTP[PointPairListLTP.Count - 1].X;
                    ppl.Y += PointPairListLTP[PointPairListLTP.Count - 1].Y;
                }
                //
                //  MA bit
                //
                if (Options.MA1LineOptions.Enabled && PointPairListMA1.Count > 0)
                {
                    ppl.X += PointPairListMA1[PointPairListMA1.Count - 1].X;
                    ppl.Y += PointPairListMA1[PointPairListMA1.Count - 1].Y;
                }
                if (Options.MA2LineOptions.Enabled && PointPairListMA2.Count > 0)
                {
                    ppl.X += PointPairListMA2[PointPairListMA2.Count - 1].X;
                    ppl.Y += PointPairListMA2[PointPairListMA2.Count - 1].Y;
                }
                //
                //  BB bit
                //
                if (Options.BBLineOptions.Enabled && PointPairListBBL.Count > 0)
                {
                    ppl.X += PointPairListBBL[PointPairListBBL.Count - 1].X;
                    ppl.Y += PointPairListBBL[PointPairListBBL.Count - 1].Y;
                }
                if (Options.BBLineOptions.Enabled && PointPairListBBH.Count > 0)
                {
                    ppl.X += PointPairListBBH[PointPairListBBH.Count - 1].X;
                    ppl.Y += PointPairListBBH[PointPairListBBH.Count - 1].Y;
                }
                return ppl;
            }
        }

        //-------------------------------------------------------

        private LinePriceGraph(LinePriceGraphOptions options)
            : base(options)
        {
            // All curve and axis setup is done once, here in the constructor, before any data
            // arrives.
            Initialise();
        }
        //-------------------------------------------------------

        private void Initialise()
        {
            // Lets the base treat the Y range as growable. SetYAxis keeps wider bounds unless
            // AutoShrinkYAxis is set.
            HasExpandingYAxis = true;

            // ZedGraph draws the CurveList from last to first, so the curves added first here end
            // up drawn on top of the ones added later.
            LineItemLTP.Points = PointPairListLTP;
            GraphPane.CurveList.Add(LineItemLTP);
            LineItemMA1.Points = PointPairListMA1;
            GraphPane.CurveList.Add(LineItemMA1);

            LineItemMA2.Points = PointPairListMA2;
            GraphPane.CurveList.Add(LineItemMA2);

            LineItemBBL.Points = PointPairListBBL;
            LineItemBBH.Points = PointPairListBBH;
            GraphPane.CurveList.Add(LineItemBBL);
            GraphPane.CurveList.Add(LineItemBBH);

            LineItemLay.Points = PointPairListLay;
            GraphPane.CurveList.Add(LineItemLay);
            LineItemBack.Points = PointPairListBack;
            GraphPane.CurveList.Add(LineItemBack);

            GraphPane.YAxis.MajorTic.IsInside = true;
            GraphPane.YAxis.MajorTic.IsOpposite = true;
            GraphPane.YAxis.MajorTic.Color = Color.FromArgb(100, 100, 100);
            GraphPane.YAxis.Scale.FontSpec.IsBold = true;
            GraphPane.YAxis.Scale.IsLabelsInside = true;
            GraphPane.YAxis.Title.Gap = 0;

            // The right axis repeats the left one's tick and label styling. SetYAxis gives both
            // the same range and step, so prices can be shown on either side.
            GraphPane.Y2Axis.IsVisible = true;
            GraphPane.Y2Axis.MajorTic.IsInside = true;
            GraphPane.Y2Axis.MajorTic.IsOpposite = true;
            GraphPane.Y2Axis.MajorTic.Color = Color.FromArgb(100, 100, 100);
            GraphPane.Y2Axis.Scale.FontSpec.IsBold = true;
            GraphPane.Y2Axis.Scale.IsLabelsInside = true;
            GraphPane.Y2Axis.Title.Gap = 0;
            // Redraws the graph whenever the bet submission mode changes. That mode is what
            // decides the back/lay colour swap in the TALLALOR_Pro scheme.
            FenleVio.Options.ApplicationOptionsManager.LadderOptions.BetSubmission.OnChanged.EventHandlers += Refresh;
        }
        //-------------------------------------------------------

        protected override void SetOptions()
        {
            // Reapplies every option to the pane. Both Bollinger curves get their style from the
            // one BB options object, and the base options are applied last.
            GraphPane.YAxis.MajorGrid.IsVisible = Options.ShowHorizontalGrid;

            Options.LayLineOptions.SetLineItem(LineItemLay);
            Options.BackLineOptions.SetLineItem(LineItemBack);
            Options.LTPLineOptions.SetLineItem(LineItemLTP);
            Options.MA1LineOptions.SetLineItem(LineItemMA1);
            Options.MA2LineOptions.SetLineItem(LineItemMA2);
            Options.BBLineOptions.SetLineItem(LineItemBBL);
            Options.BBLineOptions.SetLineItem(LineItemBBH);
            // LabelsInside controls both axes together, replacing the inside-label setting made in
            // Initialise.
            GraphPane.Y2Axis.Scale.IsLabelsInside = GraphPane.YAxis.Scale.IsLabelsInside = Options.LabelsInside;
            base.SetOptions();
        }
        //-------------------------------------------------------

        protected override bool SetYAxis()
        {
            // Min starts high and max starts low, so if no visible list adds a value, max stays
            // below min and the else branch runs.
            int midMin = 1000000;
            int midMax = 0;

            double oldMin = GraphPane.YAxis.Scale.Min;
            double oldMax = GraphPane.YAxis.Scale.Max;

            SetMinMaxYAxis(ref midMin, ref midMax, PointPairListBack, LineItemBack.IsVisible);
            SetMinMaxYAxis(ref midMin, ref midMax, PointPairListLay, LineItemLay.IsVisible);
            SetMinMaxYAxis(ref midMin, ref midMax, PointPairListLTP, LineItemLTP.IsVisible);
            SetMinMaxYAxis(ref midMin, ref midMax, PointPairListMA1, LineItemMA1.IsVisible);
            SetMinMaxYAxis(ref midMin, ref midMax, PointPairListMA2, LineItemMA2.IsVisible);
            SetMinMaxYAxis(ref midMin, ref midMax, PointPairListBBL, LineItemBBL.IsVisible);
            SetMinMaxYAxis(ref midMin, ref midMax, PointPairListBBH, LineItemBBH.IsVisible);
            // Pads the data range by one step on each side, then widens it until it spans at least
            // 9 steps. Each pass raises the max, and lowers the min only while the span is still
            // short. Example: data from 10 to 12 becomes 9 to 13 after padding, and then 7 to 16
            // after widening. The result is then clamped to the valid ladder indices.
            if (midMax >= midMin)
            {
                midMax = midMax + 1;
                midMin = midMin - 1;
                while (midMax - midMin < 9)
                {
                    midMax = midMax + 1;
                    if (midMax - midMin < 9)
                    {
                        midMin = midMin - 1;
                    }
                }
                midMin = midMin >= 0 ? midMin : 0;
                midMax = midMax <= BFMarket.OddsManager.AllOdds().Count - 1 ? midMax : BFMarket.OddsManager.AllOdds().Count - 1;
                // When data was already shown and AutoShrinkYAxis is off, an existing bound that
                // lies further out is kept. The range therefore only grows until data is lost or
                // shrinking is enabled.
                GraphPane.YAxis.Scale.Min = GraphPane.Y2Axis.Scale.Min = HasData == true && Options.AutoShrinkYAxis == false && GraphPane.YAxis.Scale.Min < midMin ? GraphPane.YAxis.Scale.Min : midMin;
                GraphPane.YAxis.Scale.Max = GraphPane.Y2Axis.Scale.Max = HasData == true && Options.AutoShrinkYAxis == false && GraphPane.YAxis.Scale.Max > midMax ? GraphPane.YAxis.Scale.Max : midMax;
                HasData = true;
            }
            else
            {
                // With nothing to show, the back points are dropped and the axis falls back to
                // LastPrice plus or minus 3. From the initial LastPrice of 0 this gives a window
                // of 0 to 6.
                PointPairListBack.Clear();
                if (LastPrice < 3) LastPrice = 3;
                if (LastPrice > BFMarket.OddsManager.AllOdds().Count - 4) LastPrice = BFMarket.OddsManager.AllOdds().Count - 4;
                GraphPane.YAxis.Scale.Min = GraphPane.Y2Axis.Scale.Min = LastPrice - 3;
                GraphPane.YAxis.Scale.Max = GraphPane.Y2Axis.Scale.Max = LastPrice + 3;
                HasData = false;
            }

            // The tick step grows with the span so that about MaxPriceLabels labels are shown. A
            // span of 9 with MaxPriceLabels of 3 gives a step of 4. Both axes share the step.
            GraphPane.Y2Axis.Scale.MajorStep = GraphPane.YAxis.Scale.MajorStep = (midMax - midMin) / Options.MaxPriceLabels + 1;
            // Reports whether either bound moved, so the caller can tell a range change from an
            // unchanged one.
            return oldMin != GraphPane.YAxis.Scale.Min || oldMax != GraphPane.YAxis.Scale.Max;
        }

        //-------------------------------------------------------

        protected override void GetData()
        {
            // Nothing is fetched until a selection is set. Only enabled curves are refreshed, so a
            // disabled curve's list keeps whatever it last held.
            if (BFSelection == null) return;
            if (Options.BackLineOptions.Enabled) BFSelection.ChartInfoHistory.GetPointPairListGraphData(DataPoints, SampleRate, PointPairListBack, MarketGraphOptionsBase.PriceDisplayTypeEnum.Back);
            if (Options.LayLineOptions.Enabled) BFSelection.ChartInfoHistory.GetPointPairListGraphData(DataPoints, SampleRate, PointPairListLay, MarketGraphOptionsBase.PriceDisplayTypeEnum.Lay);
            if (Options.LTPLineOptions.Enabled) BFSelection.ChartInfoHistory.GetPointPairListGraphData(DataPoints, SampleRate, PointPairListLTP, MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP);
            // Averaging periods come from the options and are multiplied by 1000 before being
            // passed. The trailing true is given the same way to all three averaging calls.
            if (Options.MA1LineOptions.Enabled) BFSelection.ChartInfoHistory.GetPointPairListMovingAverageData(DataPoints, SampleRate, PointPairListMA1, Options.MA1LineOptions.MovingAverageFrequency * 1000, Options.MA1LineOptions.DataType, true);
            if (Options.MA2LineOptions.Enabled) BFSelection.ChartInfoHistory.GetPointPairListMovingAverageData(DataPoints, SampleRate, PointPairListMA2, Options.MA2LineOptions.MovingAverageFrequency * 1000, Options.MA2LineOptions.DataType, true);
            // Both band lists are filled by one call, using one period, data type and standard
            // deviation multiplier.
            if (Options.BBLineOptions.Enabled) BFSelection.ChartInfoHistory.GetPointPairListBBData(DataPoints, SampleRate, PointPairListBBL, PointPairListBBH, Options.BBLineOptions.MovingAverageFrequency * 1000, Options.BBLineOptions.DataType, Options.BBLineOptions.StandardDeviationMultiplier, true);
        }

        //-------------------------------------------------------
        public override void ClearData()
        {
            // Empties every curve list whether or not it is enabled, then lets the base clear its
            // own state.
            PointPairListLay.Clear();
            PointPairListBack.Clear();
            PointPairListLTP.Clear();
            PointPairListMA1.Clear();
            PointPairListMA2.Clear();
            PointPairListBBL.Clear();
            PointPairListBBH.Clear();
            base.ClearData();
        }
        //-------------------------------------------------------

        protected override string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // A label appears only on the axis that ShowPrices selects (Left, Right or Both). The
            // tick value is taken as an index into the market's odds ladder, and its key is
            // formatted with DisplayLadderPrice. Out-of-range ticks, a missing market or a missing
            // selection give an empty label.
            if ((axis == GraphPane.YAxis && (Options.ShowPrices == MarketGraph.ShowPricesEnum.Both || Options.ShowPrices == MarketGraph.ShowPricesEnum.Left)) || (axis == GraphPane.Y2Axis && (Options.ShowPrices == MarketGraph.ShowPricesEnum.Both || Options.ShowPrices == MarketGraph.ShowPricesEnum.Right)))
                if (BFMarket != null && BFMarket.OddsManager.AllOdds().Count > val)
                {
                    return BFSelection == null ? "" : BFMarket.DisplayLadderPrice(BFMarket.OddsManager.AllOdds().Keys[(int)val]);
                }
            return "";
        }
    }
}
