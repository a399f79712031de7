/*
 * Manages floating chart windows, one per index within each of two chart types, each charting one
 * market selection. Static sorted lists hold the open windows by index. OpenFloatingGraphForm
 * reuses or creates a window, sizes it and picks its selection, and Initialise, run on every
 * scheme load, reopens each active index. Each window listens to application events: size options
 * resize it, and market, selection, ordering and chart-type changes re-run UpdateSelection. The
 * graph refresh timer rewrites the title, and all windows of a chart type share one stored
 * Height/Width pair, written back by OnResizeEnd.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Graphs;

namespace FenleVio.Forms.Floating_Controls
{
  public class FloatingGraphForm:FloatingForm
  {
    /// <summary>
    /// New options start hidden with a 5000 height cap; the copy constructor applies those defaults
    /// and then copies the source.
    /// </summary>
    public class FloatingGraphFormOptions : FloatingControlOptions
    { public FloatingGraphFormOptions()
      { 
        FloatingMaxHeight = 5000;
        HideMe.Value=true;
      }
      public FloatingGraphFormOptions(FloatingGraphFormOptions options) : this() 
      { SetObject(options); }
      protected override FloatingControlOptions NewObjectOptions()
      { return new FloatingGraphForm.FloatingGraphFormOptions(); }
      protected override void SetObject(object obj)
      { base.SetObject(obj);
      }
    
      public void SetItem(FloatingGraphFormOptions newItem)
      { SetObject(newItem);
      }
    
    }
    private MultiGraphSplitContainer.ChartTypeEnum ChartType;
    /// <summary>
    /// Hooks scheme loading once for the whole class, so each later scheme load re-runs Initialise.
    /// </summary>
    static FloatingGraphForm()
    { ProfileSchemeManager.SchemeLoaded1.EventHandlers += new VoidEvent.VoidDelegate(OnSchemeLoaded);
    }

    public FloatingGraphForm(FloatingGraphFormOptions options,MultiGraphSplitContainer  ctrl, MultiGraphSplitContainer.ChartTypeEnum chartType)
      : base(options, ctrl, true)
    {
      ToolbarHolder.Options.SuppressToolBar = true;
      ToolbarHolder.Options.ToolbarSettings.Value=FenleVio.Controls.ToolbarHolder.ToolbarSettingsEnum.Off;
      ChartType = chartType;
      this.Icon = IconManager.GetIcon(13);
      this.BackColor = System.Drawing.Color.White;
      JustHideOnClose = true;
      Header.ShowRefreshLabel=false;
      DisplayOptions.FloatingMaxHeight = 5000;

      ProfileSchemeManager.SchemeLoaded2.EventHandlers += new VoidEvent.VoidDelegate(OnAfterSchemeLoaded);

      // Both size pairs feed the same handlers, and each handler compares only against the pair
      // for this window's chart type.
      ApplicationOptionsManager.FloatingChartFormOptions.Height.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.ChangeHeight);
      ApplicationOptionsManager.FloatingChartFormOptions.Width.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.ChangeWidth);

      ApplicationOptionsManager.FloatingChartFormOptions.Height2.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.ChangeHeight);
      ApplicationOptionsManager.FloatingChartFormOptions.Width2.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.ChangeWidth);

      ApplicationOptionsManager.FloatingChartFormOptions.FloatingChartType.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.UpdateSelection);
      ApplicationOptionsManager.LadderOptions.GlobalOrdering.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.UpdateSelection);

      // Any market, selection or selection-display change re-runs UpdateSelection.
      MainInfoPanel.MarketChanged.EventHandlers += new VoidEvent.VoidDelegate(this.UpdateSelection);
      MainInfoPanel.SelectionChanged.EventHandlers += new VoidEvent.VoidDelegate(this.UpdateSelection);
      SelectionDisplayManager.DisplayChanged.EventHandlers += new VoidEventWithParam<SelectionDisplayManager>.DataChangedDelegate<SelectionDisplayManager>(this.UpdateSelection);
      
      MarketGraph.GraphRefresher.Tick += new EventHandler(GraphRefresher_Tick);
      Market.AfterPricesRetrieved.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnFristPricesRetrieved);
      CreateHandle();
      DoLayout();
    }

    /// <summary>
    /// Applies the stored height for this chart type only when it differs from the current height.
    /// OnResizeEnd writes the form's own size into these options, which raises this handler again;
    /// for the resized form the check makes that a no-op, while other windows of the same type
    /// follow it. For example, dragging one Floating1 window to 400 sets Height to 400, and another
    /// Floating1 window at 300 becomes 400 high.
    /// </summary>
    protected void ChangeHeight()
    { if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating1 && Height != ApplicationOptionsManager.FloatingChartFormOptions.Height.Value)
      { DisplayOptions.FloatingMaxHeight = 5000;
        Height = ApplicationOptionsManager.FloatingChartFormOptions.Height.Value;
        DoLayout(); 
      }
      if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating2 && Height != ApplicationOptionsManager.FloatingChartFormOptions.Height2.Value)
      { DisplayOptions.FloatingMaxHeight = 5000;
        Height = ApplicationOptionsManager.FloatingChartFormOptions.Height2.Value;
        DoLayout(); 
      }

    }

    /// <summary>
    /// Width counterpart of ChangeHeight, repainting the header after the relayout.
    /// </summary>
    protected void ChangeWidth() 
    {
      if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating1 && Width != ApplicationOptionsManager.FloatingChartFormOptions.Width.Value)
      {
        Width = ApplicationOptionsManager.FloatingChartFormOptions.Width.Value;
        DoLayout();
        header.Refresh();
      }
      if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating2 && Width != ApplicationOptionsManager.FloatingChartFormOptions.Width2.Value)
      {
        Width = ApplicationOptionsManager.FloatingChartFormOptions.Width2.Value;
        DoLayout();
        header.Refresh();
      }
    
    }

    /// <summary>
    /// MaximumSize is raised to 5000 by 5000 first because WinForms clamps Height and Width to it,
    /// which would cut a larger stored size.
    /// </summary>
    public void SetSize()
    { StartUpComplete = true;
      this.MaximumSize = new System.Drawing.Size(5000, 5000);
      ChangeHeight();
      this.MaximumSize = new System.Drawing.Size(5000, 5000);
      ChangeWidth();
    }

    public void UpdateSelection(SelectionDisplayManager mgr)
    { this.UpdateSelection(); }

    /// <summary>
    /// Chooses the selection from this window's index and the FloatingChartType option. In
    /// Current_Selection mode only window 0 is used: other windows are hidden and the method stops,
    /// and window 0 takes the layout manager's selection. Multi_Selection takes GetSelection(index)
    /// and any other mode takes GetLadderSelection(index), so window 2 in Multi_Selection charts
    /// GetSelection(2). With no market the selection is cleared.
    /// </summary>
    public void UpdateSelection()
    { int index = GetIndex(this, ChartType);
      if (ApplicationOptionsManager.FloatingChartFormOptions.FloatingChartType.Value == FenleVio.Options.FloatingChartFormOptions.FloatingChartTypeEnum.Current_Selection && index > 0)
      { this.Visible = false; 
        return;
      }

      if (MainInfoPanel.Instance.Market == null)
        ((MultiGraphSplitContainer)bm).Selection = null;
      else if (ApplicationOptionsManager.FloatingChartFormOptions.FloatingChartType.Value == FenleVio.Options.FloatingChartFormOptions.FloatingChartTypeEnum.Current_Selection)
          ((MultiGraphSplitContainer)bm).Selection = MainInfoPanel.Instance.LayoutManager.Selection;
      else if (ApplicationOptionsManager.FloatingChartFormOptions.FloatingChartType.Value == FenleVio.Options.FloatingChartFormOptions.FloatingChartTypeEnum.Multi_Selection)
      { ((MultiGraphSplitContainer)bm).Selection = MainInfoPanel.Instance.Market.selectionDisplayManager.GetSelection(index);
      }
      else
      { ((MultiGraphSplitContainer)bm).Selection = MainInfoPanel.Instance.Market.selectionDisplayManager.GetLadderSelection(index);
      }

      GraphRefresher_Tick(null, null);
      // The window is shown only when it is not set to hide, a selection exists and that
      // selection's market allows graphs.
      Visible = DisplayOptions.HideMe==false && ((MultiGraphSplitContainer)bm).Selection != null && ((MultiGraphSplitContainer)bm).Selection.Market.ShowGraphs;
      if (Visible)
      { SetSize();
      }

    }

    /// <summary>
    /// The title is the selection's full name, two spaces and its total traded, or empty without a
    /// selection; this handler is also called directly with null arguments.
    /// </summary>
    void GraphRefresher_Tick(object sender, EventArgs e)
    {
      if (((MultiGraphSplitContainer)bm).Selection!=null)  
        Text = ((MultiGraphSplitContainer)bm).Selection.DisplayNameFull + "  " + ((MultiGraphSplitContainer)bm).Selection.DisplayTotalTraded;
      else
        Text = "";
      
    }

    protected override void OnShown(EventArgs e)
    { SetSize();
      base.OnShown(e);
    }

    protected override void OnDisplayOptionsChange()
    { SetSize();
      base.OnDisplayOptionsChange();
    }

    protected override void OnResizeEnd(EventArgs e)
    {
      base.OnResizeEnd(e);
      DisplayOptions.FloatingMaxHeight = 5000;
      if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating1)
      { ApplicationOptionsManager.FloatingChartFormOptions.Height.Value = Height; 
        ApplicationOptionsManager.FloatingChartFormOptions.Width.Value = Width;
      }
      if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating2)
      { ApplicationOptionsManager.FloatingChartFormOptions.Height2.Value = Height;
        ApplicationOptionsManager.FloatingChartFormOptions.Width2.Value = Width;   
        
      }
      Header.Refresh();
    }
    
    
    protected override void Dispose(bool disposing)
    { System.GC.Collect();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Moves the window to its stored location and sets a first visibility, then UpdateSelection
    /// picks the selection again and settles visibility.
    /// </summary>
    public void OnAfterSchemeLoaded()
    { Location = DisplayOptions.FloatingLocation;
      Visible = DisplayOptions.HideMe == false && ((MultiGraphSplitContainer)bm).Selection != null && ((MultiGraphSplitContainer)bm).Selection.Market.ShowGraphs;
      UpdateSelection();
    }


    /// <summary>
    /// Only repaints the header during a resize; the size is stored when the resize ends.
    /// </summary>
    protected override void  OnResize(EventArgs e)
    {
      Header.Refresh();
    }

    /// <summary>
    /// Rechecks visibility when any market's prices arrive; the market argument is unused.
    /// </summary>
    public void OnFristPricesRetrieved(Market Market)
    { Visible = DisplayOptions.HideMe == false && ((MultiGraphSplitContainer)bm).Selection != null && ((MultiGraphSplitContainer)bm).Selection.Market.ShowGraphs;
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
    }

    // @@@@@@@@@@@@@@@@@@@@@@@@@ Static functions

    static SortedList<int, FloatingGraphForm> OpenedForms1 = new SortedList<int, FloatingGraphForm>();
    /// <summary>
    /// Together with OpenedForms1 above, holds the windows of each chart type by index. Entries are
    /// never removed here, so reopening an index reuses its form.
    /// </summary>
    static SortedList<int, FloatingGraphForm> OpenedForms2 = new SortedList<int, FloatingGraphForm>();

    /// <summary>
    /// When showing in Current_Selection mode the index is forced to 0, so such requests share one
    /// window; Initialise passes show as false and keeps its indices. ChartType must be Floating1
    /// or Floating2, or frm stays null.
    /// </summary>
    public static void OpenFloatingGraphForm(int Index, bool show, MultiGraphSplitContainer.ChartTypeEnum ChartType)
    {
      if (ApplicationOptionsManager.FloatingChartFormOptions.FloatingChartType.Value == FenleVio.Options.FloatingChartFormOptions.FloatingChartTypeEnum.Current_Selection & show==true)
        Index = 0;
      
      FloatingGraphForm frm = null;
      if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating1)
      { if (OpenedForms1.ContainsKey(Index))
          frm = OpenedForms1[Index];
        if (frm == null)
        { FloatingGraphFormOptions options = ApplicationOptionsManager.FloatingChartFormOptions.FormOptions(Index, ChartType);
          frm = new FloatingGraphForm(options, new RootMultiGraphSplitContainer(ApplicationOptionsManager.GraphOptions.FloatingGraphs1, MultiGraphSplitContainer.ChartTypeEnum.Floating1),ChartType);
          // The form is registered before UpdateSelection below, which looks up this form's index
          // in the list.
          OpenedForms1.Add(Index, frm);
        }
      }

      if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating2)
      { if (OpenedForms2.ContainsKey(Index))
          frm = OpenedForms2[Index];
        if (frm == null)
        { FloatingGraphFormOptions options = ApplicationOptionsManager.FloatingChartFormOptions.FormOptions(Index, ChartType);
          frm = new FloatingGraphForm(options, new RootMultiGraphSplitContainer(ApplicationOptionsManager.GraphOptions.FloatingGraphs2, MultiGraphSplitContainer.ChartTypeEnum.Floating2),ChartType);
          OpenedForms2.Add(Index, frm);

        }

      }
      frm.SetSize();
      frm.UpdateSelection();

      // The hide flag is cleared after UpdateSelection, so the visibility computed there used the
      // previous flag.
      frm.DisplayOptions.HideMe.Value = false;
      if (show)
        frm.Show();

    }



    /// <summary>
    /// Opens, without showing, each index the options list as active for either chart type. Indices
    /// already open reuse their form, so repeated scheme loads add no duplicates.
    /// </summary>
    public static void Initialise()
    { 
      foreach (int Index in ApplicationOptionsManager.FloatingChartFormOptions.GetActiveForms(MultiGraphSplitContainer.ChartTypeEnum.Floating1))
      { OpenFloatingGraphForm(Index, false, MultiGraphSplitContainer.ChartTypeEnum.Floating1);
      }
      
      foreach (int Index in ApplicationOptionsManager.FloatingChartFormOptions.GetActiveForms(MultiGraphSplitContainer.ChartTypeEnum.Floating2))
      { OpenFloatingGraphForm(Index, false,  MultiGraphSplitContainer.ChartTypeEnum.Floating2);
      }

    }


    /// <summary>
    /// Looks the form up by reference; a form missing from the list for that chart type throws a
    /// plain Exception.
    /// </summary>
    public static int GetIndex(FloatingGraphForm frm, MultiGraphSplitContainer.ChartTypeEnum ChartType)
    { if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating1)
      { foreach (KeyValuePair<int, FloatingGraphForm> pair in OpenedForms1)
        { if (pair.Value == frm) return pair.Key;
        }
      }
      if (ChartType == MultiGraphSplitContainer.ChartTypeEnum.Floating2)
      { foreach (KeyValuePair<int, FloatingGraphForm> pair in OpenedForms2)
        { if (pair.Value == frm) return pair.Key;
        }
      }
      throw new Exception();
    }

    public static void OnSchemeLoaded()
    { Initialise();
    }
    
  }
}
