using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;
using static FenleVio.Forms.Floating_Controls.FloatingForm;

namespace FenleVio.Controls
{
	/// <summary>
	/// Floating window of tabbed ladders; it stays hidden while it has no ladders.
	/// </summary>
	public class TabbedLadderForm : FloatingForm
	{
		/// <summary>
		/// True until the first ladder has been added, so the first market sets the ladder mode.
		/// </summary>
		public bool FirstMarket = true;

		public LadderTabs MyControl
		{
			get { return bm as LadderTabs; }
		}

		public BOOL HideMe
		{
			get { return DisplayOptions.HideMe; }
		}

		protected override bool CanClose
		{
			get { return MyControl.CanClose; }
		}

		public class TabbedLadderFormOptions : FloatingForm.FloatingControlOptions
		{
			protected override FloatingForm.FloatingControlOptions NewObjectOptions()
			{
				return new TabbedLadderForm.TabbedLadderFormOptions();
			}
		}

		public TabbedLadderForm(TabbedLadderFormOptions options) : base(options, new LadderTabs(options), false)
		{
			DoubleBuffered = true;
			Header.Refresh();
			Text = TranslationManager.Translate("Main Info Bar Menu", "Ladders");

			// Closing only hides the window, and it starts hidden until ladders are added.
			JustHideOnClose = true;
			HideMe.Value = true;

			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
			LadderTabs.PrimaryMarketSet.EventHandlers += OnPrimaryMarketSet;
			HideMe.OnChanged.EventHandlers += OnHideMeChanged;
			ProfileSchemeManager.SchemeLoaded1.EventHandlers += OnSchemeLoaded;

			CreateHandle();
		}

		public void OnHideMeChanged()
		{
			Visible = !HideMe.Value;
		}

		/// <summary>
		/// Hidden while the ladders rebuild, then shown again only if any ladders remain. A
		/// suppressed change leaves the window hidden.
		/// </summary>
		public void OnLadderOperationModeChanged(bool suppress)
		{
			HideMe.Value = true;
			MyControl.OnLadderOperationModeChanged();
			if (!suppress) HideMe.Value = !MyControl.HasLadders;
		}

		private void OnPrimaryMarketSet(Market Market)
		{
			Text = Market.DisplayMarketName;
			Header.Refresh();
			FloatingFormRaceTimer.Market = Market;
		}

		public void OnSchemeLoaded()
		{
			Location = DisplayOptions.FloatingLocation;
		}
	}

	/// <summary>
	/// A floating window that hides instead of closing; its visibility follows HideMe.
	/// </summary>
	public abstract class HidingFloatingForm : FloatingForm
	{
		protected HidingFloatingForm(FloatingControlOptions options, Control control, string text) : base(options, control, false)
		{
			CreateHandle();
			Header.Refresh();
			DoubleBuffered = true;
			JustHideOnClose = true;
			Text = TranslationManager.Translate("Main Info Bar Menu", text);
			DisplayOptions.HideMe.OnChanged.EventHandlers += OnHideMeChanged;
			ProfileSchemeManager.SchemeLoaded1.EventHandlers += OnSchemeLoaded;
			OnHideMeChanged();
		}

		public void OnHideMeChanged()
		{
			Visible = !DisplayOptions.HideMe.Value;
		}

		public void OnSchemeLoaded()
		{
			Location = DisplayOptions.FloatingLocation;
			OnHideMeChanged();
		}
	}
}

namespace FenleVio.Controls.Video
{
	/// <summary>
	/// The race video window. Its page needs the browser runtime, so it shows the main market's
	/// event and the chosen size only.
	/// </summary>
	public class FloatingVideoForm : HidingFloatingForm
	{
		public new FloatingVideoOptions DisplayOptions { get { return base.DisplayOptions as FloatingVideoOptions; } }

		public FloatingVideoForm(FloatingVideoOptions options) : base(options, new Label { Size = new Size(320, 240), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.Black, ForeColor = Color.White }, "Video")
		{
			options.VideoSize.OnChanged.EventHandlers += SetSize;
			MainInfoPanel.MarketChanged.EventHandlers += SetMarket;
			SetSize();
		}

