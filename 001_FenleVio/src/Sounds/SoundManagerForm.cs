/*
 * Builds a floating window that hosts a SoundPanel, with its toolbar turned off and its core
 * options loaded from a new SoundFormOptions. The DisplayOptions HideMe flag controls visibility:
 * each change to it runs OnHideMeChanged, which sets Visible to the opposite. The display options
 * are also saved and loaded with profile schemes through handlers registered on
 * ProfileSchemeManager.
 */
using System.Windows.Forms;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;
using FenleVio.CoreDataTypes;

namespace FenleVio.Sounds
{
    public class SoundManagerForm : FloatingForm
    {
        public SoundManagerForm()
            : base(FloatingControlOptions.LoadCoreOptions(new SoundFormOptions()),
                   new SoundPanel(), false)
        {
            ToolbarHolder.Options.SuppressToolBar = true;
            ToolbarHolder.Options.ToolbarSettings.Value = FenleVio.Controls.ToolbarHolder.ToolbarSettingsEnum.Off;
            this.DoubleBuffered = true;
            Icon = IconManager.GetIcon(202);
            Header.Refresh();
            this.Text = TranslationManager.Translate("Main Info Bar Menu", "Audio Alerts Manager");
            JustHideOnClose = true;
            // The flag is set before the handler is subscribed, so this first assignment does not
            // run OnHideMeChanged.
            HideMe.Value = true;
            HideMe.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnHideMeChanged);
            ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
            ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
        }

        public BOOL HideMe { get { return DisplayOptions.HideMe; } }

        public void OnHideMeChanged()
        {
            Visible = !HideMe.Value;
        }

        public class SoundFormOptions : FloatingControlOptions
        {
            /// <summary>
            /// Returns a new SoundFormOptions, so the base type gets an instance of this derived
            /// class.
            /// </summary>
            protected override FloatingControlOptions NewObjectOptions()
            {
                return new SoundFormOptions();
            }
        }
    }
}
