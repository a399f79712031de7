/*
 * Floating window that hosts the shortcut key panel, with its toolbar switched off. It starts
 * hidden, and from then on the HideMe option drives its visibility through that option's change
 * event.
 */
namespace FenleVio.Forms.Shortcuts
{
	using FenleVio.Forms.Floating_Controls;
	using FenleVio.Controls;
	using FenleVio.CoreDataTypes;
	using FenleVio.Options;
	using System;
	using System.Windows.Forms;
	using System.Drawing;

    public class ShortCutForm : FloatingForm
	{
		public class ShortCutFormOptions : FloatingControlOptions
		{
			protected override FloatingControlOptions NewObjectOptions()
			{
				return new ShortCutFormOptions();
			}
		} 

		public ShortCutForm() 
			: base(ShortCutFormOptions.LoadCoreOptions(new ShortCutFormOptions()), new ShortCutPanel(), false)
		{

            ToolbarHolder.Options.SuppressToolBar = true;
			ToolbarHolder.Options.ToolbarSettings.Value = ToolbarHolder.ToolbarSettingsEnum.Off; //dont display the holder at all

			DoubleBuffered = true;

			this.Icon = IconManager.GetIcon(IconManager.TALLALORIcons.Keyboard);
            
            Header.Refresh();

			Text = TranslationManager.Translate("ShortCuts","Shortcut Key Manager");

            JustHideOnClose = true;

			// Set before the handler below is subscribed, so this first assignment does not call
			// OnHideMeChanged.
			HideMe.Value = true;

			HideMe.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnHideMeChanged);

		}
		

		public BOOL HideMe
		{
			get { return DisplayOptions.HideMe; }
		}

		/// <summary>
		/// Visibility is the inverse of the option: HideMe true hides the form and false shows it.
		/// </summary>
		public void  OnHideMeChanged()
		{
			Visible = !HideMe.Value;
		}

		protected override void OnSizeChanged(EventArgs e)
		{

			base.OnSizeChanged (e);
		}

	}
}
