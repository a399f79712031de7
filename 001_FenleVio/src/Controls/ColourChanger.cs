using System;
using System.Drawing;
using System.Windows.Forms;

using FenleVio.Options;

namespace FenleVio.Controls
{
    /// <summary>
    /// One row of the colour scheme manager: a palette colour's name and a swatch; clicking the
    /// swatch picks a new colour for that palette member.
    /// </summary>
    public class ColourChanger : Panel
    {
        /// <summary>
        /// Raised when a whole scheme has been applied, so every row shows its colour again.
        /// </summary>
        public static readonly VoidEvent SchemeChanged = new VoidEvent();

        private readonly string PaletteMember;
        private readonly Label NameLabel = new Label();
        private readonly Button Swatch = new Button();

        public ColourChanger(string paletteMember, Color colour)
        {
            PaletteMember = paletteMember;
            Height = 22;
            Width = 300;

            Swatch.Dock = DockStyle.Right;
            Swatch.Width = 60;
            Swatch.FlatStyle = FlatStyle.Flat;
            Swatch.BackColor = colour;
            Swatch.Click += OnSwatchClick;

            NameLabel.Dock = DockStyle.Fill;
            NameLabel.TextAlign = ContentAlignment.MiddleLeft;
            NameLabel.Text = paletteMember;

            Controls.Add(NameLabel);
            Controls.Add(Swatch);

            SchemeChanged.EventHandlers += OnSchemeChanged;
        }

        private void OnSwatchClick(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = Palette.Colour(PaletteMember);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Palette.SetColour(PaletteMember, dialog.Color, true);
                    Swatch.BackColor = dialog.Color;
                }
            }
        }

        private void OnSchemeChanged()
        {
            Swatch.BackColor = Palette.Colour(PaletteMember);
        }

        protected override void Dispose(bool disposing)
        {
            SchemeChanged.EventHandlers -= OnSchemeChanged;
            base.Dispose(disposing);
        }
    }
}
