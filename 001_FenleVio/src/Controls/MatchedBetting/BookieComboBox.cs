/*
 * Fills a combo box with bookmaker entries and owner-draws them. For each FilterDataItem, setData
 * looks for a .gif named after the lowercased item name under the bookie image folder. It adds the
 * loaded Image, with the item in its Tag, or otherwise just the lowercased name as a string.
 * OnDrawItem and OnMeasureItem then branch on whether an entry is an Image or a string: logos are
 * scaled to the row height and text is drawn in the control's Font. Entries must be only Image or
 * string, because every non-Image entry is cast to string.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
namespace FenleVio.Controls.MatchedBetting
{
    /// <summary>
    /// Combo box that shows bookmaker logos where available.
    /// </summary>
    public class BookieComboBox : System.Windows.Forms.ComboBox
    {
        /// <summary>
        /// Adds one item and can select it. The selection is applied only when the logo file
        /// exists, so a text fallback is added but never selected here.
        /// </summary>
        public void setData(FilterDataItem fdi,bool isChecked)
        {
            // check for null against missing data items and bail out
            // if no data item exists
            if (fdi == null)
            {
                return;
            }
                
            // The path is plain concatenation, so ImageDir must end with a path separator; for
            // example, a name of "Foo" looks for MBetting\bookie\foo.gif under it.
            string ImageLocation = frmMain.ImageDir+"MBetting\\bookie\\"+fdi.Name.ToLower()+".gif";
            if (File.Exists(ImageLocation))
            {
                Image i=Image.FromFile(ImageLocation);
                i.Tag=fdi;
                int n=Items.Add(i);
                if (isChecked)
                {
                    SelectedItem=Items[n];
                }
            }
            else
            {
                Items.Add(fdi.Name.ToLower());
            }
        }
        /// <summary>
        /// Applies the same logo-or-name rule as the single-item overload to each entry in list
        /// order, with no selection.
        /// </summary>
        public void setData(System.Collections.Generic.List<FilterDataItem> fdiList)
        {
            foreach (FilterDataItem d in fdiList)
            {
                string ImageLocation = frmMain.ImageDir+"MBetting\\bookie\\"+d.Name.ToLower()+".gif";
                if (File.Exists(ImageLocation))
                {
                    Image i=Image.FromFile(ImageLocation);
                    i.Tag=d;
                    Items.Add(i);
                }
                else
                {
                    Items.Add(d.Name.ToLower());
                }
            }
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            if (e.Index < 0) return;

            if (Items[e.Index] is Image)
            {
                e.DrawBackground();
                Image Img = (Image)Items[e.Index];

                // The logo is scaled to the row height minus the top margin on both sides, keeping
                // its aspect ratio: bounds 20 high with Margin.Top 3 give ht 14, so a 40x20 image
                // gets ratio 0.7 and is drawn 28x14.
                float ht = e.Bounds.Height - 2*this.Margin.Top;
                float ratio = ht / Img.Height;
                float wd = Img.Width * ratio;
                RectangleF rf = new RectangleF(e.Bounds.X + this.Margin.Left, 
                                               e.Bounds.Y + this.Margin.Top, 
                                               wd, ht);
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                e.Graphics.DrawImage(Img, rf);
                e.DrawFocusRectangle();
                return;
            }

            // The item is text so we draw it with the Font property
            // of the combo box.
            string text = (string)Items[e.Index];
            SizeF size = e.Graphics.MeasureString(text, Font);
            RectangleF rect = new RectangleF(e.Bounds.X + this.Margin.Left, 
                                               e.Bounds.Y + this.Margin.Top, 
                                               size.Width, size.Height);
            e.Graphics.DrawString(text, Font, Brushes.Black, rect);
            e.DrawFocusRectangle();
        }
        // Need to implement OnMeasureItem if the combo box has
        // its DrawMode property set to OwnerDrawVariable.
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            if (e.Index < 0) return;

            if (Items[e.Index] is Image)
            {

                Image img = (Image)Items[e.Index];
                // Logos are measured at their natural size plus margins on both sides, so a
                // 20-pixel-high logo with Margin.Top 3 asks for a 26-pixel row.
                e.ItemHeight = img.Height + 2*this.Margin.Top;
                e.ItemWidth = img.Width + 2*this.Margin.Left;
                return;
            }
            string text = (string)Items[e.Index];
            SizeF size = e.Graphics.MeasureString(text, Font);
            e.ItemHeight = (int)size.Height + 2*this.Margin.Top;
            e.ItemWidth = (int)size.Width + 2*this.Margin.Left;
        }
    }

}
