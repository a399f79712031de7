/*
 * Draws traded volume for a market selection as a ZedGraph bar chart, with a nested options class
 * that carries the bar fill settings. The options object builds the graph through CreateGraph, and
 * the graph binds one BarItem to PointPairListTraded. GetData refills that list from the
 * selection's chart history, then rescales the ±5000 markers in PointPairListStatus to suit the
 * volume's size. SetYAxis sizes both Y axes from the largest bar, and OnPaint prints that maximum
 * in the top corners instead of tick labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using ZedGraph;

namespace FenleVio.Graphs
{
	public class TradedVolumeGraph : MarketGraph
	{
		public class TradedVolumeGraphOptions : MarketGraphOptions
		{
			/// <summary>
			/// Copies the bar fill settings before the base copy. obj must be a
			/// TradedVolumeGraphOptions, or other is null and the call throws.
			/// </summary>
			protected override void SetObject(object obj)
			{
				TradedVolumeGraphOptions other = obj as TradedVolumeGraphOptions;
				this.BarFillOptions.SetOptions(other.BarFillOptions);

				base.SetObject(obj);
			}
			protected override MarketGraphOptionsBase NewObjectOptions()
			{
				return new TradedVolumeGraphOptions();
			}
			public override IMarketGraph CreateGraph()
			{
				return new TradedVolumeGraph(this);
			}

			/// <summary>
			/// Applies the base scheme first, then overrides the bar fill and grid for four
			/// schemes; any other scheme keeps the current bar fill. Bet_Devil leaves Gradient as
			/// it was.
			/// </summary>
			protected override void SetBackgroundScheme(BackgroundSchemeEnum BackgroundScheme)
			{
				base.SetBackgroundScheme(BackgroundScheme);

				if (BackgroundScheme == BackgroundSchemeEnum.Traditional)
				{
					this.BarFillOptions.fillColour1.Value    = FenleVio.Options.Palette.Colour("Header Light Shade");
					this.BarFillOptions.fillColour2.Value    = FenleVio.Options.Palette.Colour("Header Dark Shade");
					this.BarFillOptions.Gradient             = 45;
					this.HorizontalGridType = HorizontalGridTypeEnum.Off;
				}

				if (BackgroundScheme == BackgroundSchemeEnum.Dusk)
				{
					this.BarFillOptions.fillColour1.Value    = Color.White;
					this.BarFillOptions.fillColour2.Value    = Color.Lime;
					this.BarFillOptions.Gradient             = 45;
					this.HorizontalGridType = HorizontalGridTypeEnum.Off;
				}

				if (BackgroundScheme == BackgroundSchemeEnum.Night)
				{
					this.BarFillOptions.fillColour1.Value    = Color.White;
					this.BarFillOptions.fillColour2.Value    = Color.Yellow;
					this.BarFillOptions.Gradient   	         = 45;
					this.HorizontalGridType                  = HorizontalGridTypeEnum.Off;
				}			

				if (BackgroundScheme == BackgroundSchemeEnum.Bet_Devil)
				{
					this.BarFillOptions.fillColour1.Value    = Color.FromArgb(0,151,0);
					this.BarFillOptions.fillColour2.Value    = Color.FromArgb(0,151,0);
					this.HorizontalGridType                  = HorizontalGridTypeEnum.Off;
				}			
			}

			private MarketGraphOptionsBase.FillOptions barFillOptions;
			public MarketGraphOptionsBase.FillOptions BarFillOptions
			{
				get { return barFillOptions; }
				// Moves the OnChanged forwarding from the old fill options to the new one, so
				// edits to the bar fill raise this object's OnChanged. Assigning the same instance
				// again adds no second subscription.
				set
				{
					if (barFillOptions != null && barFillOptions != value) 
					{
						barFillOptions.OnChanged.EventHandlers -= OnChanged.TriggerEvent;
					}																		
					if (barFillOptions == null || barFillOptions != value) 
					{
						value.OnChanged.EventHandlers += OnChanged.TriggerEvent;
					}	
		
					barFillOptions = value;
				}
			}

			/// <summary>
			/// Subscribes through the field rather than the setter, because the setter would try to
			/// unsubscribe from a null instance.
			/// </summary>
			public TradedVolumeGraphOptions() 
			{ 
				barFillOptions = new MarketGraphOptionsBase.FillOptions();
				this.barFillOptions.OnChanged.EventHandlers += OnChanged.TriggerEvent;
			}
			public TradedVolumeGraphOptions(string name) 
				: this()
			{ 
				this.Name = name;
			}
		}

		protected TradedVolumeGraphOptions Options
		{
			get { return base.Options as TradedVolumeGraphOptions; }
		}

		readonly PointPairList PointPairListTraded = new PointPairList();
		readonly BarItem BarItemTraded = new BarItem("");
		/// <summary>
		/// Returns the newest traded point, or an empty PointPair when there is no data yet.
		/// </summary>
		protected override PointPair GetLastPointPair
		{
			get
			{
				if (this.PointPairListTraded.Count != 0)
				{
					return this.PointPairListTraded[PointPairListTraded.Count - 1];
				}
			
				return new PointPair();
			}
		}

		/// <summary>
		/// Largest rounded volume seen so far. SetYAxis keeps it between calls unless
		/// AutoShrinkYAxis is set, and OnPaint prints it as the top-of-scale label.
		/// </summary>
		int MaxYAxis;

		TradedVolumeGraph(TradedVolumeGraphOptions options) : base(options)
		{
			this.Initialise();
		}

		protected override void PostBaseMenuItems()
		{
			this.ContextMenuStrip.Items.Add(new MarketGraph.PriceLabelsSubMenu(this));	
			this.ContextMenuStrip.Items.Add(new MarketGraph.GraphHorizontalGridSubMenu(this));	
			this.ContextMenuStrip.Items.Add(new System.Windows.Forms.ToolStripSeparator());
			// The bar fill submenu edits Options.BarFillOptions directly, and SetOptions copies
			// its Fill onto the bars.
			this.ContextMenuStrip.Items.Add(new MarketGraphOptionsBase.FillOptions.FillOptionsSubMenu(
					Options.BarFillOptions, 
					TranslationManager.Translate("Traded Volume Charts", "Bar Fill"),
					"268"
			));
		}

		void Initialise()
		{
			this.BarItemTraded.Color = Color.Black;
			this.BarItemTraded.Points = PointPairListTraded;
			this.GraphPane.CurveList.Add(this.BarItemTraded);

			// A fixed cluster width of 1 with zero gaps makes neighbouring bars touch.
			this.GraphPane.BarSettings.ClusterScaleWidthAuto = false;
			this.GraphPane.BarSettings.ClusterScaleWidth = 1.0f;
			this.GraphPane.BarSettings.MinBarGap = 0.0f;
			this.GraphPane.BarSettings.MinClusterGap = 0.0f;
			this.GraphPane.YAxis.MajorTic.IsOutside = false;
			this.GraphPane.YAxis.MajorTic.IsInside   = false;
			this.GraphPane.YAxis.MajorTic.IsOpposite   = false;
			this.GraphPane.XAxis.Scale.MajorStep     = 100;
		}

		protected override void SetOptions()
		{
			this.BarItemTraded.Bar.Fill        = this.Options.BarFillOptions.Fill;

			base.SetOptions();
		}
		/// <summary>
		/// Example: a largest bar of 200 gives an axis max of 210, and a largest bar of 10 gives
		/// 10.5, which is under 20 and so becomes 11.5. The major step is the max divided by
		/// MaxPriceLabels. Returns whether the new axis max differs from the MaxYAxis held before
		/// the call.
		/// </summary>
		protected override bool SetYAxis()
		{
			bool TradedVolumeExists = false;
			double MaxYAxis_old = MaxYAxis;

			// Without auto-shrink the running maximum only grows, so the axis never shrinks after
			// a spike.
			if (this.Options.AutoShrinkYAxis)
			{
				this.MaxYAxis = 0;
			}

			foreach (PointPair pp in this.PointPairListTraded)
			{
				this.MaxYAxis = this.MaxYAxis > (int)Math.Round(pp.Y) ? this.MaxYAxis : (int)Math.Round(pp.Y);
				if (pp.Y > 0) TradedVolumeExists = true;
			}

			// When no point is above zero, the maximum resets and the axis falls back to 0 to 100.
			if (!TradedVolumeExists) MaxYAxis = 0;

			this.GraphPane.Y2Axis.Scale.Min       = this.GraphPane.YAxis.Scale.Min       = 0;
			this.GraphPane.Y2Axis.Scale.Max       = this.GraphPane.YAxis.Scale.Max       = this.MaxYAxis == 0 ? 100 : MaxYAxis * 1.05;
			if (GraphPane.Y2Axis.Scale.Max > 0 && GraphPane.Y2Axis.Scale.Max < 20)
			{
				GraphPane.Y2Axis.Scale.Max = GraphPane.YAxis.Scale.Max = GraphPane.YAxis.Scale.Max + 1;
			}
			this.GraphPane.Y2Axis.Scale.MajorStep = this.GraphPane.YAxis.Scale.MajorStep = this.GraphPane.YAxis.Scale.Max / Options.MaxPriceLabels;

			return MaxYAxis_old != this.GraphPane.YAxis.Scale.Max;
		}

		/// <summary>
		/// Without a BFSelection the traded list keeps its previous contents, but the marker
		/// rescaling below still runs on it.
		/// </summary>
		protected override void GetData()
		{
			if (this.BFSelection != null)
			{
				BFSelection.ChartInfoHistory.GetPointPairListTradedVolumeData(this.DataPoints, this.SampleRate, this.PointPairListTraded);
			}
			
			double max = 0;
			foreach(PointPair p in PointPairListTraded)
			{
				max = max > p.Y ? max : p.Y;
			}

			// Status markers sit at ±5000 and are resized to the volume's size. With a max of
			// 200000 they become ±1000000; the next block then finds no ±5000 left. With a max of
			// 5000 they become ±100000, between 100 and 1000 they stay at ±5000, and below 100
			// they become ±500.
			if (max > 100000)
			{
				foreach(PointPair p in PointPairListStatus)
				{
					if (p.Y ==  5000)
					{
						p.Y =  1000000;
					}
					else if (p.Y == -5000)
					{
						p.Y = -1000000;
					}
				}
			}
			if (max > 1000)
			{
				foreach(PointPair p in PointPairListStatus)
				{
					if (p.Y ==  5000)
					{
						p.Y =  100000;
					}
					else if (p.Y == -5000)
					{
						p.Y = -100000;
					}
				}
			}
			if (max < 100)
			{
				foreach(PointPair p in PointPairListStatus)
				{
					if (p.Y ==  5000)
					{
						p.Y =  500;
					}
					else if (p.Y == -5000)
					{
						p.Y = -500;
					}
				}
			}
		}

		/// <summary>
		/// Empties the traded list before the base clears its own data.
		/// </summary>
		public override void ClearData()
		{
			this.PointPairListTraded.Clear();
			base.ClearData();
		}

		/// <summary>
		/// Returns an empty string for every Y-axis scale label, so the only scale text is the
		/// maximum that OnPaint draws.
		/// </summary>
		protected override string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
		{
			return "";
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			using (Font font = Options.GetFont())
			using (Brush brush = new SolidBrush(this.Options.textLabelColour.Value))
			{
				// Draws nothing while the maximum is zero, that is, before any positive volume.
				if (MaxYAxis != 0)
				{
					StringFormat stringFormat = new StringFormat();
					Rectangle rectangle = new Rectangle(2, 2, Width - 4, Height - 4);

					if (this.Options.ShowPrices == ShowPricesEnum.Left || this.Options.ShowPrices == ShowPricesEnum.Both)
					{
						// Values above 1000 use integer division, so 2500 prints as "2k". The
						// default alignment puts the label at the top left.
						e.Graphics.DrawString(MaxYAxis > 1000 ? (MaxYAxis / 1000).ToString() + "k" : MaxYAxis.ToString(), font, brush, rectangle, stringFormat);
					}

					// Far alignment moves the same label to the top right for the Right and Both
					// settings.
					stringFormat.Alignment = StringAlignment.Far;
					if (this.Options.ShowPrices == ShowPricesEnum.Right || this.Options.ShowPrices == ShowPricesEnum.Both)
					{
						e.Graphics.DrawString(MaxYAxis > 1000 ? (MaxYAxis / 1000).ToString() + "k" : MaxYAxis.ToString(), font, brush, rectangle, stringFormat);
					}							
				}
			}


		}
	}
}
