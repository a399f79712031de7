using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;

namespace FenleVio.Options
{
    /// <summary>
    /// Layouts (profiles): each is a folder under the settings folder, named by the layout, holding
    /// one file per options group. Saving a layout asks every group to write its file there; loading
    /// one asks every group to read it back, then tells the windows to lay themselves out again.
    /// </summary>
    public class ProfileSchemeManager
    {
        /// <summary>
        /// Raised with the layout name; each options group writes its file into that folder.
        /// </summary>
        public static readonly VoidEventWithParam<string> SaveSettingsScheme = new VoidEventWithParam<string>();
        /// <summary>
        /// Raised with the layout name; each options group copies that folder's values into itself.
        /// </summary>
        public static readonly VoidEventWithParam<string> LoadSettingsScheme = new VoidEventWithParam<string>();

        /// <summary>
        /// Raised after a layout is loaded, in this order: SchemeLoaded, SchemeLoaded1 (windows lay
        /// themselves out again), SchemeLoaded2 (for what has to follow that layout).
        /// </summary>
        public static readonly VoidEvent SchemeLoaded = new VoidEvent();
        public static readonly VoidEvent SchemeLoaded1 = new VoidEvent();
        public static readonly VoidEvent SchemeLoaded2 = new VoidEvent();

        /// <summary>
        /// The saved layouts, by name, as found by the last PopulateLayoutSchemes.
        /// </summary>
        public static readonly List<string> LayoutSchemes = new List<string>();

        /// <summary>
        /// Reads the layout names again from the folders under the settings folder.
        /// </summary>
        public static void PopulateLayoutSchemes()
        {
            LayoutSchemes.Clear();
            try
            {
                if (Directory.Exists(frmMain.SettingsDir))
                {
                    foreach (string directory in Directory.GetDirectories(frmMain.SettingsDir))
                    {
                        LayoutSchemes.Add(Path.GetFileName(directory.TrimEnd('\\', '/')));
                    }
                }
                LayoutSchemes.Sort(StringComparer.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                ErrorManager.LogException("ProfileSchemeManager", "PopulateLayoutSchemes()", e);
            }
        }

        /// <summary>
        /// Saves the current settings as the named layout, replacing the files of a layout of that
        /// name.
        /// </summary>
        public static void SaveScheme(string scheme)
        {
            if (!ValidName(scheme))
            {
                return;
            }
            try
            {
                Directory.CreateDirectory(frmMain.SettingsDir + scheme);
                SaveSettingsScheme.TriggerEvent(scheme);
            }
            catch (Exception e)
            {
                ErrorManager.LogException("ProfileSchemeManager", "SaveScheme(string scheme)", e);
            }
            PopulateLayoutSchemes();
        }

        /// <summary>
        /// Loads the named layout; a group whose file the layout lacks gets its defaults.
        /// </summary>
        public static void LoadScheme(string scheme)
        {
            if (!ValidName(scheme) || !Directory.Exists(frmMain.SettingsDir + scheme))
            {
                return;
            }
            LoadSettingsScheme.TriggerEvent(scheme);
            // Column positions are read from the loaded column options.
            ApplicationOptionsManager.ResetColumnOrdering();
            SchemeLoaded.TriggerEvent();
            SchemeLoaded1.TriggerEvent();
            SchemeLoaded2.TriggerEvent();
        }

        /// <summary>
        /// Deletes the named layout's folder and the files in it.
        /// </summary>
        public static void DeleteScheme(string scheme)
        {
            if (!ValidName(scheme))
            {
                return;
            }
            try
            {
                if (Directory.Exists(frmMain.SettingsDir + scheme))
                {
                    Directory.Delete(frmMain.SettingsDir + scheme, true);
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException("ProfileSchemeManager", "DeleteScheme(string scheme)", e);
            }
            PopulateLayoutSchemes();
        }

        /// <summary>
        /// A layout name is one folder name: not empty and without path characters.
        /// </summary>
        private static bool ValidName(string scheme)
        {
            return !string.IsNullOrEmpty(scheme.Trim()) && scheme != "." && scheme != ".."
                && scheme.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && scheme.IndexOfAny(new char[] { '\\', '/', ':' }) < 0;
        }

        /// <summary>
        /// A main-menu entry whose drop-down lists the saved layouts; it is filled each time it
        /// opens.
        /// </summary>
        public abstract class ProfileMenu : ToolStripMenuItem
        {
            protected ProfileMenu(string text)
            {
                Text = text;
                // An empty item, so the drop-down arrow shows before the first opening.
                DropDownItems.Add("");
            }

            protected override void OnDropDownShow(EventArgs e)
            {
                DropDownItems.Clear();
                foreach (string scheme in LayoutSchemes)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(scheme);
                    item.Click += delegate { OnSchemeClick(scheme); };
                    DropDownItems.Add(item);
                }
                AddItems();
                base.OnDropDownShow(e);
            }

            /// <summary>
            /// Adds items after the layout names.
            /// </summary>
            protected virtual void AddItems()
            {
            }

            protected abstract void OnSchemeClick(string scheme);
        }

        public class LoadProfileMenu : ProfileMenu
        {
            public LoadProfileMenu() : base(TranslationManager.Translate("Main Info Bar Menu", "Load Profile"))
            {
            }

            protected override void OnSchemeClick(string scheme)
            {
                LoadScheme(scheme);
            }
        }

        /// <summary>
        /// Clicking a listed layout saves over it; a new name is typed into the box at the end and
        /// saved with Enter.
        /// </summary>
        public class SaveProfileMenu : ProfileMenu
        {
            public SaveProfileMenu() : base(TranslationManager.Translate("Main Info Bar Menu", "Save Profile"))
            {
            }

            protected override void AddItems()
            {
                if (DropDownItems.Count > 0)
                {
                    DropDownItems.Add(new ToolStripSeparator());
                }
                DropDownItems.Add(new NewProfileTextBox());
            }

            protected override void OnSchemeClick(string scheme)
            {
                SaveScheme(scheme);
            }

            private class NewProfileTextBox : FenleVio.Controls.MenuTextBox
            {
                public NewProfileTextBox()
                {
                    ToolTipText = TranslationManager.Translate("Main Info Bar Menu", "New Profile");
                }

                /// <summary>
                /// Characters that cannot be in a folder name are not taken.
                /// </summary>
                protected override void OnKeyPress(KeyPressEventArgs e)
                {
                    if (e.KeyChar == '\r')
                    {
                        string scheme = Text.Trim();
                        Text = "";
                        if (Owner != null)
                        {
                            Owner.Hide();
                        }
                        SaveScheme(scheme);
                        e.Handled = true;
                    }
                    else if (Array.IndexOf(Path.GetInvalidFileNameChars(), e.KeyChar) >= 0 || e.KeyChar == '\\' || e.KeyChar == '/' || e.KeyChar == ':')
                    {
                        e.Handled = !char.IsControl(e.KeyChar);
                    }
                    base.OnKeyPress(e);
                }
            }
        }

        /// <summary>
        /// Clicking a listed layout deletes it, once the user confirms.
        /// </summary>
        public class DeleteProfileMenu : ProfileMenu
        {
            public DeleteProfileMenu() : base(TranslationManager.Translate("Main Info Bar Menu", "Delete Profile"))
            {
            }

            protected override void OnSchemeClick(string scheme)
            {
                if (MessageBox.Show(TranslationManager.Translate("Main Info Bar Menu", "Delete Profile") + ": " + scheme + "?",
                    TranslationManager.Translate("Main Info Bar Menu", "Delete Profile"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    DeleteScheme(scheme);
                }
            }
        }
    }
}
