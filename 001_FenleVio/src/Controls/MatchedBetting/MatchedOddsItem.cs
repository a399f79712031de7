/*
 * Shows one matched-betting row: date, time, event name, selection, market type, rating,
 * bookmaker, back odds, exchange, lay odds and amount available. A static constructor loads the
 * .gif logos from the image folder once, for all rows. The instance constructor applies palette
 * colours and hides the row. setData then either fills and shows the row or clears and hides it.
 * The last bookmaker and exchange names are cached, so the logo labels are only rebuilt when a
 * name changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace FenleVio.Controls.MatchedBetting
{
    public partial class MatchedOddsItem : UserControl
    {
        /// <summary>
        /// Logo images keyed by lower-case file name with ".gif" removed, so a bookmaker or
        /// exchange name looked up after ToLower finds its matching file.
        /// </summary>
        static Dictionary<string, Image> imageFactory;

        static MatchedOddsItem()
        {
            imageFactory = new Dictionary<string, Image>();
            DirectoryInfo d = new DirectoryInfo(frmMain.ImageDir + "MBetting");

            // Add throws on a duplicate key, so two files whose names differ only in case would
            // make the static constructor fail.
            foreach (FileInfo f in d.GetFiles("*.gif"))
                imageFactory.Add(f.Name.Replace(".gif", "").ToLower(), Image.FromFile(f.FullName));
        }

        /// <summary>
        /// Last names applied to the two logo labels, which setData compares against to skip
        /// rebuilding an unchanged label.
        /// </summary>
        private string bookmaker;
        private string exchange;

        public MatchedOddsItem()
        {
            InitializeComponent();

            Dock = DockStyle.Top;
            BackColor = FenleVio.Options.Palette.Colour("Control Back Color");

            // The row stays hidden until setData receives a non-null item.
            Visible = false;

            exchangeLabel.Text = "";
            bookmakerLabel.Text = "";

            backLabel.BackColor = Options.Palette.Colour("Back Detail");
            layLabel.BackColor = Options.Palette.Colour("Lay Detail");
        }

        public void setData(MatchedItem item)
        {
            if (item != null)
            {
                dateLabel.Text = item.Date == null ? "" : item.Date.ToShortDateString();
                timeLabel.Text = item.Date == null ? "" : item.Date.ToShortTimeString();
                nameLabel.Text = item.Name == null ? "" : item.Name;
                selectionLabel.Text = item.Selection == null ? "" : item.Selection;
                typeLabel.Text = item.Type == null ? "" : item.Type;

                // A rating of 101.456 shows as "101.46%", and because it is above 100 it is drawn
                // in white on red.
                ratingLabel.Text = Math.Round(item.Rating, 2).ToString() + "%";

                if (item.Rating > 100)
                {
                    ratingLabel.BackColor = Color.Red;
                    ratingLabel.ForeColor = Color.White;
                }
                else
                {
                    // The colours are reset because a row reused for a lower rating would
                    // otherwise keep the red.
                    ratingLabel.BackColor = this.BackColor;
                    ratingLabel.ForeColor = this.ForeColor;
                }

                if (item.Exchange != exchange)
                {
                    // A known name shows its logo with no text, and any other name falls back to
                    // plain text.
                    if (imageFactory.ContainsKey(item.Exchange.ToLower()))
                    {
                        exchangeLabel.Text = null;
                        exchangeLabel.Image = imageFactory[item.Exchange.ToLower()];
                    }
                    else
                    {
                        exchangeLabel.Image = null;
                        exchangeLabel.Text = item.Exchange;
                    }

                    exchange = item.Exchange;
                }

                if (item.Bookmaker != bookmaker)
                {
                    if (imageFactory.ContainsKey(item.Bookmaker.ToLower()))
                    {
                        bookmakerLabel.Text = null;
                        bookmakerLabel.Image = imageFactory[item.Bookmaker.ToLower()];
                    }
                    else
                    {
                        bookmakerLabel.Image = null;
                        bookmakerLabel.Text = item.Bookmaker;
                    }

                    bookmaker = item.Bookmaker;
                }


                backLabel.Text = Math.Round(item.Back, 2).ToString();
                layLabel.Text = Math.Round(item.Lay, 2).ToString();
                availableLabel.Text = Math.Round(item.Available, 2).ToString();

                Visible = true;
            }
            else
            {
                dateLabel.Text = "";
                timeLabel.Text = "";
                nameLabel.Text = "";
                selectionLabel.Text = "";
                typeLabel.Text = "";
                ratingLabel.Text = "";
                bookmakerLabel.Text = "";
                backLabel.Text = "";
                exchangeLabel.Text = "";
                // Text is cleared here but Image is not, so clearing the cached names makes the
                // next item reapply its logo or text.
                bookmaker = null;
                exchange = null;
                layLabel.Text = "";
                availableLabel.Text = "";

                Visible = false;
            }
        }

    }
}
