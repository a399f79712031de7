using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;

namespace FenleVio.Options
{
    /// <summary>
    /// One named palette colour as saved in a colour scheme file.
    /// </summary>
    public class PaletteXMLType
    {
        public string Name;
        public int Red;
        public int Green;
        public int Blue;

        public PaletteXMLType()
        {
        }

        public PaletteXMLType(string name, int red, int green, int blue)
        {
            Name = name;
            Red = red;
            Green = green;
            Blue = blue;
        }
    }

    /// <summary>
    /// A colour scheme: the palette's colours by name. The current scheme is saved as
    /// ColourSchemeManager.xml in the settings folder; custom schemes are files named by the scheme
    /// in the custom colour scheme folder.
    /// </summary>
    public class ColourSchemeManager : ObjectOptions<ColourSchemeManager>
    {
        public List<PaletteXMLType> ColourList = new List<PaletteXMLType>();

        /// <summary>
        /// The custom scheme names found by the last PopulateCustomSchemes.
        /// </summary>
        public static readonly List<string> CustomSchemes = new List<string>();

        protected override ColourSchemeManager NewObjectOptions()
        {
            return new ColourSchemeManager();
        }

        protected override void SetObject(object obj)
        {
            ColourSchemeManager other = obj as ColourSchemeManager;
            ColourList.Clear();
            ColourList.AddRange(other.ColourList);
        }

        /// <summary>
        /// Reads the custom scheme names again from the custom colour scheme folder.
        /// </summary>
        public static void PopulateCustomSchemes()
        {
            CustomSchemes.Clear();
            try
            {
                if (Directory.Exists(frmMain.ColourSchemeDir))
                {
                    foreach (string file in Directory.GetFiles(frmMain.ColourSchemeDir, "*.xml"))
                    {
                        CustomSchemes.Add(System.IO.Path.GetFileNameWithoutExtension(file));
                    }
                }
                CustomSchemes.Sort(StringComparer.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                ErrorManager.LogException("ColourSchemeManager", "PopulateCustomSchemes()", e);
            }
        }

        /// <summary>
        /// Saves the palette's current colours as the named custom scheme.
        /// </summary>
        public static void SaveCustomScheme(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0 || name.IndexOfAny(new char[] { '\\', '/', ':' }) >= 0)
            {
                return;
            }
            Directory.CreateDirectory(frmMain.ColourSchemeDir);
            ColourSchemeManager scheme = Palette.GetCurrentScheme();
            scheme.Save(frmMain.ColourSchemeDir + name + ".xml", new System.Xml.Serialization.XmlSerializer(typeof(ColourSchemeManager)));
            PopulateCustomSchemes();
        }

        /// <summary>
        /// Lays the named custom scheme over the palette; colours it does not name keep their value.
        /// </summary>
        public static void LoadCustomScheme(string name)
        {
            Palette.SetColourScheme(Load(new ColourSchemeManager(), frmMain.ColourSchemeDir + name + ".xml"));
        }

        /// <summary>
        /// Main-menu entry: the standard schemes, the custom schemes, and a box to save the current
        /// colours as a custom scheme under the name typed (Enter).
        /// </summary>
        public class ColourSchemeManagerMenu : ToolStripMenuItem
        {
            public ColourSchemeManagerMenu()
            {
                Text = TranslationManager.Translate("Main Info Bar Menu", "Colour Scheme");
                // An empty item, so the drop-down arrow shows before the first opening.
                DropDownItems.Add("");
            }

            protected override void OnDropDownShow(EventArgs e)
            {
                DropDownItems.Clear();
                foreach (StandardPallettesEnum palette in Enum.GetValues(typeof(StandardPallettesEnum)))
                {
                    StandardPallettesEnum chosen = palette;
                    ToolStripMenuItem item = new ToolStripMenuItem(TranslationManager.Translate("Colour Scheme Manager", palette.ToString().Replace("_", " ")));
                    item.Checked = Palette.CurrentPalette == palette;
                    item.Click += delegate { Palette.SetStandardPalette(chosen); };
                    DropDownItems.Add(item);
                }
                if (CustomSchemes.Count > 0)
                {
                    DropDownItems.Add(new ToolStripSeparator());
                }
                foreach (string scheme in CustomSchemes)
                {
                    string chosen = scheme;
                    ToolStripMenuItem item = new ToolStripMenuItem(scheme);
                    item.Click += delegate { LoadCustomScheme(chosen); };
                    DropDownItems.Add(item);
                }
                DropDownItems.Add(new ToolStripSeparator());
                DropDownItems.Add(new SaveSchemeTextBox());
                base.OnDropDownShow(e);
            }

            private class SaveSchemeTextBox : FenleVio.Controls.MenuTextBox
            {
                public SaveSchemeTextBox()
                {
                    ToolTipText = TranslationManager.Translate("Colour Scheme Manager", "Save Colour Scheme");
                }

                protected override void OnKeyPress(KeyPressEventArgs e)
                {
                    if (e.KeyChar == '\r')
                    {
                        string name = Text.Trim();
                        Text = "";
                        if (Owner != null)
                        {
                            Owner.Hide();
                        }
                        SaveCustomScheme(name);
                        e.Handled = true;
                    }
                    base.OnKeyPress(e);
                }
            }
        }
    }
}
