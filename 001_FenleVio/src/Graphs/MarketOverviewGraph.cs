/*
 * Draws one line per runner of the current market on a ZedGraph pane, with Y values that are
 * positions in the market's odds ladder; labels on both Y axes are turned back into ladder prices.
 * Each MarketOverviewSelection pairs a runner with its own point list and LineItem, GetData fills
 * those lists from visible runners' chart history, and SetYAxis fits the axis range around them.
 * MarketOverviewGraphOptions keeps one LineItemOptions per runner position, matched to
 * MarketOverviewSelections by index, and SetOptions copies colour, width and visibility onto the
 * lines. OnMarketChanged rebuilds the curve list when the market changes, a runner is removed or
 * first prices arrive, while SuppressOptionUpdate makes SetOptions return early if option change
 * events fire while options are being written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
using FenleVio.Controls;
using System.Drawing;
using FenleVio.CoreDataTypes;
using Selection = FenleVio.CoreDataTypes.Selection;
using static FenleVio.Controls.Ladders;
using FenleVio.Options;
using static FenleVio.Options.GraphOptions;
using BetfairAPI.TaskBase;

namespace FenleVio.Graphs
{
  public class MarketOverviewGraph : MarketGraph
  {
    /// <summary>
    /// Raised by ChangeSortDirection after the runners are re-sorted, so subscribers can react to
    /// the new order.
    /// </summary>
    public readonly VoidEvent UpdateLegend = new VoidEvent();
    /// <summary>
    /// Ladder index the Y axis centres on when no visible line gives a range; SetYAxis clamps it so
    /// the window LastPrice-3 to LastPrice+3 stays on the ladder.
    /// </summary>
    private int LastPrice;
    /// <summary>
    /// Set while options are being written so that SetOptions, reached again through
    /// Options.OnChanged, returns at once instead of recursing.
    /// </summary>
    private bool SuppressOptionUpdate;

    /// <summary>
    /// Overview Options
    /// </summary>
    /// <value>The options.</value>
    protected new MarketOverviewGraphOptions Options
    {
      get
      {
        // Yields null if the base holds some other options type; CreateGraph passes a
        // MarketOverviewGraphOptions, so graphs built that way get a value.
        return base.Options as MarketOverviewGraph.MarketOverviewGraphOptions;
      }
    }

    /// <summary>
    /// Gets the last point pair.
    /// </summary>
    /// <value>
    /// The last point pair.
    /// </value>
    protected override PointPair GetLastPointPair
    {
      get
      {
        // Returns the sum of the last X and the last Y of every visible line with points, so the
        // result changes when any of them moves; it keeps its initial value when no line qualifies.
        PointPair iterationLast = new PointPair();

        if (BFMarket != null)
        {
          foreach (MarketOverviewSelection OverviewSelection in BFMarket.MarketOverviewSelections)
          {
            if (OverviewSelection.LineItem.IsVisible &&
                OverviewSelection.PointPairList.Count > 0)
            {
              iterationLast.X += OverviewSelection.PointPairList[OverviewSelection.PointPairList.Count - 1].X;
              iterationLast.Y += OverviewSelection.PointPairList[OverviewSelection.PointPairList.Count - 1].Y;
            }
          }
        }
        return iterationLast;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MarketOverviewGraph"/> class.
    /// </summary>
    /// <param name="options">The options.</param>
    private MarketOverviewGraph(MarketOverviewGraphOptions options)
      : base(options)
    {
      // Initialise styles the axes, hooks the market events and applies the options before any
      // menu or sort handler can run.
      Initialise();

      // Runner entries are rebuilt on each opening so their names and last traded prices are
      // current when the menu is shown.
      ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);

      // SortDirection belongs to the application-wide options and outlives this control, which is
      // why the handler is removed again in MarketOverviewGraph_Disposed.
      ApplicationOptionsManager.GraphOptions.SortDirection.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(ChangeSortDirection);

      Disposed += new EventHandler(MarketOverviewGraph_Disposed);
    }

    /// <summary>
    /// Removes the subscriptions made to events that outlive this graph.
    /// </summary>
    private void MarketOverviewGraph_Disposed(object sender, EventArgs e)
    {
      // A new delegate for the same method and target compares equal to the one added earlier, so
      // each -= removes that subscription.
      ApplicationOptionsManager.GraphOptions.SortDirection.OnChanged.EventHandlers -= new VoidEvent.VoidDelegate(ChangeSortDirection);
      MainInfoPanel.RemovedRunner.EventHandlers -= new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnMarketChanged);
      Market.FirstPricesRetrieved.EventHandlers -= new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnMarketChanged);
      Options.OnChanged.EventHandlers -= new VoidEvent.VoidDelegate(SetOptions);
    }

    /// <summary>
    /// Posts the base menu items.
    /// </summary>
    protected override void PostBaseMenuItems()
    {
      // The legend menu goes first; the rest are appended, ending with ShowTopMenu and a
      // separator, which the Opening handler counts back from the end to find its insert point.
      ContextMenuStrip.Items.Insert(0, new LegendMenu(this));
      ContextMenuStrip.Items.Add(new GraphHorizontalGridSubMenu(this));
      ContextMenuStrip.Items.Add(new PriceLabelsSubMenu(this));
      ContextMenuStrip.Items.Add(new MarketOverviewGraphOptions.DefaultLineThicknessMenu(Options));
      ContextMenuStrip.Items.Add(new ShowTopMenu(this));
      ContextMenuStrip.Items.Add(new ToolStripSeparator());
    }

    /// <summary>
    /// Handles the Opening event of the ContextMenuStrip control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
    void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
    {
      // Runner entries from the previous opening are collected first and removed in a second loop,
      // because removing from Items while enumerating it would invalidate the foreach.
      List<MarketGraphOptionsBase.LineItemOptions.LineItemOptionsMenu> menu = new List<MarketGraphOptionsBase.LineItemOptions.LineItemOptionsMenu>();
      foreach (ToolStripItem MenuItem in ContextMenuStrip.Items)
      {
        if (MenuItem is MarketGraphOptionsBase.LineItemOptions.LineItemOptionsMenu)
        {
          menu.Add(MenuItem as MarketGraphOptionsBase.LineItemOptions.LineItemOptionsMenu);
        }
      }

      foreach (MarketGraphOptionsBase.LineItemOptions.LineItemOptionsMenu menu_item in menu)
      {
        ContextMenuStrip.Items.Remove(menu_item);
      }

      // With runner entries gone the layout ends with separator, ShowTopMenu, separator, so the
      // third item from the end is the separator added last time; removing it stops separators
      // piling up.
      if (ContextMenuStrip.Items[ContextMenuStrip.Items.Count - 3] is ToolStripSeparator)
      {
        ContextMenuStrip.Items.Remove(ContextMenuStrip.Items[ContextMenuStrip.Items.Count - 3]);
      }

      if (BFMarket != null && ApplicationOptionsManager.GraphOptions.MarketOverviewLegendDisplay.Value == MarketOverviewLegendDisplayEnum.Graph)
      {
        // Inserting at Count - 2 keeps entries ahead of ShowTopMenu and the closing separator;
        // each later insert at the same offset lands after the previous runner, so with runners A
        // and B the tail reads separator, A, B, ShowTopMenu, separator.
        ContextMenuStrip.Items.Insert(ContextMenuStrip.Items.Count - 2, new ToolStripSeparator());

        for (int i = 0; i < BFMarket.MarketOverviewSelections.Count; i++)
        {
          // The label is the display name with the last traded price in brackets, or " - " when
          // that price string is empty, e.g. "Name (3.5)"; LineOptions is indexed by the runner's
          // position, and SetLineItemOptions grows it to Market.Selections.Count.
          ToolStripMenuItem Item = Options.LineOptions[i].ContextMenu(BFMarket.MarketOverviewSelections[i].Selection.DisplayName + " (" + (BFMarket.MarketOverviewSelections[i].Selection.DisplayLastTradedPrice == "" ? " - " : BFMarket.MarketOverviewSelections[i].Selection.DisplayLastTradedPrice) + ")", Options);

          ToolStripMenuItem WidthOptionMenu = null;
          // Finds the float submenu in the runner's dropdown; if several match, the last one found
          // is the one removed.
          foreach (ToolStripMenuItem item in Item.DropDownItems)
          {
            if (item is EnhancedTypeFloatSubMenu)
            {
              WidthOptionMenu = item;
            }
          }
          // Without the per-runner width item, line width in this menu is set only through
          // DefaultLineThicknessMenu, which applies one value to every line.
          Item.DropDownItems.Remove(WidthOptionMenu);

          ContextMenuStrip.Items.Insert(ContextMenuStrip.Items.Count - 2, Item);
        }
      }
    }

    /// <summary>
    /// Initialises this instance.
    /// </summary>
    private void Initialise()
    {
      HasExpandingYAxis = true;

      // The left and right axes get identical tics and bold inside labels, and the right axis is
      // made visible, so ShowPrices can put price labels on either side or both.
      GraphPane.YAxis.MajorTic.IsInside = true;
      GraphPane.YAxis.MajorTic.IsOpposite = true;
      GraphPane.YAxis.MajorTic.Color = Color.FromArgb(100, 100, 100);

      GraphPane.YAxis.Scale.FontSpec.IsBold = true;
      GraphPane.YAxis.Scale.IsLabelsInside = true;
      GraphPane.YAxis.Title.Gap = 0;

      GraphPane.Y2Axis.IsVisible = true;

      GraphPane.Y2Axis.MajorTic.IsInside = true;
      GraphPane.Y2Axis.MajorTic.IsOpposite = true;
      GraphPane.Y2Axis.MajorTic.Color = Color.FromArgb(100, 100, 100);

      GraphPane.Y2Axis.Scale.FontSpec.IsBold = true;
      GraphPane.Y2Axis.Scale.IsLabelsInside = true;
      GraphPane.Y2Axis.Title.Gap = 0;

      // MarketChanged uses the parameterless handler, while the two global events pass a Market
      // and go through the overload that ignores other markets.
      MarketChanged.EventHandlers += new VoidEvent.VoidDelegate(OnMarketChanged);

      MainInfoPanel.RemovedRunner.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnMarketChanged);
      Market.FirstPricesRetrieved.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnMarketChanged);

      // Hooks every existing line option's OnChanged into Options.OnChanged; SetOptions is then
      // called directly once, since the subscription on the next lines only covers later changes.
      Options.Initialise();
      SetOptions();

      Options.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(SetOptions);
    }

    /// <summary>
    /// Sets the options.
    /// </summary>
    protected override void SetOptions()
    {
      try
      {
        if (SuppressOptionUpdate)
        {
          return;
        }

        // Any option events raised below, including those from base.SetOptions, now find the flag
        // set and return early.
        SuppressOptionUpdate = true;

        GraphPane.YAxis.MajorGrid.IsVisible = Options.ShowHorizontalGrid;
        GraphPane.Y2Axis.Scale.IsLabelsInside = GraphPane.YAxis.Scale.IsLabelsInside = Options.LabelsInside;

        if (BFMarket != null)
        {
          for (int i = 0; i < this.BFMarket.MarketOverviewSelections.Count; i++)
          {
            // LineOptions[i] is applied to MarketOverviewSelections[i], so settings belong to a
            // sort position, not to a particular runner.
            this.BFMarket.MarketOverviewSelections[i].LineItem.Line.Width = Options.LineOptions[i].LineThickness;

            this.BFMarket.MarketOverviewSelections[i].LineItem.Color = Options.LineOptions[i].lineColor.Value;
            this.BFMarket.MarketOverviewSelections[i].LineItem.IsVisible = Options.LineOptions[i].Enabled;
          }
        }

        base.SetOptions();
      }
      catch (Exception ex)
      {
        ErrorManager.LogException(this, "SetOptions", ex);
      }

      // A nested call returns early before reaching this point, so only the call that set the flag
      // clears it and repaints; an exception is logged and still reaches here.
      SuppressOptionUpdate = false;

      // Invalidate marks the control for repaint and Update makes that paint happen now rather
      // than on a later message.
      Invalidate();
      Update();
    }

    /// <summary>
    /// Sets the Y axis.
    /// </summary>
    /// <returns>True if the Y axis range changed.</returns>
    protected override bool SetYAxis()
    {
      // The extremes start inverted; SetMinMaxYAxis widens them by ref over each line's points
      // with its visibility flag, and if nothing widens them max stays below min and the fallback
      // branch runs.
      int min = 1000000;
      int max = 0;

      double min_val = GraphPane.YAxis.Scale.Min;
      double max_val = GraphPane.YAxis.Scale.Max;

      foreach (MarketOverviewSelection OverviewSelection in BFMarket.MarketOverviewSelections)
      {
        SetMinMaxYAxis(ref min, ref max, OverviewSelection.PointPairList, OverviewSelection.LineItem.IsVisible);
      }

      // Pads one step each side, then widens to at least nine steps, growing max first: points
      // spanning 10 to 12 become 9 to 13, then 8 to 14, 7 to 15, and finally 7 to 16.
      if (max >= min)
      {
        max++;
        min--;

        while ((max - min) < 9)
        {
          max++;
          if ((max - min) < 9)
          {
            min--;
          }
        }

        // Clamping to 0..Count-1 happens after widening, so near either end of the ladder the
        // range can end up narrower than nine steps.
        min = min >= 0 ? min : 0;
        max = max <= BFMarket.OddsManager.AllOdds().Count - 1 ? max : BFMarket.OddsManager.AllOdds().Count - 1;

        // With AutoShrinkYAxis off, the computed range is discarded and both axes span the whole
        // ladder from index 0 to the last entry.
        GraphPane.Y2Axis.Scale.Min = GraphPane.YAxis.Scale.Min = min = (Options.AutoShrinkYAxis ? min : 0);
        GraphPane.Y2Axis.Scale.Max = GraphPane.YAxis.Scale.Max = max = (Options.AutoShrinkYAxis ? max : BFMarket.OddsManager.AllOdds().Count - 1);
      }
      else
      {
        // No visible line contributed, so a seven-step window around LastPrice is used; clamping
        // LastPrice to 3 and Count-4 keeps LastPrice-3 and LastPrice+3 inside the ladder.
        if (LastPrice < 3)
        {
          LastPrice = 3;
        }

        if (LastPrice > BFMarket.OddsManager.AllOdds().Count - 4)
        {
          LastPrice = BFMarket.OddsManager.AllOdds().Count - 4;
        }

        GraphPane.YAxis.Scale.Min = GraphPane.Y2Axis.Scale.Min = min = LastPrice - 3;
        GraphPane.YAxis.Scale.Max = GraphPane.Y2Axis.Scale.Max = max = LastPrice + 3;
      }

      // Integer division, then plus one, keeps the step at least 1: a range of 9 with
      // MaxPriceLabels 4 gives 9 / 4 + 1 = 3.
      GraphPane.Y2Axis.Scale.MajorStep = GraphPane.YAxis.Scale.MajorStep = (max - min) / Options.MaxPriceLabels + 1;

      // Compares against the scale values read on entry, so the caller learns whether the visible
      // range moved.
      return (min_val != GraphPane.YAxis.Scale.Min || max_val != GraphPane.YAxis.Scale.Max);
    }

    /// <summary>
    /// Gets the graph data.
    /// </summary>
    protected override void GetData()
    {
      if (BFMarket != null)
      {
        // Only visible lines are refilled, so a hidden line keeps whatever points it last had; the
        // Back price is plotted on Betdaq and the last traded price otherwise.
        foreach (MarketOverviewSelection OverviewSelection in BFMarket.MarketOverviewSelections)
        {
          if (OverviewSelection.LineItem.IsVisible)
          {
            OverviewSelection.Selection.ChartInfoHistory.GetPointPairListGraphData(DataPoints, SampleRate, OverviewSelection.PointPairList, (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? MarketGraphOptionsBase.PriceDisplayTypeEnum.Back : MarketGraphOptionsBase.PriceDisplayTypeEnum.LTP));
          }
        }
      }
    }

    /// <summary>
    /// Clears the data.
    /// </summary>
    public override void ClearData()
    {
      // Each LineItem was built on its PointPairList, so clearing the lists empties the curves
      // before the base clearing runs.
      foreach (MarketOverviewSelection OverviewSelection in BFMarket.MarketOverviewSelections)
      {
        OverviewSelection.PointPairList.Clear();
      }

      base.ClearData();
    }

    /// <summary>
    /// Gets the market overview selection.
    /// </summary>
    /// <param name="selection_name">Name of the selection.</param>
    /// <returns>The matching market overview selection.</returns>
    public MarketOverviewSelection GetMarketOverviewSelection(string selection_name)
    {
      // Returns the first runner whose DisplayName matches, so with duplicate names only the first
      // is reachable; a name with no match throws a plain Exception.
      foreach (MarketOverviewSelection OverviewSelection in BFMarket.MarketOverviewSelections)
      {
        if (OverviewSelection.Selection.DisplayName == selection_name)
        {
          return OverviewSelection;
        }
      }
      throw new Exception();
    }

    /// <summary>
    /// Gets the selection options.
    /// </summary>
    /// <param name="selection_name">Name of the selection.</param>
    /// <returns>The line options of the selection.</returns>
    public MarketGraphOptionsBase.LineItemOptions GetSelectionOptions(string selection_name)
    {
      // The runner's position in MarketOverviewSelections is the index into LineOptions, which is
      // how those two lists are kept paired.
      return Options.LineOptions[BFMarket.MarketOverviewSelections.IndexOf(GetMarketOverviewSelection(selection_name))];
    }

    /// <summary>
    /// Format the Scale values.
    /// </summary>
    /// <param name="pane">pane</param>
    /// <param name="axis">axis</param>
    /// <param name="val">val</param>
    /// <param name="index">Label index, not used</param>
    /// <returns>Formatted value</returns>
    protected override string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
    {
      // Each axis is labelled only if ShowPrices names its side or Both; the other axis gets empty
      // strings.
      if ((axis == GraphPane.YAxis &&
          (Options.ShowPrices == ShowPricesEnum.Both ||
           Options.ShowPrices == ShowPricesEnum.Left))
          ||
          (axis == GraphPane.Y2Axis &&
          (Options.ShowPrices == ShowPricesEnum.Both ||
           Options.ShowPrices == ShowPricesEnum.Right)))
      {
        {
          // val is a ladder index; (int) truncates it and the Count check keeps it within Keys. No
          // market, no current selection or an index beyond the ladder all give an empty label.
          if (this.BFMarket != null && this.BFMarket.OddsManager.AllOdds().Count > val)
          {
            if (this.BFSelection != null)
            {
              return this.BFMarket.DisplayLadderPrice(BFMarket.OddsManager.AllOdds().Keys[(int)val]);
            }
            return "";
          }
        }
      }
      return "";
    }


    /// <summary>
    /// Called when [market changed].
    /// </summary>
    /// <param name="Market">The market.</param>
    private void OnMarketChanged(Market Market)
    {
      // The global events fire for every market, so only changes to the market this graph shows
      // trigger a rebuild.
      if (Market == BFMarket)
      {
        OnMarketChanged();
      }
    }

    /// <summary>
    /// Called when [market changed].
    /// </summary>
    private void OnMarketChanged()
    {
      // Curves are cleared before the null check, so losing the market leaves an empty graph.
      GraphPane.CurveList.Clear();

      if (BFMarket == null)
      {
        return;
      }

      // SetLineItemOptions writes Enabled and may raise OnChanged; the flag makes the resulting
      // SetOptions calls return early.
      SuppressOptionUpdate = true;
      Options.SetLineItemOptions(BFMarket);
      SuppressOptionUpdate = false;

      // Curves are added in MarketOverviewSelections order, the same order used to index
      // LineOptions.
      foreach (MarketOverviewSelection OverviewSelection in BFMarket.MarketOverviewSelections)
      {
        GraphPane.CurveList.Add(OverviewSelection.LineItem);
      }
    }

    /// <summary>
    /// Changes the sort direction.
    /// </summary>
    private void ChangeSortDirection()
    {
      if (BFMarket != null)
      {
        // After sorting, SetOptions reapplies LineOptions by position, so colours and visibility
        // follow sort position, not the runner that moved.
        BFMarket.SortMarketOverviewSelections();
        SetOptions();
        UpdateLegend.TriggerEvent();
      }
    }

    public class ShowTopMenu : EnhancedTypeEnumSubMenu<ShowTopEnum>
    {
      private readonly MarketOverviewGraph MarketOverviewGraph;

      /// <summary>
      /// Initializes a new instance of the <see cref="ShowTopMenu"/> class.
      /// </summary>
      /// <param name="marketOverviewGraph">The market overview graph.</param>
      public ShowTopMenu(MarketOverviewGraph marketOverviewGraph)
        : base(ApplicationOptionsManager.GraphOptions.MarketOverviewShowTop, TranslationManager.Translate("Graphs", "Show Top.."), "Market Overview Graph", "165", false)
      {
        MarketOverviewGraph = marketOverviewGraph;

        // Every choice in the dropdown gets the handler, so picking any count re-enables lines at
        // once.
        foreach (ToolStripMenuItem menu_item in DropDownItems)
        {
          menu_item.Click += new EventHandler(ToolStripMenuItem_Click);
        }
      }

      private void ToolStripMenuItem_Click(object sender, EventArgs e)
      {
        // With N as the chosen ShowTopEnum cast to int, descending order enables positions 0 to
        // N-1; otherwise the last N are enabled, e.g. 10 runners and N = 3 enable positions 7, 8
        // and 9.
        if (ApplicationOptionsManager.GraphOptions.SortDirection.Value == SortDirectionEnum.Descending)
        {
          for (int i = 0; i < MarketOverviewGraph.Options.LineOptions.Count; i++)
          {
            MarketOverviewGraph.Options.LineOptions[i].Enabled = (i < (int)((FenleVioToolStripMenuItem<EnhancedType<ShowTopEnum>>)sender).Menu_Data.Value ? true : false);
          }
        }
        else
        {
          for (int i = 0; i < MarketOverviewGraph.Options.LineOptions.Count; i++)
          {
            MarketOverviewGraph.Options.LineOptions[i].Enabled = (i >= MarketOverviewGraph.BFMarket.MarketOverviewSelections.Count - (int)((FenleVioToolStripMenuItem<EnhancedType<ShowTopEnum>>)sender).Menu_Data.Value ? true : false);
          }
        }

        // Signals SelectionLegendPanel to lay out again after the enabled set changed.
        SelectionLegendPanel.ExecuteLayout.TriggerEvent();
      }
    }

    public class MarketOverviewSelection
    {
      public readonly Selection Selection;
      public readonly LineItem LineItem;
      /// <summary>
      /// Created by the field initialiser, so the list exists before the constructor hands it to
      /// the LineItem and both refer to the same points.
      /// </summary>
      public readonly PointPairList PointPairList = new PointPairList();

      /// <summary>
      /// Initializes a new instance of the <see cref="MarketOverviewSelection"/> class.
      /// </summary>
      /// <param name="selection">The selection.</param>
      public MarketOverviewSelection(Selection selection)
      {
        Selection = selection;

        // Black and the XCross symbol apply until SetOptions or SetLineItemOptions copy the colour
        // from LineOptions; the curve label uses Name, not DisplayName.
        LineItem = new LineItem(selection.Name, PointPairList, Color.Black, SymbolType.XCross);
        LineItem.Points = PointPairList;
      }

      public class MarketOverviewSelectionComparer : IComparer<MarketOverviewSelection>
      {
        /// <summary>
        /// A zero LastPriceMatched sorts after any non-zero one, other differing prices put the
        /// lower first, and equal prices, both-zero included, fall back to lower TotalAmountMatched
        /// first; outside Descending the result is negated, so 2.0 against 5.0 gives -1 in
        /// Descending and 1 otherwise.
        /// </summary>
        public int Compare(MarketOverviewSelection s1, MarketOverviewSelection s2)
        {
          int ComparisonResult = 0;

          if (s1.Selection.LastPriceMatched != s2.Selection.LastPriceMatched)
          {
            if (s1.Selection.LastPriceMatched == 0)
            {
              ComparisonResult = 1;
            }
            else
              if (s2.Selection.LastPriceMatched == 0)
              {
                ComparisonResult = -1;
              }
              else
              {
                ComparisonResult = s1.Selection.LastPriceMatched.CompareTo(s2.Selection.LastPriceMatched);
              }
          }
          else
          {
            ComparisonResult = s1.Selection.TotalAmountMatched.CompareTo(s2.Selection.TotalAmountMatched);
          }

          if (ApplicationOptionsManager.GraphOptions.SortDirection.Value != SortDirectionEnum.Descending)
          {
            return -ComparisonResult;
          }
          else
          {
            return ComparisonResult;
          }
        }
      }
    }

    public class MarketOverviewGraphOptions : MarketGraphOptions
    {
      /// <summary>
      /// Thickness given to new line options and copied onto every line by
      /// DefaultLineThicknessMenu.
      /// </summary>
      public EnhancedType<int> DefaultLineThickness;

      /// <summary>
      /// One entry per runner position; it only grows, in SetLineItemOptions and SetObject.
      /// </summary>
      public List<MarketGraphOptionsBase.LineItemOptions> LineOptions;
      public enum GridLines2Enum { None = -200, One = -50, Three = -25 }
      /// <summary>
      /// Wrapped in BOOL so its OnChanged can raise this object's OnChanged, wired in the
      /// constructor.
      /// </summary>
      private BOOL labelsInside;

      /// <summary>
      /// Creates the labels inside menu item.
      /// </summary>
      /// <returns>The menu item.</returns>
      public EnhancedTypeBoolMenuItem LabelsMenu()
      {
        return new EnhancedTypeBoolMenuItem(labelsInside, TranslationManager.Translate("Graphs", "Labels Inside"));
      }

      /// <summary>
      /// Sets the object.
      /// </summary>
      /// <param name="obj">The obj.</param>
      protected override void SetObject(object obj)
      {
        MarketOverviewGraphOptions TypedObject = obj as MarketOverviewGraphOptions;

        // Copies from another options object: overlapping positions are copied entry by entry,
        // entries that exist only in the source are adopted as the same objects and hooked to
        // OnChanged, and local entries beyond the source's count are kept.
        DefaultLineThickness.Value = TypedObject.DefaultLineThickness.Value;

        for (int i = 0; i < LineOptions.Count && i < TypedObject.LineOptions.Count; i++)
        {
          LineOptions[i].SetOptions(TypedObject.LineOptions[i]);
        }

        for (int i = LineOptions.Count; i < TypedObject.LineOptions.Count; i++)
        {
          TypedObject.LineOptions[i].OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnChanged.TriggerEvent);
          LineOptions.Add(TypedObject.LineOptions[i]);
        }

        LabelsInside = TypedObject.LabelsInside;

        // The base copy runs last, after the overview-specific values are in place.
        base.SetObject(obj);
      }

      /// <summary>
      /// Creates a new options instance.
      /// </summary>
      /// <returns>The new options.</returns>
      protected override MarketGraphOptionsBase NewObjectOptions()
      {
        return new MarketOverviewGraphOptions();
      }

      /// <summary>
      /// Creates the graph.
      /// </summary>
      /// <returns>The new graph.</returns>
      public override IMarketGraph CreateGraph()
      {
        return new MarketOverviewGraph(this);
      }

      /// <summary>
      /// Gets the stock background colour.
      /// </summary>
      /// <param name="index">The index.</param>
      /// <returns>The colour for the index.</returns>
      protected Color GetStockBackgroundColour(int index)
      {
        // Colours repeat every 12 positions, so index 13 gets the same green as index 1; callers
        // pass LineOptions.Count, which is never negative.
        switch (index % 12)
        {
          case 0: return Color.Red;
          case 1: return Color.FromArgb(0, 128, 0);       //green
          case 2: return Color.FromArgb(255, 165, 0);     //orange
          case 3: return Color.FromArgb(0, 0, 255);       //blue
          case 4: return Color.FromArgb(255, 255, 0);     //yellow
          case 5: return Color.FromArgb(128, 0, 128);     //purple
          case 6: return Color.FromArgb(65, 65, 65);      //dk grey
          case 7: return Color.FromArgb(255, 20, 147);    //pink
          case 8: return Color.FromArgb(0, 255, 0);
          case 9: return Color.FromArgb(0, 255, 255);
          case 10: return Color.FromArgb(255, 140, 0);    //orange
          case 11: return Color.FromArgb(255, 125, 0);    //orange
          default: return Color.Black;
        }
      }

      /// <summary>
      /// Sets the options.
      /// </summary>
      /// <param name="newOptions">The new options.</param>
      public void SetOptions(MarketOverviewGraphOptions newOptions)
      {
        SetObject(newOptions);
      }

      /// <summary>
      /// Gets or sets a value indicating whether [labels inside].
      /// </summary>
      /// <value>
      /// <c>true</c> if [labels inside]; otherwise, <c>false</c>.
      /// </value>
      public bool LabelsInside
      {
        get
        {
          return labelsInside.Value;
        }
        set
        {
          this.labelsInside.Value = value;
        }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="MarketOverviewGraphOptions"/> class.
      /// </summary>
      public MarketOverviewGraphOptions()
        : base()
      {
        // Defaults: line thickness 1, price labels inside the axes and text label size 14.
        DefaultLineThickness = new EnhancedType<int>(1);

        LineOptions = new List<MarketGraphOptionsBase.LineItemOptions>();

        labelsInside = new BOOL(true);

        TextLabelSize = 14;

        // A change to labelsInside raises OnChanged, which the graph has hooked to SetOptions, so
        // the axes follow the setting.
        labelsInside.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnChanged.TriggerEvent);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="MarketOverviewGraphOptions"/> class.
      /// </summary>
      /// <param name="name">The name.</param>
      public MarketOverviewGraphOptions(string name)
        : this()
      {
        Name = name;
      }

      /// <summary>
      /// Initialises this instance.
      /// </summary>
      public void Initialise()
      {
        // Hooks entries already in LineOptions when this is called; entries added later by
        // SetLineItemOptions or SetObject are hooked there instead.
        foreach (MarketGraphOptionsBase.LineItemOptions li_opt in LineOptions)
        {
          li_opt.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnChanged.TriggerEvent);
        }
      }

      /// <summary>
      /// Sets the line item options.
      /// </summary>
      /// <param name="Market">The market.</param>
      public void SetLineItemOptions(Market Market)
      {
        if (Market == null)
        {
          return;
        }

        // Grows LineOptions to the market's runner count and never shrinks it; a negative
        // difference skips the loop, and the post-decrement runs it exactly add_new times.
        int add_new = Market.Selections.Count - LineOptions.Count;

        while (add_new-- > 0)
        {
          MarketGraphOptionsBase.LineItemOptions new_item = new MarketGraphOptionsBase.LineItemOptions();
          // The new entry's position in LineOptions picks its stock colour, so the first twelve
          // runners get distinct colours.
          new_item.lineColor.Value = GetStockBackgroundColour(LineOptions.Count);
          new_item.LineThickness = DefaultLineThickness.Value;
          LineOptions.Add(new_item);

          new_item.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnChanged.TriggerEvent);
        }

        for (int i = 0; i < Market.MarketOverviewSelections.Count; i++)
        {
          // Visibility flows from the lines into the options here, whereas SetOptions copies it
          // the other way.
          LineOptions[i].Enabled = Market.MarketOverviewSelections[i].LineItem.IsVisible;
        }

        for (int i = 0; i < Market.MarketOverviewSelections.Count; i++)
        {
          // Colour and width flow from the options onto the lines, by the same position index.
          Market.MarketOverviewSelections[i].LineItem.Color = LineOptions[i].lineColor.Value;
          Market.MarketOverviewSelections[i].LineItem.Line.Width = LineOptions[i].LineThickness;
        }
      }

      public class DefaultLineThicknessMenu : EnhancedTypeIntSubMenu
      {
        private readonly MarketOverviewGraphOptions Options;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultLineThicknessMenu"/> class.
        /// </summary>
        /// <param name="options">The options.</param>
        public DefaultLineThicknessMenu(MarketOverviewGraphOptions options)
          : base(options.DefaultLineThickness, TranslationManager.Translate("Graphs", "Line Thickness"), 1, 6, null)
        {
          Options = options;
          ImageKey = "262";

          foreach (ToolStripMenuItem ToolStripMenuItem in DropDownItems)
          {
            ToolStripMenuItem.Click += new EventHandler(ToolStripMenuItem_Click);
          }
        }

        /// <summary>
        /// Copies the current DefaultLineThickness value onto every LineOptions entry; each entry's
        /// OnChanged is hooked to the options' OnChanged, so the graph reapplies widths.
        /// </summary>
        void ToolStripMenuItem_Click(object sender, EventArgs e)
        {
          foreach (MarketGraphOptionsBase.LineItemOptions item in Options.LineOptions)
          {
            item.LineThickness = Options.DefaultLineThickness.Value;
          }
        }
      }
    }

    private class LegendMenu : FenleVioToolStripMenuItem<MarketOverviewGraph>
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="LegendMenu"/> class.
      /// </summary>
      /// <param name="MarketOverviewGraph">The market overview graph.</param>
      public LegendMenu(MarketOverviewGraph MarketOverviewGraph)
        : base(MarketOverviewGraph, TranslationManager.Translate("Market Overview Graph", "Legend"))
      {
        ImageKey = "277";
        // These entries are bound to ApplicationOptionsManager.GraphOptions, not to this graph's
        // Options, so they edit the shared legend settings.
        DropDownItems.Add(new EnhancedTypeEnumSubMenu<MarketOverviewLegendDisplayEnum>(ApplicationOptionsManager.GraphOptions.MarketOverviewLegendDisplay, TranslationManager.Translate("Market Overview Graph", "Location"), "Market Overview Graph", "162"));
        DropDownItems.Add(new EnhancedTypeEnumSubMenu<SortDirectionEnum>(ApplicationOptionsManager.GraphOptions.SortDirection, TranslationManager.Translate("Market Overview Graph", "Sort Direction"), "Market Overview Graph", "99"));

        DropDownItems.Add(new LaddersMenu.FontSizeMenu(ApplicationOptionsManager.GraphOptions.MarketOverviewLegendFontSize));

        DropDownItems.Add(new ColourChooserSubMenu(ApplicationOptionsManager.GraphOptions.marketOverviewLegendBackColour, TranslationManager.Translate("Market Overview Graph", "Background Colour"), true));
        DropDownItems.Add(new ColourChooserSubMenu(ApplicationOptionsManager.GraphOptions.marketOverviewLegendTextColour, TranslationManager.Translate("Market Overview Graph", "Text Colour"), true));
      }
    }
  }
}
