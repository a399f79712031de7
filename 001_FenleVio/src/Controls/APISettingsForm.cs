/*
 * Builds a floating window that hosts an API settings panel, with its toolbar switched off, a
 * fixed icon and a translated title. Its visibility follows the HideMe flag kept in its display
 * options, and that flag starts true. The same options are saved and loaded along with profile
 * schemes.
 */
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    public class APISettingsForm : FloatingForm
    {
        public class APISettingsFormOptions : FloatingControlOptions
        {
            /// <summary>
            /// Returns a fresh instance of this subclass rather than the base options type.
            /// </summary>
            protected override FloatingControlOptions NewObjectOptions()
            {
                return new APISettingsFormOptions();
            }
        }

        public APISettingsForm() : base(ObjectOptions<FloatingControlOptions>.LoadCoreOptions(new APISettingsFormOptions()), new APISettingsPanel(), false)
        {
            ToolbarHolder.Options.SuppressToolBar = true;
            ToolbarHolder.Options.ToolbarSettings.Value = ToolbarHolder.ToolbarSettingsEnum.Off;

            DoubleBuffered = true;
            Icon = IconManager.GetIcon(42);
            this.Header.Refresh();
            this.Text = TranslationManager.Translate("Main Info Bar Menu", "API Settings Manager");
            JustHideOnClose = true;
            // This is set before the handler below is attached, so this assignment does not run
            // OnHideMeChanged.
            this.HideMe.Value = true;
            this.HideMe.OnChanged.EventHandlers += OnHideMeChanged;
            ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
            ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
        }

        public BOOL HideMe { get => DisplayOptions.HideMe; }

        public void OnHideMeChanged()
        {
            // Visibility is always the inverse of the flag: true hides the window, false shows it.
            Visible = !HideMe.Value;
        }

    }
}
