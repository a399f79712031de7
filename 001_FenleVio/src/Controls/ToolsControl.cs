/*
 * An info-panel control that hosts a ToolsPanel, sizes itself to it, and offers a context menu of
 * staking and tool option toggles. The constructor adds the panel, runs SetData (empty here) and a
 * first DoLayout, then subscribes. Layout reruns when the panel resizes or tool options raise
 * RefreshUI, and Refresh runs when the separate lay staking option changes. DoLayout lays out the
 * panel first, then copies its height and sets the background from the palette.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using FenleVio.Forms.Floating_Controls;

namespace FenleVio.Controls
{
	public class ToolsControl : MainInfoPanel.InfoControl
	{
		public ToolsControlDisplayOptions DisplayOptions
		{
			get { return base.DisplayOptions as ToolsControlDisplayOptions; }
		}

		protected override InfoControlDisplayOptions NewOptions
		{
			get { return new ToolsControlDisplayOptions(); }
		}

        protected override InfoControlMenu NewContextMenuStrip
        {
            get { return new ToolsControlMenu(this); }
        }

        private class ToolsControlMenu : InfoControlMenu
        {
            public ToolsControlMenu(ToolsControl ctrl)
                : base(ctrl)
            {
                #region Separate_Lay_Staking
                // Each toggle is bound to a shared option object from ApplicationOptionsManager,
                // so ticking it changes an application-wide setting rather than one for this
                // control. The two strings are image keys, passed in the same order as
                // GlobalToolsMenu's imageKeyChecked and imageKeyUnChecked.
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl, TranslationManager.Translate("Staking and Tools", "Separate Grid Lay Staking"), ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking, "187", "213"));
                #endregion

                #region Show_Inactive_Totals
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl, TranslationManager.Translate("Staking and Tools", "Show Inactive Tools"), ApplicationOptionsManager.BetToolsOptions.ShowInactiveTools, "161", "214"));
                #endregion

                #region Global Tools
                Items.Add(new GlobalToolsMenu(ctrl, TranslationManager.Translate("Staking and Tools", "Use Global Tools"), ApplicationOptionsManager.BetToolsOptions.UseGlobalTools, "16", "182"));
                #endregion

                #region Hedge_Cancel_Tools
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl, TranslationManager.Translate("Staking and Tools", "Cancel Tools on Market Hedge"), ApplicationOptionsManager.BetToolsOptions.CancelOnMarketHedge, "327", "326"));
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl, TranslationManager.Translate("Staking and Tools", "Cancel Tools on Selection Hedge"), ApplicationOptionsManager.BetToolsOptions.CancelOnSelectionHedge, "329", "328"));
                #endregion

                #region Use Default Bet Persistence
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl, TranslationManager.Translate("Staking and Tools", "Use Default Bet Persistence"), ApplicationOptionsManager.BetToolsOptions.UseDefaultBetPersistence, "331", "330"));
                #endregion

                #region Show Tick Offset as Pending
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl, TranslationManager.Translate("Staking and Tools", "Show Tick Offset as Pending"), ApplicationOptionsManager.BetToolsOptions.ShowTickOffsetAsPending, "333", "332"));
                #endregion

                #region Activate Tools
                // The activation submenu takes the whole BetToolsOptions object, so it can build
                // one entry per tool.
                Items.Add(new ActivateToolsSubMenu(ctrl, ApplicationOptionsManager.BetToolsOptions));
                #endregion
            }

            private class GlobalToolsMenu : EnhancedTypeBoolMenuItem
            {
                public GlobalToolsMenu(Control ctrl, string text, BOOL value, string imageKeyChecked, string imageKeyUnChecked)
                    : base(ctrl, text, value, imageKeyChecked, imageKeyUnChecked)
                {
                }


                /// <summary>
                /// The base state is computed first, then visibility is overridden so the item
                /// shows only while AllOpenMarkets returns an empty collection. With one or more
                /// markets open, global tools can't be toggled from this menu.
                /// </summary>
                public override void SetMenu()
                {
                    base.SetMenu();

                    Visible = MarketManager.AllOpenMarkets().Count == 0;
                }
            }

            public class ActivateToolsSubMenu : FenleVioToolStripMenuItem<BetToolsOptions>
            {
                public ActivateToolsSubMenu(Control ctrl, BetToolsOptions options)
                    : base(options, TranslationManager.Translate("Staking and Tools", "Activate"), ctrl)
                {
                    this.ImageKey = "201";



                    // Each entry binds to the Active flag of one tool's options.
                    DropDownItems.Add(new ActivateToolsMenuItem(ctrl, options.FillOrKillOptions.Active, TranslationManager.Translate("Staking and Tools", "Fill or Kill")));
                    DropDownItems.Add(new ActivateToolsMenuItem(ctrl, options.TickOffsetOptions.Active, TranslationManager.Translate("Staking and Tools", "Tick Offset")));
                    DropDownItems.Add(new ActivateToolsMenuItem(ctrl, options.StopLossOptions.Active, "Stop Loss"));
                }

                public override void SetMenu()
                {
                    base.SetMenu();

                    Visible = true;

                    bool vis = false;

                    // The cast in this loop assumes every drop-down entry is an
                    // ActivateToolsMenuItem, which holds for the three added in the constructor.
                    // Adding any other item type would throw InvalidCastException here. Enabled is
                    // whatever each child's last SetMenu left.
                    foreach (ActivateToolsMenuItem item in DropDownItems)
                        if(item.Enabled)
                            vis = true;

                    // Example: with ShowInactiveTools true the submenu is hidden regardless. With
                    // it false, the submenu shows if at least one of the three tools is inactive.
                    Visible = vis && ApplicationOptionsManager.BetToolsOptions.ShowInactiveTools.Value == false;

                }

                #region Class -> ActivateToolsMenuItem
                public class ActivateToolsMenuItem : EnhancedTypeBoolMenuItem
                {
                    public ActivateToolsMenuItem(Control ctrl, BOOL item, string text)
                        : base(ctrl, text, item)
                    {
                    }

                    /// <summary>
                    /// An entry is enabled and visible only while its tool's Active flag is false.
                    /// This way it offers activation only, and it disappears once the tool is
                    /// active.
                    /// </summary>
                    public override void SetMenu()
                    {
                        base.SetMenu();
                        Enabled = MenuObject.Value == false;
                        Visible = Enabled;
                    }
                }
                #endregion
            }
        }

        public class ToolsControlDisplayOptions : MainInfoPanel.InfoControl.InfoControlDisplayOptions
        {
            public BOOL ShowBook = new BOOL(true);

            /// <summary>
            /// obj must be a ToolsControlDisplayOptions. Otherwise options is null and reading
            /// ShowBook throws NullReferenceException. ShowBook's value is copied into this
            /// instance's existing BOOL rather than sharing the other's object.
            /// </summary>
            protected override void SetObject(object obj)
            {
                ToolsControlDisplayOptions options = obj as ToolsControlDisplayOptions;

                base.SetObject(obj);

                ShowBook.Value = options.ShowBook.Value;
            }

            /// <summary>
            /// Returns this derived type so that copies made through the base keep ShowBook.
            /// </summary>
            protected override FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new ToolsControlDisplayOptions();
            }
        }

        private readonly ToolsPanel ToolsPanel;

		public ToolsControl(LayoutManager layout_manager, FenleVio.Controls.MainInfoPanel mainPanel) : base(layout_manager, mainPanel)
		{
			// The panel is built from the same layout manager passed to the base control.
			ToolsPanel = new ToolsPanel(layout_manager);

			AutoSize = true;

			Name = HeaderMainText;

			Header.ItemCount = -1;
			Controls.Add(ToolsPanel);

			// The panel is added before the first DoLayout because layout reads its height.
			SetData();

			DoLayout();

			ToolsPanel.SizeChanged += new EventHandler(ToolsPanel_SizeChanged);

			ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking.OnChanged.EventHandlers += Refresh;

			BetToolsOptions.RefreshUI.EventHandlers += DoLayout;
        }

		public override string HeaderMainText
		{
			get { return "Staking & Tools"; }
		}

		public override bool IsSelectionControl
		{
			get { return true; }
		}

		public override bool IsGeneralControl
		{
			get { return true; }
		}

		public override string HelpFile
		{
			get { return "Staking & Tools"; }
		}

		/// <summary>
		/// DoLayout also sets BackColor, from the palette, so this blue holds only until layout
		/// next runs after this call.
		/// </summary>
		protected override void SetColors()
		{
			BackColor = Color.Blue;
		}

		protected override void SetData()
		{
		}

		/// <summary>
		/// The panel must lay out first because its resulting height becomes this control's height.
		/// </summary>
		protected override void DoLayout()
		{
			ToolsPanel.DoLayout();

			Height = ToolsPanel.Height;

			BackColor = Palette.Colour("Header Dark Shade");
		}
		/// <summary>
		/// Rerunning layout whenever the panel resizes keeps this control's height equal to the
		/// panel's.
		/// </summary>
		private void ToolsPanel_SizeChanged(object sender, EventArgs e)
		{
			DoLayout();
		}
	}
}
