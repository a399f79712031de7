/*
 * Holds the user-editable settings for market graphs, the look of individual plotted lines
 * (colour, thickness, visibility, plus indicator parameters) and gradient fills, and builds the
 * context menus that edit them. Each setting is an EnhancedType or BOOL whose change event is
 * chained into its owner's OnChanged, so one subscription on an options object hears every edit.
 * Menus are built by a virtual factory in each line-options class, and each menu subclass adds its
 * items on top of its parent's before calling SetMenu again. Line settings reach the chart only
 * when SetLineItem is applied to a ZedGraph LineItem.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZedGraph;

namespace FenleVio.Graphs
{
    /// <summary>
    /// Concrete graph options supply a Name and build their own graph; SetOptions copies another
    /// options object's state through SetObject.
    /// </summary>
    public abstract class MarketGraphOptionsBase : ObjectOptions<MarketGraphOptionsBase>
    {
        public readonly VoidEvent OnChanged = new VoidEvent();

        public enum PriceDisplayTypeEnum
        {
            Back,
            Lay,
            LTP
        }

        public abstract IMarketGraph CreateGraph();

        public abstract string Name { get; set; }

        public void SetOptions(MarketGraphOptionsBase MarketGraphOptionsBase)
        {
            SetObject(MarketGraphOptionsBase);
        }

        /// <summary>
        /// Settings for one plotted line; the indicator option classes below derive from it and add
        /// their own parameters, menu items and copying.
        /// </summary>
        public class LineItemOptions
        {
            public readonly EnhancedType<Color> lineColor;
            public readonly VoidEvent OnChanged;
            private readonly EnhancedType<float> lineThickness;
            private readonly BOOL enabled;

            /// <summary>
            /// Virtual factory so each subclass returns its own menu type; the data-type choice is
            /// offered only when the owning graph options are LinePriceGraph.LinePriceGraphOptions.
            /// </summary>
            protected virtual LineItemOptionsMenu GetContextMenu(string name, MarketGraphOptionsBase options) => new LineItemOptionsMenu(this, name, options is LinePriceGraph.LinePriceGraphOptions);

            public ToolStripMenuItem ContextMenu(string name, MarketGraphOptionsBase options) => GetContextMenu(name, options);

            public float LineThickness
            {
                get => lineThickness.Value;
                set => lineThickness.Value = value;
            }
                
            public bool Enabled
            {
                get => enabled.Value;
                set => enabled.Value = value;
            }

            /// <summary>
            /// Exposes the colour as a plain ARGB int, for example Color.Black round-trips as
            /// -16777216 (0xFF000000).
            /// </summary>
            public int LineColor
            {
                get => lineColor.Value.ToArgb();
                set => lineColor.Value = Color.FromArgb(value);
            }

            /// <summary>
            /// Defaults are a visible black line one unit thick.
            /// </summary>
            public LineItemOptions()
            {
                lineThickness = new EnhancedType<float>(1);
                enabled = new BOOL(true);
                lineColor = new EnhancedType<Color>(Color.Black);
                OnChanged = new VoidEvent();
                // Forwarding each field's change event lets listeners subscribe once to OnChanged
                // instead of to every field.
                lineThickness.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                enabled.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                lineColor.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            /// <summary>
            /// Copies values field by field into this object's existing EnhancedType instances, so
            /// the constructor's OnChanged subscriptions stay attached.
            /// </summary>
            public virtual void SetOptions(LineItemOptions options)
            {
                this.lineThickness.Value = options.lineThickness.Value;
                this.enabled.Value = options.enabled.Value;
                this.lineColor.Value = options.lineColor.Value;
            }

            /// <summary>
            /// A null LineItem is ignored; symbols are turned off so only the line is drawn.
            /// </summary>
            public virtual void SetLineItem(LineItem LineItem)
            {
                if (LineItem != null)
                {
                    LineItem.Color = lineColor.Value;
                    LineItem.Symbol.Type = SymbolType.None;
                    LineItem.Line.Width = lineThickness.Value;
                    LineItem.IsVisible = enabled.Value;
                }
            }

            /// <summary>
            /// Menu for a line: enable toggle, colour and thickness, with subclasses appending
            /// their own items.
            /// </summary>
            public class LineItemOptionsMenu : FenleVioToolStripMenuItem<LineItemOptions>
            {
                public LineItemOptionsMenu(LineItemOptions options, string name, bool ShowDataType) : base(options, name)
                { 
                    DropDownItems.Add(new TriggerMenuItem(options.enabled, TranslationManager.Translate("Graphs", "Disable"), "124"));
                    DropDownItems.Add(new ColourChooserSubMenu(options.lineColor, TranslationManager.Translate("Graphs", "Colour"), false));
                    // Thickness choices run from 1 to 6 in steps of 1, giving six options.
                    DropDownItems.Add(new EnhancedTypeFloatSubMenu(options.lineThickness, TranslationManager.Translate("Graphs", "Line Thickness"), 1f, 6f, 1f,null,"262"));
                    // Called after the items are added so the visibility rule in SetMenu also
                    // covers them.
                    SetMenu();                    
                }

                /// <summary>
                /// When the line is disabled, every sub-item, including the Disable toggle, is
                /// hidden, leaving only the header; clicking the header (OnClick) re-enables the
                /// line.
                /// </summary>
                public override void SetMenu()
                {
                    foreach (object item in DropDownItems)
                    {
                        (item as ToolStripItem).Visible = MenuObject.enabled.Value;
                    }
                    base.SetMenu();
                }
                /// <summary>
                /// Draws a swatch of the line colour at the left edge: 15 pixels wide and inset 3
                /// pixels top and bottom, so a 22-pixel item gets a 16-pixel-tall swatch.
                /// </summary>
                protected override void OnPaint(PaintEventArgs e)
                {
                    base.OnPaint(e);
                    // A disabled line gets no swatch, so the header alone shows that the line is
                    // off.
                    if (MenuObject.enabled)
                    {
                        Rectangle R = new Rectangle(5, 3, 15, Height - 6);
                        using (Pen myPen = new Pen(Color.DarkGray))
                        using (Brush myBrush = new SolidBrush(MenuObject.lineColor.Value))
                        {
                            e.Graphics.FillRectangle(myBrush, R);
                            e.Graphics.DrawRectangle(myPen, R);
                        }
                    }
                }

                /// <summary>
                /// Clicking a disabled line's header turns it back on before the normal click
                /// handling runs.
                /// </summary>
                protected override void OnClick(EventArgs e)
                {
                    if (!MenuObject.enabled.Value)
                    {
                        MenuObject.enabled.Value = true;
                    }
                    base.OnClick(e);
                }
            }
        }

        /// <summary>
        /// Gradient fill settings: two colours and an angle, in degrees, that together make a
        /// ZedGraph Fill.
        /// </summary>
        public class FillOptions 
        {
            public readonly EnhancedType<Color> fillColour1;
            public readonly EnhancedType<Color> fillColour2;
            public readonly EnhancedType<float> gradient;
            public readonly VoidEvent OnChanged;

            public int FillColour1
            {
                get => fillColour1.Value.ToArgb();
                set => fillColour1.Value = Color.FromArgb(value);
            }

            public int FillColour2
            {
                get => fillColour2.Value.ToArgb();
                set => fillColour2.Value = Color.FromArgb(value);
            }

            public float Gradient
            {
                get => gradient.Value;
                set => gradient.Value = value;
            }

            /// <summary>
            /// A new Fill is built on each read, so later colour or angle changes show up on the
            /// next read.
            /// </summary>
            public Fill Fill => new Fill(fillColour1.Value, fillColour2.Value, Gradient);

            /// <summary>
            /// Defaults are a white-to-black gradient at 45 degrees.
            /// </summary>
            public FillOptions()
            { 
                fillColour1 = new EnhancedType<Color>(Color.White);
                fillColour2 = new EnhancedType<Color>(Color.Black);
                gradient = new EnhancedType<float>(45);
                OnChanged = new VoidEvent();
                fillColour1.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                fillColour2.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                gradient.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            /// <summary>
            /// Copies through the int properties, so colours pass through an ARGB round trip.
            /// </summary>
            public virtual void SetOptions(FillOptions options)
            {
                this.FillColour1 = options.FillColour1;
                this.FillColour2 = options.FillColour2;
                this.Gradient = options.Gradient;
            }

            /// <summary>
            /// Angle picker: choices run from 0 to 337.5 in steps of 22.5, giving 16 angles.
            /// </summary>
            public class GradientMenu : EnhancedTypeFloatSubMenu
            {
                private readonly FillOptions FillOptions;
                public GradientMenu(FillOptions fillOptions) : base(fillOptions.gradient, TranslationManager.Translate("Graphs","Gradient"), 0, 337.5f, 22.5f, null, "")
                {
                    FillOptions = fillOptions;
                    // Each angle choice gets a custom painter so it previews the current two
                    // colours at that angle.
                    foreach (object item in DropDownItems)
                    {
                        (item as ToolStripItem).Paint += ToolStripItem_Paint;
                    }
                }

                /// <summary>
                /// Fills the whole item with a gradient of the fill's colours at that item's own
                /// angle, taken from MenuItem.Data.
                /// </summary>
                private void ToolStripItem_Paint(object sender, PaintEventArgs e)
                {
                    EnhancedTypeMenuItem<float> ETMenuItem = sender as EnhancedTypeMenuItem<float>;
                    Rectangle R = new Rectangle(1, 1, ETMenuItem.Width - 2, ETMenuItem.Height - 2);
                    using (LinearGradientBrush myBrush = new LinearGradientBrush(R, FillOptions.fillColour1.Value, FillOptions.fillColour2.Value, ETMenuItem.MenuItem.Data))
                    {
                        e.Graphics.FillRectangle(myBrush, R);
                        using (Pen bigPen = new Pen(Color.Red, 4))
                        {
                            using (Pen smallPen = new Pen(Color.DarkGray))
                            {
                                // The selected angle gets a 4-pixel red border; the others get a
                                // thin dark gray one.
                                e.Graphics.DrawRectangle(ETMenuItem.Checked ? bigPen : smallPen, R);
                            }
                        }
                    }
                }

                /// <summary>
                /// The header swatch shows the gradient at the currently chosen angle.
                /// </summary>
                protected override void OnPaint(PaintEventArgs e)
                {
                    base.OnPaint(e);
                    Rectangle R = new Rectangle(5, 3, 15, Height - 6);
                    using (LinearGradientBrush myBrush = new LinearGradientBrush(R, FillOptions.fillColour1.Value, FillOptions.fillColour2.Value, FillOptions.gradient.Value))
                    {
                        e.Graphics.FillRectangle(myBrush, R);
                        using (Pen bigPen = new Pen(Color.DarkGray))
                        {
                            e.Graphics.DrawRectangle(bigPen, R);
                        }
                    }
                }

                public override void SetMenu()
                {
                    base.SetMenu();
                }
            }

            /// <summary>
            /// Fill editor: one chooser per colour plus the gradient angle picker, with a header
            /// swatch that previews the current fill.
            /// </summary>
            public class FillOptionsSubMenu : FenleVioToolStripMenuItem<FillOptions>
            {
                public FillOptionsSubMenu(FillOptions FillOptions, string text, string imagekey) : base(FillOptions, text)
                {
                    DropDownItems.Add(new ColourChooserSubMenu(FillOptions.fillColour1, TranslationManager.Translate("Graphs", "Colour 1"),true));
                    DropDownItems.Add(new ColourChooserSubMenu(FillOptions.fillColour2, TranslationManager.Translate("Graphs", "Colour 2"), true));
                    DropDownItems.Add(new GradientMenu(FillOptions));
                    SetMenu();
                    ImageKey = imagekey;
                }

                protected override void OnPaint(PaintEventArgs e)
                {
                    base.OnPaint(e);
                    Rectangle R = new Rectangle(5, 3, 15, Height - 6);
                    using (LinearGradientBrush myBrush = new LinearGradientBrush(R, MenuObject.fillColour1.Value, MenuObject.fillColour2.Value, MenuObject.gradient.Value))
                    {
                        e.Graphics.FillRectangle(myBrush, R);
                        using (Pen bigPen = new Pen(Color.DarkGray))
                        {
                            e.Graphics.DrawRectangle(bigPen, R);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Line settings for a moving average: a period and which price series it is computed from.
        /// </summary>
        public class MovingAverageLineItemOptions : LineItemOptions
        {
            public EnhancedType<int> movingAverageFrequency;
            private EnhancedType<PriceDisplayTypeEnum> dataType;

            /// <summary>
            /// Swaps in a menu that adds the frequency and data-type items.
            /// </summary>
            protected override LineItemOptionsMenu GetContextMenu(string name, MarketGraphOptionsBase options) => new MovingAverageLineItemOptionsMenu(this, name, options is LinePriceGraph.LinePriceGraphOptions);


            public int MovingAverageFrequency
            {
                get => movingAverageFrequency.Value;
                set => movingAverageFrequency.Value = value;
            }

            public PriceDisplayTypeEnum DataType
            {
                get => dataType.Value;
                set => dataType.Value = value;
            }

            /// <summary>
            /// The argument must be a MovingAverageLineItemOptions, because its fields are read
            /// through the cast without a null check; the base call then copies the shared line
            /// settings.
            /// </summary>
            public override void SetOptions(LineItemOptions options)
            {
                var other = options as MovingAverageLineItemOptions;
                this.MovingAverageFrequency = other.MovingAverageFrequency;
                this.DataType = other.DataType;
                base.SetOptions(options);
            }

            /// <summary>
            /// The base constructor has already created OnChanged, so the new fields can be chained
            /// into it here; the defaults are a period of 5 on last-traded prices.
            /// </summary>
            public MovingAverageLineItemOptions() : base()
            {
                movingAverageFrequency = new EnhancedType<int>(5);
                dataType = new EnhancedType<PriceDisplayTypeEnum>(PriceDisplayTypeEnum.LTP);

                movingAverageFrequency.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                dataType.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            public class MovingAverageLineItemOptionsMenu : LineItemOptionsMenu
            {
                public MovingAverageLineItemOptionsMenu(MovingAverageLineItemOptions options, string name, bool ShowDataType) : base(options, name, ShowDataType)
                { 
                    // Frequency choices run from 5 to 60 in steps of 5, giving 12 options.
                    DropDownItems.Add(new EnhancedTypeIntSubMenu(options.movingAverageFrequency, TranslationManager.Translate("Graphs", "Frequency"),5,60,5,null, "9"));
                    // The data-type picker is added only for line price graphs, as decided in
                    // GetContextMenu.
                    if (ShowDataType)
                    {
                        DropDownItems.Add(new EnhancedTypeEnumSubMenu<PriceDisplayTypeEnum>(options.dataType, TranslationManager.Translate("Graphs", "Data"),"", "13"));
                    }
                    // Rerun so the new items follow the enabled/disabled visibility rule.
                    SetMenu();
                }
            }

        }

        /// <summary>
        /// Moving-average settings plus the standard deviation multiplier for the band width.
        /// </summary>
        public class BollingerBandLineItemOptions : MovingAverageLineItemOptions
        {
            private EnhancedType<double> standardDeviationMultiplier;

            protected override LineItemOptionsMenu GetContextMenu(string name, MarketGraphOptionsBase options) => new BollingerBandLineItemOptionsMenu(this, name, options is LinePriceGraph.LinePriceGraphOptions);


            public double StandardDeviationMultiplier
            {
                get => standardDeviationMultiplier.Value;
                set => standardDeviationMultiplier.Value = value;
            }

            /// <summary>
            /// The argument must be a BollingerBandLineItemOptions; the multiplier is copied here
            /// and the base calls copy the moving-average and line settings.
            /// </summary>
            public override void SetOptions(LineItemOptions options)
            {
                var other = options as BollingerBandLineItemOptions;
                this.StandardDeviationMultiplier = other.StandardDeviationMultiplier;
                base.SetOptions(options);
            }

            public BollingerBandLineItemOptions() : base()
            {
                // Defaults to a multiplier of 2.0, chained into the same OnChanged as the
                // inherited settings.
                standardDeviationMultiplier = new EnhancedType<double>(2.0);
                standardDeviationMultiplier.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }
            public class BollingerBandLineItemOptionsMenu : MovingAverageLineItemOptionsMenu
            {
                public BollingerBandLineItemOptionsMenu(BollingerBandLineItemOptions options, string name, bool ShowDataType) : base(options, name, ShowDataType)
                {
                    // Multiplier choices run from 0.5 to 5.0 in steps of 0.5, giving 10 options,
                    // and are appended after the moving-average items.
                    DropDownItems.Add(new EnhancedTypeDoubleSubMenu(options.standardDeviationMultiplier, TranslationManager.Translate("Graphs", "Std Dev Multiplier"), 0.5, 5.0, 0.5,null, "269"));
                    SetMenu();
                }
            }
        }

        /// <summary>
        /// Line settings for MACD: fast and slow periods and whether the averages are exponential
        /// or simple.
        /// </summary>
        public class MacdLineItemOptions : LineItemOptions
        {
            public enum MACDCalculationTypeEnum
            {
                EMA,
                SMA
            }
            public EnhancedType<int> fastFrequency;
            public EnhancedType<int> slowFrequency;
            public readonly EnhancedType<MACDCalculationTypeEnum> calculationType;

            protected override LineItemOptionsMenu GetContextMenu(string name, MarketGraphOptionsBase options) => new MacdLineItemOptionsMenu(this, name, options is LinePriceGraph.LinePriceGraphOptions);

         
            public int FastFrequency
            {
                get => fastFrequency.Value;
                set => fastFrequency.Value = value;
            }

            public int SlowFrequency
            {
                get => slowFrequency.Value;
                set => slowFrequency.Value = value;
            }

            public MACDCalculationTypeEnum CalculationType
            {
                get => calculationType.Value;
                set => calculationType.Value = value;
            }

            /// <summary>
            /// The argument must be a MacdLineItemOptions; both periods and the averaging type are
            /// copied before the shared line settings.
            /// </summary>
            public override void SetOptions(LineItemOptions options)
            {
                var other = options as MacdLineItemOptions;
                this.FastFrequency = other.FastFrequency;
                this.SlowFrequency = other.SlowFrequency;
                this.CalculationType = other.CalculationType;
                base.SetOptions(options);
            }

            /// <summary>
            /// The fast and slow periods both default to 5, and EMA is the default averaging type.
            /// </summary>
            public MacdLineItemOptions() : base()
            {
                fastFrequency = new EnhancedType<int>(5);
                slowFrequency = new EnhancedType<int>(5);
                calculationType = new EnhancedType<MACDCalculationTypeEnum>(MACDCalculationTypeEnum.EMA);

                fastFrequency.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                slowFrequency.OnChanged.EventHandlers += OnChanged.TriggerEvent;
                calculationType.OnChanged.EventHandlers += OnChanged.TriggerEvent;
            }

            public class MacdLineItemOptionsMenu : LineItemOptionsMenu
            {
                /// <summary>
                /// Adds fast and slow period pickers (5 to 60 in steps of 5) and the averaging type
                /// after the base line items, then reapplies the visibility rule.
                /// </summary>
                public MacdLineItemOptionsMenu(MacdLineItemOptions options, string name, bool ShowDataType) : base(options, name, ShowDataType)
                {
                    DropDownItems.Add(new EnhancedTypeIntSubMenu(options.fastFrequency, TranslationManager.Translate("Graphs", "Fast Moving Average"), 5, 60, 5, null, "9"));
                    DropDownItems.Add(new EnhancedTypeIntSubMenu(options.slowFrequency, TranslationManager.Translate("Graphs", "Slow Moving Average"), 5, 60, 5, null, "9"));
                    DropDownItems.Add(new EnhancedTypeEnumSubMenu<MacdLineItemOptions.MACDCalculationTypeEnum>(options.calculationType, TranslationManager.Translate("MACD Chart", "Moving Average Type"), "MACD Chart", "161"));
                    SetMenu();
                }
            }
        }
    }
}