		private void SetSize()
		{
			bm.Size = DisplayOptions.VideoSize.Value == VideoSizeEnum.LARGE ? new Size(480, 360) : new Size(320, 240);
			DoLayout();
		}

		private void SetMarket()
		{
			Market market = MainInfoPanel.Instance == null ? null : MainInfoPanel.Instance.Market;
			bm.Text = market == null ? "" : market.DisplayEventName;
		}

		public class FloatingVideoOptions : FloatingControlOptions
		{
			public EnhancedType<VideoSizeEnum> VideoSize = new EnhancedType<VideoSizeEnum>(VideoSizeEnum.SMALL);

			protected override FloatingControlOptions NewObjectOptions()
			{
				return new FloatingVideoOptions();
			}

			protected override void SetObject(object obj)
			{
				base.SetObject(obj);
				VideoSize.Value = (obj as FloatingVideoOptions).VideoSize.Value;
			}
		}
	}
}

namespace FenleVio.Controls.HeadToHead
{
	/// <summary>
	/// The tennis head-to-head window.
	/// </summary>
	public class FloatingHeadToHead : HidingFloatingForm
	{
		public FloatingHeadToHead(FloatingHeadToHeadOptions options) : base(options, new TennisHeadToHeadControl(), "Head To Head")
		{
			// No head-to-head data is fetched anywhere, so the control's sample texts give way to its no-data layout.
			((TennisHeadToHeadControl)bm).doLayout();
		}

		public class FloatingHeadToHeadOptions : FloatingControlOptions
		{
			public FloatingHeadToHeadOptions()
			{
				HideMe.Value = true;
			}

			protected override FloatingControlOptions NewObjectOptions()
			{
				return new FloatingHeadToHeadOptions();
			}
		}
	}
}

namespace FenleVio.Controls.OCO
{
	/// <summary>
	/// The OCO (one-cancels-other) panel lists the selected runner's unmatched bets, one line each
	/// with its side and price; it cancels none of them itself.
	/// </summary>
	public class OcoInfoControl : TextLinesInfoControl
	{
		public OcoInfoControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel) { }

		public class OcoDisplayOptions : TextLinesDisplayOptions { protected override FloatingControlOptions NewObjectOptions() { return new OcoDisplayOptions(); } }
		protected override InfoControlDisplayOptions NewOptions { get { return new OcoDisplayOptions(); } }

		public override string HeaderMainText { get { return "OCO"; } }
		public override string HelpFile { get { return "OCO"; } }

		protected override void GetLines()
		{
			Selection selection = LayoutManager.Selection;
			if (selection == null) return;
			foreach (Bet bet in selection.BetManager.UnmatchedBets)
				Add(bet.BetType.ToString(), bet.Price.ToString());
		}
	}
}

namespace FenleVio.Controls.psycho
{
	/// <summary>
	/// The psycho tools panel: only in the mode the login grants (frmLogin.CrazyPsychoMode). It
	/// shows the selected runner's net stake and hedge.
	/// </summary>
	public class PsychoInfoControl : TextLinesInfoControl
	{
		public PsychoInfoControl(LayoutManager layout_manager, MainInfoPanel mainPanel) : base(layout_manager, mainPanel) { }

		public class PsychoDisplayOptions : TextLinesDisplayOptions { protected override FloatingControlOptions NewObjectOptions() { return new PsychoDisplayOptions(); } }
		protected override InfoControlDisplayOptions NewOptions { get { return new PsychoDisplayOptions(); } }

		public override string HeaderMainText { get { return "Psycho Tools"; } }
		public override string HelpFile { get { return "Psycho Tools"; } }
		public override bool ShowMe { get { return frmLogin.CrazyPsychoMode && base.ShowMe; } }

		protected override void GetLines()
		{
			Selection selection = LayoutManager.Selection;
			if (selection == null) return;
			Add("Net Stake", TranslationManager.DecimalDisplay(selection.BetManager.NetStake, true));
			Add("Hedge Stake", selection.DisplayHedgeStake);
			Add("Book Profit / Loss", selection.DisplayBookProfitLoss);
		}
	}
}
