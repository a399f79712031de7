/*
 * Draws two traded-volume moving-average lines on a ZedGraph pane, with one vertical scale shared
 * by both Y axes and a painted maximum label in place of tick text. Initialise binds each curve to
 * its point list, so GetData only has to refill PointPairListMA1 and PointPairListMA2, and
 * SetYAxis then sizes the scale from them. SetOptions runs once at construction and again whenever
 * either line's options or the bet-submission options change. The nested options class holds both
 * line settings, forwards their change events as its own, and builds the graph through
 * CreateGraph.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using ZedGraph;
using Colour = System.Drawing.Color;

namespace FenleVio.Graphs
{
    public class TradedVolumeMovingAverageGraph : MarketGraph
    {
        /// <summary>
        /// Largest Y found on the moving-average curves. SetYAxis uses it for the scale and OnPaint
        /// uses it for the corner label; zero means no label is drawn.
        /// </summary>
        private int MaxYAxis;

        private readonly PointPairList PointPairListMA1 = new PointPairList();
        private readonly PointPairList PointPairListMA2 = new PointPairList();

        private readonly LineItem LineItemMA1 = new LineItem("Moving Average 1");
        private readonly LineItem LineItemMA2 = new LineItem("Moving Average 2");

        protected new TradedVolumeMovingAverageGraphOptions Options
        {
            get { return base.Options as TradedVolumeMovingAverageGraphOptions; }
        }

        /// <summary>
        /// Adds up the last point of each enabled, non-empty line. With MA1 ending at (10, 40) and
        /// MA2 at (10, 60) the result is (20, 100); with only one line enabled it is that line's
        /// last point, and with neither it is a new PointPair.
        /// </summary>
        protected override PointPair GetLastPointPair
        {
            get
            {
                PointPair point = new PointPair();

                if (Options.MA1_LineOptions.Enabled && PointPairListMA1.Count > 0)
                {
                    point.X += PointPairListMA1[PointPairListMA1.Count - 1].X;
                    point.Y += PointPairListMA1[PointPairListMA1.Count - 1].Y;
                }
                if (Options.MA2_LineOptions.Enabled && PointPairListMA2.Count > 0)
                {
                    point.X += PointPairListMA2[PointPairListMA2.Count - 1].X;
                    point.Y += PointPairListMA2[PointPairListMA2.Count - 1].Y;
                }
                return point;
            }
        }

        /// <summary>
        /// Private, so instances come from TradedVolumeMovingAverageGraphOptions.CreateGraph, which
        /// passes itself in as the options.
        /// </summary>
        private TradedVolumeMovingAverageGraph(TradedVolumeMovingAverageGraphOptions options)
            : base(options)
        {
            Initialise();
        }

        /// <summary>
        /// Appends the price-label and grid submenus and a separator, then one submenu for each
        /// moving-average line, titled with its translated name.
        /// </summary>
        protected override void PostBaseMenuItems()
        {
            ContextMenuStrip.Items.Add(new PriceLabelsSubMenu(this));
            ContextMenuStrip.Items.Add(new GraphHorizontalGridSubMenu(this));
            ContextMenuStrip.Items.Add(new System.Windows.Forms.ToolStripSeparator());

            ContextMenuStrip.Items.Add(Options.MA1_LineOptions.ContextMenu(CoreDataTypes.TranslationManager.Translate("Traded Volume Charts", "Traded Volume Average 1"), Options));
            ContextMenuStrip.Items.Add(Options.MA2_LineOptions.ContextMenu(CoreDataTypes.TranslationManager.Translate("Traded Volume Charts", "Traded Volume Average 2"), Options));
             
        }

        private void Initialise()
        {
            HasExpandingYAxis = true;

            GraphPane.Margin.Left = 0;
            GraphPane.Chart.Border.IsVisible = false;
            GraphPane.Border.IsVisible = false;


            GraphPane.Legend.IsVisible = false;

            // Each curve keeps a reference to its list, so later refills in GetData appear on the
            // chart without adding the curves again.
            LineItemMA1.Points = PointPairListMA1;
            GraphPane.CurveList.Add(LineItemMA1);

            LineItemMA2.Points = PointPairListMA2;
            GraphPane.CurveList.Add(LineItemMA2);


            // The Y2 axis repeats every Y axis setting so that both sides carry the same scale.
            // Automatic major steps are turned off because SetYAxis computes the step itself.
            GraphPane.YAxis.IsVisible = true;
            GraphPane.YAxis.Scale.LabelGap = 0;
            GraphPane.YAxis.Scale.MajorStep = 1;
            GraphPane.YAxis.Scale.MajorStepAuto = false;
            GraphPane.YAxis.MajorTic.IsOutside = false;
            GraphPane.YAxis.MajorTic.IsInside = false;
            GraphPane.YAxis.MajorTic.IsOpposite = false;
            GraphPane.YAxis.MajorTic.Color = Colour.FromArgb(100, 100, 100);
            GraphPane.YAxis.Scale.FontSpec.IsBold = true;
            GraphPane.YAxis.Scale.IsLabelsInside = true;
            GraphPane.YAxis.Title.Gap = 0;
            GraphPane.Y2Axis.IsVisible = true;
            GraphPane.Y2Axis.Scale.LabelGap = 0;
            GraphPane.Y2Axis.Scale.MajorStep = 1;
            GraphPane.Y2Axis.Scale.MajorStepAuto = false;
            GraphPane.Y2Axis.MajorTic.IsOutside = false;
            GraphPane.Y2Axis.MajorTic.IsInside = false;
            GraphPane.Y2Axis.MajorTic.IsOpposite = false;
            GraphPane.Y2Axis.MajorTic.Color = Colour.FromArgb(100, 100, 100);
            GraphPane.Y2Axis.Scale.FontSpec.IsBold = true;
            GraphPane.Y2Axis.Scale.IsLabelsInside = true;
            GraphPane.Y2Axis.Title.Gap = 0;
            GraphPane.XAxis.Type = AxisType.Linear;
            GraphPane.XAxis.IsVisible = false;
            GraphPane.XAxis.Scale.MajorStep = 1;

            // Any change to the bet-submission options or to either line's options reapplies
            // SetOptions, and the final call applies the current options once straight away.
            ApplicationOptionsManager.LadderOptions.BetSubmission.OnChanged.EventHandlers += SetOptions;
            Options.MA1_LineOptions.OnChanged.EventHandlers += SetOptions;
            Options.MA2_LineOptions.OnChanged.EventHandlers += SetOptions;
            SetOptions();
        }

        /// <summary>
        /// Shows or hides the horizontal grid and copies each line's options onto its curve, then
        /// lets the base class apply its own settings.
        /// </summary>
        protected override void SetOptions()
        {
            GraphPane.YAxis.MajorGrid.IsVisible = Options.ShowHorizontalGrid;

            Options.MA1_LineOptions.SetLineItem(LineItemMA1);
            Options.MA2_LineOptions.SetLineItem(LineItemMA2);
            base.SetOptions();
        }

        /// <summary>
        /// Sets both Y axes to run from 0 up to 5% above the largest moving-average value, with
        /// fixed adjustments for small ranges.
        /// </summary>
        protected override bool SetYAxis()
        {
            double oldVal = MaxYAxis;

            // With auto-shrink on, the maximum restarts at zero before SetMinMaxYAxis sees the
            // lists; otherwise the value from earlier calls is its starting point.
            if (Options.AutoShrinkYAxis)
            {
                MaxYAxis = 0;
            }

            int ignored = 0;
            double minYAxis = GraphPane.YAxis.Scale.Min;
            double maxYAxis = GraphPane.YAxis.Scale.Max;

            // Both lines update the same MaxYAxis through ref. The minimum goes into a throwaway
            // variable, because the axis minimum is fixed at 0 below.
            SetMinMaxYAxis(ref ignored, ref MaxYAxis, PointPairListMA1, LineItemMA1.IsVisible);          
            SetMinMaxYAxis(ref ignored, ref MaxYAxis, PointPairListMA2, LineItemMA2.IsVisible);

            // Worked values: a MaxYAxis of 0 gives a top of 100. A value of 10 gives 10.5, then
            // 12.5 after the small-range bump. A value of 2 gives 2.1, then 4.1, then the floor of
            // 5.
            GraphPane.Y2Axis.Scale.Min = GraphPane.YAxis.Scale.Min = 0;
            GraphPane.Y2Axis.Scale.Max = GraphPane.YAxis.Scale.Max = MaxYAxis == 0 ? 100 : MaxYAxis * 1.05;

            if (GraphPane.YAxis.Scale.Max < 20)
            {
                GraphPane.Y2Axis.Scale.Max = GraphPane.YAxis.Scale.Max = GraphPane.YAxis.Scale.Max = GraphPane.YAxis.Scale.Max + 2;
            }

            if (GraphPane.YAxis.Scale.Max < 5)
            {
                GraphPane.Y2Axis.Scale.Max = GraphPane.YAxis.Scale.Max = 5;
            }
            
            // The step divides the top evenly by MaxPriceLabels, so a top of 12.5 with 5 labels
            // gives a step of 2.5.
            GraphPane.Y2Axis.Scale.MajorStep = GraphPane.YAxis.Scale.MajorStep = GraphPane.YAxis.Scale.Max / Options.MaxPriceLabels;
            // Returns true when the new scale top is not equal to the MaxYAxis value held on
            // entry.
            return oldVal != GraphPane.YAxis.Scale.Max;
        }

        /// <summary>
        /// Refills the enabled lines from the selection's chart history. It then rewrites points
        /// whose Y is exactly 5000 or -5000, depending on the overall maximum.
        /// </summary>
        protected override void GetData()
        {

            // With no selection nothing is fetched, and both lists go into the rewriting steps
            // with their current contents.
            if (BFSelection != null)
            {
                // A disabled line is not requested, so this method leaves its list as it was. The
                // frequency is multiplied by 1000, so the default of 30 is passed as 30000.
                if ( Options.MA1_LineOptions.Enabled)
                {
                    BFSelection.ChartInfoHistory.GetPointPairListTradedVolumeMovingAverageData(DataPoints, SampleRate, PointPairListMA1,  Options.MA1_LineOptions.MovingAverageFrequency * 1000);
                }

                if (Options.MA2_LineOptions.Enabled)
                {
                    BFSelection.ChartInfoHistory.GetPointPairListTradedVolumeMovingAverageData(DataPoints, SampleRate, PointPairListMA2, Options.MA2_LineOptions.MovingAverageFrequency * 1000);
                }
            }



            // The maximum covers both lists and starts at zero, so all-negative data leaves it at
            // 0.
            double max = 0;

            foreach (PointPair point in PointPairListMA1)
            {
                max = max > point.Y ? max : point.Y;
            }
            foreach (PointPair point in PointPairListMA2)
            {
                max = max > point.Y ? max : point.Y;
            }

            // Above 1000, the ±5000 points are pushed out to ±100000; below 100, they are pulled
            // in to ±500; from 100 to 1000 they stay as they are. A +5000 point makes the maximum
            // at least 5000 by itself, so only -5000 points can reach the under-100 branch.
            if (max > 1000)
            {
                foreach (PointPair point in PointPairListMA1)
                {
                    if (point.Y == 5000)
                    {
                        point.Y = 100000;
                    }
                    else if (point.Y == -5000)
                    {
                        point.Y = -100000;
                    }
                }
                foreach (PointPair point in PointPairListMA2)
                {
                    if (point.Y == 5000)
                    {
                        point.Y = 100000;
                    }
                    else if (point.Y == -5000)
                    {
                        point.Y = -100000;
                    }
                }
            }

            if (max < 100)
            {
                foreach (PointPair point in PointPairListMA1)
                {
                    if (point.Y == 5000)
                    {
                        point.Y = 500;
                    }
                    else if (point.Y == -5000)
                    {
                        point.Y = -500;
                    }
                }
                foreach (PointPair point in PointPairListMA2)
                {
                    if (point.Y == 5000)
                    {
                        point.Y = 500;
                    }
                    else if (point.Y == -5000)
                    {
                        point.Y = -500;
                    }
                }
            }
        }

        /// <summary>
        /// Empties both moving-average lists before the base class clears its own data.
        /// </summary>
        public override void ClearData()
        {
            PointPairListMA1.Clear();
            PointPairListMA2.Clear();
            base.ClearData();
        }
         

        /// <summary>
        /// Returns an empty label for every tick, whatever the value or index.
        /// </summary>
        protected override string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            return "";
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            // A new font and brush are made for each paint, and the using blocks dispose of them.
            using (System.Drawing.Font font = Options.GetFont())
            {
                using (System.Drawing.Brush drawBrush = new System.Drawing.SolidBrush(Options.textLabelColour.Value))
                {

                    // Draws MaxYAxis in the top-left and/or top-right corner, as ShowPrices
                    // selects. Values above 1000 are shown in whole thousands, so 2500 becomes
                    // "2k", while 1000 itself prints as "1000".
                    if (MaxYAxis != 0)
                    {
                        System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
                        // The rectangle is inset by 2 pixels on every side. The default
                        // StringFormat puts the first label at the near edge, and setting
                        // Alignment to Far moves the second label to the right edge.
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(2, 2, Width - 4, Height - 4);
                        if (Options.ShowPrices == ShowPricesEnum.Left || Options.ShowPrices == ShowPricesEnum.Both)
                        {
                            e.Graphics.DrawString((MaxYAxis > 1000) ? ((int)(MaxYAxis / 1000)).ToString() + "k" : MaxYAxis.ToString(), font, drawBrush, rect, stringFormat);
                        }
                        stringFormat.Alignment = System.Drawing.StringAlignment.Far;
                        if (Options.ShowPrices == ShowPricesEnum.Right || Options.ShowPrices == ShowPricesEnum.Both)
                        {
                            e.Graphics.DrawString((MaxYAxis > 1000) ? ((int)(MaxYAxis / 1000)).ToString() + "k" : MaxYAxis.ToString(), font, drawBrush, rect, stringFormat);
                        }
                    }

                } 
            }
        }

        /// <summary>
        /// Holds the two moving-average line settings on top of the common graph options. Changes
        /// to either line are raised as this object's OnChanged.
        /// </summary>
        public class TradedVolumeMovingAverageGraphOptions : MarketGraphOptions
        {
            private MovingAverageLineItemOptions mA1_LineOptions;
            private MovingAverageLineItemOptions mA2_LineOptions;

            /// <summary>
            /// Copies the line settings of another instance into this instance's existing line
            /// options, then lets the base copy the rest. obj is cast to this type.
            /// </summary>
            protected override void SetObject(object obj)
            {
                TradedVolumeMovingAverageGraphOptions tmo = obj as TradedVolumeMovingAverageGraphOptions;
                MA1_LineOptions.SetOptions(tmo.MA1_LineOptions);
                MA2_LineOptions.SetOptions(tmo.MA2_LineOptions);
                base.SetObject(obj);
            }

            /// <summary>
            /// Supplies a blank instance of the same type for the base class.
            /// </summary>
            protected override MarketGraphOptionsBase NewObjectOptions()
            {
                return new TradedVolumeMovingAverageGraphOptions();
            }

            public override IMarketGraph CreateGraph()
            {
                return new TradedVolumeMovingAverageGraph(this);
            }

            /// <summary>
            /// After the base applies the scheme, Dusk, Bet_Devil, Snow and Night each set their
            /// own pair of line colours. Any other scheme leaves the colours as they were.
            /// </summary>
            protected override void SetBackgroundScheme(BackgroundSchemeEnum BackgroundScheme)
            {
                base.SetBackgroundScheme(BackgroundScheme);

                if (BackgroundScheme== BackgroundSchemeEnum.Dusk)
                {
                    MA1_LineOptions.lineColor.Value = Colour.Red;
                    MA2_LineOptions.lineColor.Value = Colour.Blue;
                }
                if (BackgroundScheme == BackgroundSchemeEnum.Bet_Devil)
                {
                    MA1_LineOptions.lineColor.Value = Colour.FromArgb(0, 128, 0);
                    MA2_LineOptions.lineColor.Value = Colour.Black;
                }

                if (BackgroundScheme == BackgroundSchemeEnum.Snow)
                {
                    MA1_LineOptions.lineColor.Value = Colour.Red;
                    MA2_LineOptions.lineColor.Value = Colour.Black;
                }
                if (BackgroundScheme == BackgroundSchemeEnum.Night)
                {
                    MA1_LineOptions.lineColor.Value = Colour.Red;
                    MA2_LineOptions.lineColor.Value = Colour.White;
                }
            }

            /// <summary>
            /// Replacing the line options moves the forwarding of their OnChanged events from the
            /// old instance to the new one. Edits to the current line settings then raise this
            /// object's OnChanged, and assigning the same instance again changes no subscriptions.
            /// </summary>
            public MovingAverageLineItemOptions MA1_LineOptions { 
                get { return mA1_LineOptions; }
                set
                {
                    if (mA1_LineOptions != null && mA1_LineOptions != value)
                    {
                        mA1_LineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    }
                    if (mA1_LineOptions == null || mA1_LineOptions != value)
                    {
                        value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    }
                    mA1_LineOptions = value;
                }
            }
            /// <summary>
            /// Works the same way as MA1_LineOptions, for the second line.
            /// </summary>
            public MovingAverageLineItemOptions MA2_LineOptions { 
                get { return mA2_LineOptions; }
                set
                {
                    if (mA2_LineOptions != null && mA2_LineOptions != value)
                    {
                        mA2_LineOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
                    }
                    if (mA2_LineOptions == null || mA2_LineOptions != value)
                    {
                        value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                    }
                    mA2_LineOptions = value;
                }
            }

            public enum GridLines2Enum
            {
                None = -200,
                One = -50,
                Three = -25,
            }

            /// <summary>
            /// The fields are set directly rather than through the properties, so the forwarding
            /// subscriptions are added by hand at the end. The defaults are a blue line at 30 and a
            /// magenta line at 60.
            /// </summary>
            public TradedVolumeMovingAverageGraphOptions():base()
            {
                mA1_LineOptions = new MovingAverageLineItemOptions();
                mA2_LineOptions = new MovingAverageLineItemOptions();
                MA1_LineOptions.lineColor.Value = Colour.Blue;
                MA2_LineOptions.lineColor.Value = Colour.Magenta;
                MA1_LineOptions.MovingAverageFrequency = 30;
                MA2_LineOptions.MovingAverageFrequency = 60;
                mA1_LineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                mA2_LineOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            /// <summary>
            /// Uses the same defaults as the parameterless constructor and adds the given Name.
            /// </summary>
            public TradedVolumeMovingAverageGraphOptions(string name):this()
            {
                Name = name;
            }

        }
    }
}
