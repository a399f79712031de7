/*
 * Shows an overview of the layout manager's current market in a floating window whose size and
 * location are kept in its own options. The stored Height and Width are applied on showing, on
 * option changes and on SchemeLoaded1, and written back when a resize ends. UpdateMarket runs on
 * market changes and hide-flag changes; it binds the control to the current market and decides
 * visibility. The graph refresh timer keeps the title current.
 */
using System;

using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Graphs;

namespace FenleVio.Forms.Floating_Controls
{
  public class FloatingMarketOverviewForm:FloatingForm
  {
    /// <summary>
    /// Control size after the last resize end, so the control is laid out again only when its size
    /// really changed.
    /// </summary>
    System.Drawing.Size ControlSize;
    public class FloatingMarketOverviewOptions : FloatingControlOptions
    {
      /// <summary>
      /// Stored window size in pixels, 300 by 300 by default; SetObject copies both before the base
      /// fields.
      /// </summary>
      public EnhancedType<int> Height = new EnhancedType<int>(300);
      public EnhancedType<int> Width = new EnhancedType<int>(300);
      public FloatingMarketOverviewOptions()
      { HideMe.Value = true;
      }
      protected override FloatingControlOptions NewObjectOptions()
      { return new FloatingMarketOverviewForm.FloatingMarketOverviewOptions(); }
      protected override void SetObject(object obj)
      { FloatingMarketOverviewOptions temp = (FloatingMarketOverviewOptions)obj;
        Height.Value = temp.Height.Value;
        Width.Value = temp.Width.Value;
        base.SetObject(obj);
      }
      public void SetOptions(FloatingMarketOverviewOptions newOptions)
      { SetObject(newOptions);
      }
    }
    
    /// <summary>
    /// Base options cast to this form's type, or null if they are another options type.
    /// </summary>
    public FloatingMarketOverviewOptions DisplayOptions
    { get { return base.DisplayOptions as FloatingMarketOverviewOptions; }
    }

    public FloatingMarketOverviewForm(FloatingMarketOverviewOptions options, MarketOverviewControl ctrl)
      : base(options, ctrl, true)
    {
      this.Icon = IconManager.GetIcon(13);
      this.BackColor = System.Drawing.Color.White;
      JustHideOnClose = true;
      Header.ShowRefreshLabel = false;
      DisplayOptions.FloatingMaxHeight = 5000;
      // Saved with a layout and loaded back before SchemeLoaded1 lays the form out from them.
      ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
      ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
      ProfileSchemeManager.SchemeLoaded1.EventHandlers += new VoidEvent.VoidDelegate(OnSchemeLoaded);
      MainInfoPanel.MarketChanged.EventHandlers += new VoidEvent.VoidDelegate(this.UpdateMarket);
      MarketGraph.GraphRefresher.Tick += new EventHandler(GraphRefresher_Tick);

      DisplayOptions.HideMe.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(UpdateMarket);
      Market.AfterPricesRetrieved.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnFristPricesRetrieved);
      UpdateMarket();
      DoLayout();
      // Recorded after the first layout as the baseline for OnResizeEnd.
      ControlSize = bm.Size;
      CreateHandle();
    }

    public void SetSize()
    { StartUpComplete = true;
      // MaximumSize is raised first because WinForms clamps Height and Width to it.
      this.MaximumSize = new System.Drawing.Size(5000, 5000);
      this.Height = DisplayOptions.Height.Value;
      this.Width = DisplayOptions.Width.Value;
    }

    public void UpdateMarket()
    {
      ((MarketOverviewControl)bm).Market = MainInfoPanel.Instance.LayoutManager.Market;
      GraphRefresher_Tick(null, null);
      // The window is visible only when it is not set to hide, a market is bound and that market
      // allows graphs.
      Visible = DisplayOptions.HideMe==false && ((MarketOverviewControl)bm).Market != null && ((MarketOverviewControl)bm).Market.ShowGraphs;
    }


    /// <summary>
    /// The title is the translated "Market Overview" label, the market name and the control's total
    /// matched, or empty when there is no current market.
    /// </summary>
    void GraphRefresher_Tick(object sender, EventArgs e)
    { if (MainInfoPanel.Instance.LayoutManager.Market != null)
   	    Text = TranslationManager.Translate("Main Info Bar Menu", "Market Overview")  + " - " + MainInfoPanel.Instance.LayoutManager.Market.DisplayMarketName +"   " + ((MarketOverviewControl)bm).Market.DisplayTotalMatched;  
      else
        Text = "";
     
    }

    protected override void OnShown(EventArgs e)
    { SetSize();
      base.OnShown(e);
    }

    protected override void OnDisplayOptionsChange()
    {
      SetSize();
      base.OnDisplayOptionsChange();
    }

    protected override void OnResizeEnd(EventArgs e)
    {
      base.OnResizeEnd(e);
      DisplayOptions.FloatingMaxHeight = 5000;
      // Stores the new size so that SetSize and scheme loads restore it.
      DisplayOptions.Width.Value = this.Width;
      DisplayOptions.Height.Value = this.Height;
      // The control is laid out again only when its size changed since the last resize end; its
      // Top is then pinned to 0.
      if(bm.Size!=this.ControlSize)
      { ((MarketOverviewControl)bm).DoLayout(); 
      }
      this.ControlSize = bm.Size;
      Header.Refresh();
      bm.Top = 0;
    }
    
    protected override void  OnResize(EventArgs e)
    {
      Header.Refresh();
    }

    
    protected override void Dispose(bool disposing)
    { System.GC.Collect();
      base.Dispose(disposing);
    }

    public void OnSchemeLoaded()
    {
      Location = DisplayOptions.FloatingLocation;
      this.Height = DisplayOptions.Height.Value;
      this.Width = DisplayOptions.Width.Value;
      UpdateMarket();
     }

    /// <summary>
    /// Only ever shows the window and lays the control out again; it never hides the window, and
    /// the market argument is unused.
    /// </summary>
    public void OnFristPricesRetrieved(Market Market)
    
    { if (DisplayOptions.HideMe==false && ((MarketOverviewControl)bm).Market != null && ((MarketOverviewControl)bm).Market.ShowGraphs){
      Visible = true;
        ((MarketOverviewControl)bm).DoLayout();
      }
    }

  }
}
