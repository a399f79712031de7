using System;
using System.Drawing;
using System.Windows.Forms;
 
namespace FenleVio.Controls.MatchedBetting
{
    /// <summary>
    /// Displays a list of Image(Icon)+String items using ImageList component
    /// </summary>
    public class ImageListBox : ListBox
    {
        private ImageList _myImageList = new ImageList();

        public ImageList ImageList
        {
            get
            {
                return _myImageList;
            }
            set
            {
                _myImageList = value;
                if (_myImageList != null)
                {
                    // Rows take the image height. Assigning null leaves ItemHeight unchanged.
                    this.ItemHeight = _myImageList.ImageSize.Height;
                }
            }
        }
 
        public ImageListBox()
        {
            // Owner draw is required for OnDrawItem to run; all rows share one height.
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // fill in background
            e.DrawBackground();
 
            // draw FocusRectangle
            e.DrawFocusRectangle();
 
            // The background and focus rectangle are drawn first, so they show even if the item
            // cannot be drawn.
            GListBoxItem item;
 
            // get boundaries
            Rectangle r1 = e.Bounds;
 
            // get image size
            Size imgSize = new Size(0,0);
            // With no image list the image size stays 0x0.
            if (_myImageList != null)
            {
                imgSize = _myImageList.ImageSize;
            }
 
            // get data from Items list
            try
            {
                // An index of -1, or an item that is not a GListBoxItem, throws here and is
                // swallowed, so the row shows only background and focus.
                item = (GListBoxItem)Items[e.Index];
                // With an image, the text is shifted right by the image width; text is always
                // drawn 2 px down.
                if (item.ImageIndex != -1)
                {
                    // draw ImageList image
                    this.ImageList.Draw(e.Graphics, r1.Left, r1.Top, item.ImageIndex);
                    // calculate item text start point
                    e.Graphics.DrawString(item.Text, 
                        e.Font, 
                        new SolidBrush(e.ForeColor), 
                        r1.Left + imgSize.Width, 
                        r1.Top + 2);
                }
                else
                {
                    // draw text is there is no image index
                    e.Graphics.DrawString(item.Text, 
                        e.Font, 
                        new SolidBrush(e.ForeColor), 
                        r1.Left, 
                        r1.Top + 2);
                }
            }
            catch
            {
                // just ignore the exception.. 
            }
 
            // The base call raises the DrawItem event after this drawing.
            base.OnDrawItem(e);
        }
    }
    /// <summary>
    /// Represents item data to feed GListBox
    /// </summary>
    /// <remarks>
    /// This class is used as a container class for inserting Items(String + Image) to GListBox
    /// <code>
    /// GListBoxItem item = new GListBoxItem("Test List Item1", 1);
    /// this.gListBox1.Items.Add(item);
    /// </code>
    /// </remarks>
    public class GListBoxItem
    {
        /// <summary>
        /// Text plus an index into the owning list's ImageList.
        /// </summary>
        private string _myText;
        private int _myImageIndex;
 
        /// <summary>
        /// This property stores ListBox Data
        /// </summary>
        public string Text
        { 
            get
            {
                return _myText;
            }
            set
            {
                _myText = value;
            }
        }
 
        /// <summary>
        /// This property stores image index for drawing Image in GListBox
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return _myImageIndex;
            }
            set
            {
                _myImageIndex = value;
            }
        }
 
        /// <summary>
        /// constructor
        /// </summary>
        public GListBoxItem(string text, int index)
        {
            this._myText = text;
            this._myImageIndex = index;
        }

        /// <summary>
        /// An index of -1 means the row is drawn without an image.
        /// </summary>
        public GListBoxItem(string text) :
            this(text,-1)
        {
        }
 
        /// <summary>
        /// constructor
        /// </summary>
        public GListBoxItem() :
            this("")
        {
        }
 
        /// <summary>
        /// Overrides ToString method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returning the text makes it the string the list box shows for the item.
            return this._myText;
        }
    }
}
