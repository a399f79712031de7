/*
 * Shows a coupon control in a floating window titled with the given name, or with the coupon's own
 * name when an empty string is passed. The header's refresh link reloads the control's data. Each
 * time a profile scheme loads, the window moves to its stored location and, if visible, lays the
 * control out again.
 */
using System;

using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Graphs;


namespace FenleVio.Forms.Floating_Controls
{
  public class FloatingCouponForm:FloatingForm
  { 
    public FloatingCouponForm(string CouponName, FloatingCouponControlOptions options, CouponControl ctrl)
      : base(options, ctrl,false)
    { this.Text = CouponName  != ""?CouponName:ctrl.Coupon.Name; 
      this.Icon = IconManager.GetIcon(127);
      this.BackColor = System.Drawing.Color.White;
      JustHideOnClose = false;
      Header.ShowRefreshLabel = true;
      CreateHandle();
      Header.RefreshClick.EventHandlers += new VoidEvent.VoidDelegate(ctrl.RefreshData);
      ProfileSchemeManager.SchemeLoaded1.EventHandlers += new VoidEvent.VoidDelegate(OnSchemeLoaded);
    }

    protected override void Dispose(bool disposing)
    { if (disposing)
      { ProfileSchemeManager.SchemeLoaded1.EventHandlers -= new VoidEvent.VoidDelegate(OnSchemeLoaded);
      }
      System.GC.Collect();
      base.Dispose(disposing);
    }

    public void OnSchemeLoaded()
    { Location = DisplayOptions.FloatingLocation;
      if (Visible)
      { ((CouponControl)bm).DoLayout();
      }
    }

  }
}
