/*
 * Builds the colour scheme page. It adds one ColourChanger per Palette member, each given the
 * member's name and current colour, and stacks them in a panel 300 pixels wide whose height is
 * fitted to the rows. The context menu offers a single item, which runs Palette.RestoreDefaults.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class ColourSchemeManagerPanel : System.Windows.Forms.Panel, IContextMenuStrip, IHelpFile
    {
        public string HelpFile
        {
            get
            {
                return "Colour Scheme Manager";
            }
        }

        public VoidEvent ContextMenuChange
        {
            get
            {
                return contextMenuChange;
            }
        }

        public ContextMenuStrip ParentMenu
        {
            get
            {
                return menu;
            }
        }

        public readonly VoidEvent contextMenuChange = new VoidEvent();
        public ColourSchemeManagerMenu menu = new ColourSchemeManagerMenu();

        public ColourSchemeManagerPanel()
        {
            // Rows appear in the order that Palette.GetMembers returns them.
            foreach (string S in Palette.GetMembers())
                Controls.Add(new ColourChanger(S, Palette.Colour(S)));

            DoubleBuffered = true;

            Width = 300;
            PerformLayout();
            // Each row starts where the previous one ends, so the panel ends up exactly as tall as
            // all rows together.
            int x = 0;
            foreach (Control C in Controls)
            {
                C.Top = x;
                x += C.Height;
            }
            Height = x;
        }

        public class ColourSchemeManagerMenu : FenleVioContextMenuStrip<FenleVio.Options.APICallOptions>
        {
            public ColourSchemeManagerMenu()
                : base(ApplicationOptionsManager.APICallOptions)
            {
                // Palette.RestoreDefaults is passed in as the action that this item triggers.
                Items.Add(new TriggerMenuItem(Palette.RestoreDefaults, TranslationManager.Translate("Colour Scheme Manager", "Restore Original Colours")));
            }
        }
    }
}
