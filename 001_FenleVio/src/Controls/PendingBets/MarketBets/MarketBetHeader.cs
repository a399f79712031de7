/*
 * Header row for one market in the pending-bets view, showing the market's display name and a
 * close image whose clicks go to the handler the caller passes in. The four-argument constructor
 * stores the shared layout manager and display options. DoLayout later uses them to size the row
 * and its label for the current layout type and to apply the palette's back colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;

namespace FenleVio.Controls.PendingBets.MarketBets
{
    public partial class MarketBetHeader : UserControl
    {
        /// <summary>
        /// Both stay null with the parameterless constructor, so DoLayout needs the four-argument
        /// one.
        /// </summary>
        protected readonly LayoutManager layoutManager;
        protected readonly PendingBetsControl.PendingBetsControlDisplayOptions displayOptions;

        public MarketBetHeader()
        {
            InitializeComponent();
        }

        public MarketBetHeader(Market market, LayoutManager layoutManager, PendingBetsControl.PendingBetsControlDisplayOptions displayOptions, EventHandler closeEventHandler)
        {
            InitializeComponent();

            this.DoubleBuffered = true;

            this.layoutManager = layoutManager;
            this.displayOptions = displayOptions;

            marketLabel.Text = market.DisplayMarketName;

            pictureBox1.Click += closeEventHandler;

            // Backslashes in the path are swapped for the platform's separator.
            Image im = Image.FromFile((frmMain.ImageDir + "Bet Control\\Cancel_X.bmp").Replace('\\', System.IO.Path.DirectorySeparatorChar));

            // The image is copied into a new Bitmap and the loaded one is disposed, which releases
            // the file that Image.FromFile holds open.
            this.pictureBox1.Image = new Bitmap(im);
            im.Dispose();

        }

        public void DoLayout()
        {
            SuspendLayout();

            // Row width comes from the layout manager, and the label width is fixed per layout
            // type; a type not listed below leaves the label as it was.
            base.Width = layoutManager.ControlWidth(displayOptions.LayoutType);
            this.BackColor = Options.Palette.Colour("Control Back Color");

            switch (displayOptions.LayoutType)
            {
                case LayoutManager.BetLayoutTypeEnum.List:
                    {
                        this.marketLabel.Size = new System.Drawing.Size(579, 21);
                    }
                    break;

                case LayoutManager.BetLayoutTypeEnum.Standard:
                    {
                        this.marketLabel.Size = new System.Drawing.Size(383, 21);
                    }
                    break;

                case LayoutManager.BetLayoutTypeEnum.Slim:
                    {
                        this.marketLabel.Size = new System.Drawing.Size(263, 21);
                    }
                    break;

                case LayoutManager.BetLayoutTypeEnum.Ultra_Slim:
                    {
                        this.marketLabel.Size = new System.Drawing.Size(210, 21);
                    }
                    break;
            }

            ResumeLayout();
        }
    }
}
