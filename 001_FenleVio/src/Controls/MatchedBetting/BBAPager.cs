/*
 * Draws a row of clickable page-number labels packed against the control's right edge, showing one
 * block of MaximumNumberofLinks pages at a time, with < and > to step one block and << and >> to
 * jump to the first or last block. RecordCount serves as the highest page number.
 * OnDisplaySizeChanged rebuilds the panel from CurrentPage when the block changes, when
 * MaximumNumberofLinks is set and when the control loads. Setting RecordCount alone does not
 * redraw, so it should be set before MaximumNumberofLinks. Clicking a number makes it the active
 * page, drawn red, and raises PageClicked, while the block links only move the view and raise
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls.MatchedBetting
{
    public partial class BBAPager : UserControl
    {

        /// <summary>
        /// Pages per block; while it is 0 nothing is drawn.
        /// </summary>
        private int MaxNumberofButtonsToShow = 0;


        /// <summary>
        /// Treated as the highest page number: page labels run up to it and each block is clipped
        /// at it.
        /// </summary>
        private int TotalRecords = 0;
        /// <summary>
        /// Page whose block is drawn; the block links move it without changing the active page.
        /// </summary>
        private int __CurrentPage = 0;
        /// <summary>
        /// Right edge the labels are packed against; refreshed on load and on resize.
        /// </summary>
        private int CurrentWidth;
        /// <summary>
        /// X position of the first page label in the last drawing; the &lt; and &lt;&lt; links sit
        /// 16 and 32 pixels left of it.
        /// </summary>
        private int __StartWidth;
        /// <summary>
        /// Page last chosen by clicking a number; drawn red.
        /// </summary>
        private int __ActivePage = 0;


        public delegate void PageClick(object sender, PageClickEventHandler e);

        /// <summary>
        /// Raised only from a click on a page number, carrying the new active page. It is invoked
        /// without a null check, so a handler must be attached before the user clicks.
        /// </summary>
        public event PageClick PageClicked;

        // Public Properties
        [Category("Paging Attributes"),
        Description("No of Records")]
        public int RecordCount
        {
            get { return TotalRecords; }
            set { TotalRecords = value; }
        }

        [Category("Paging Attributes"),
        Description("Active Page")]
        public int ActivePage
        {
            get { return __ActivePage; }
        }

        [Category("Paging Attributes"),
        Description("No of Page Links to Display")]
        public int CurrentPage
        {
            get { return __CurrentPage; }
        }

        [Category("Paging Attributes"),
        Description("No of Page Links to Display")]
        public int MaximumNumberofLinks
        {
            get { return MaxNumberofButtonsToShow; }
            set
            {
                MaxNumberofButtonsToShow = value;
                // Setting the count redraws at once, so RecordCount should already hold its final
                // value.
                OnDisplaySizeChanged(CurrentPage);
            }
        }

        //Function to get current Block for the Specified Page
        private int GetCurrentBlock(int PageNo)
        {
            // Scans blocks from 0 upward until one contains PageNo. With 5 links and 12 pages,
            // page 7 fails block 0 (1 to 5) and matches block 1 (6 to 10). PageNo must lie between
            // 1 and RecordCount, and the link count must be above 0, for some block to match.
            int block = 0;
            while (!PageInBlock(block, PageNo))
            {
                block += 1;
            }
            return block;
        }

        //Function to check if the given page no is within the block
        private bool PageInBlock(int Block, int PageNo)
        {
            bool bPageInblock = false;
            // Block b spans b*N+1 to b*N+N, clipped at RecordCount, so block 2 with 5 links and 12
            // pages spans 11 to 12.
            int StartLimit = Block * MaximumNumberofLinks + 1;
            int EndLimit = StartLimit + MaximumNumberofLinks - 1;

            if (EndLimit > RecordCount)
            {
                EndLimit = RecordCount;
            }

            if ((PageNo >= StartLimit) && (PageNo <= EndLimit))
            {
                bPageInblock = true;
            }

            return bPageInblock;
        }

        // Create a New Panel
        public void ResetPanel()
        {
            this.pnlLink.SuspendLayout();
            this.SuspendLayout();

            // The old panel and all its labels leave the control, and a fresh empty panel with the
            // designer's layout takes its place.
            Controls.Remove(pnlLink);

            //  
            //  pnlLink
            //   
            this.pnlLink = new System.Windows.Forms.Panel();
            this.pnlLink.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pnlLink.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLink.Location = new System.Drawing.Point(0, 0);
            this.pnlLink.Name = "pnlLink";
            this.pnlLink.Size = new System.Drawing.Size(131, 28);
            this.pnlLink.TabIndex = 0;

            Controls.Add(pnlLink);

            pnlLink.ResumeLayout(false);
            pnlLink.PerformLayout();
            this.ResumeLayout(false);

        }
        // Create a Single Link Label for the given Page no
        private Label GetNewLabel(Point PT, int Page)
        {
            Label Lbl = new Label();

            Lbl.AutoSize = true;
            Lbl.Location = PT;
            Lbl.Size = new System.Drawing.Size(13, 13);
            Lbl.TabIndex = 0;
            Lbl.TabStop = true;
            // lnkLbl_LinkClicked parses this text back into the page number, so it must stay the
            // bare number.
            Lbl.Text = Page.ToString();
            Lbl.Cursor = System.Windows.Forms.Cursors.Hand;

            if (Page == ActivePage)
            {
                Lbl.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                Lbl.ForeColor = System.Drawing.Color.Blue;
            }

            Lbl.Click += new System.EventHandler(lnkLbl_LinkClicked);
            return Lbl;
        }

        // Create a Single Link Label for the Prev / Next Button
        private Label GetNewLabel(Point PT, bool PrintNext)
        {
            Label Lbl = new Label();

            Lbl.Cursor = System.Windows.Forms.Cursors.Hand;

            Lbl.AutoSize = true;
            Lbl.Location = PT;
            // AutoSize is turned off again so that the fixed 16 by 16 size holds.
            Lbl.AutoSize = false;
            Lbl.Size = new System.Drawing.Size(16, 16);
            Lbl.TabIndex = 0;
            Lbl.TabStop = true;

            if (PrintNext)
            {
                Lbl.Text = ">";
                Lbl.Click += new System.EventHandler(lnkLbl_LinkNext);
            }
            else
            {
                Lbl.Text = "<";
                Lbl.Click += new System.EventHandler(lnkLbl_LinkPrev);
            }

            return Lbl;
        }

        // Create a Single Link Label for the Prev / Next Block Button
        private Label GetNewTLabel(Point PT, bool PrintNext)
        {
            Label Lbl = new Label();

            Lbl.Cursor = System.Windows.Forms.Cursors.Hand;

            Lbl.AutoSize = true;
            Lbl.Location = PT;
            Lbl.AutoSize = false;
            // Wider than the single arrows so two characters fit.
            Lbl.Size = new System.Drawing.Size(20, 16);
            Lbl.TabIndex = 0;
            Lbl.TabStop = true;

            if (PrintNext)
            {
                Lbl.Text = ">>";
                Lbl.Click += new System.EventHandler(lnkLbl_LinkLast);

            }
            else
            {
                Lbl.Text = "<<";
                Lbl.Click += new System.EventHandler(lnkLbl_LinkFirst);
            }
            return Lbl;
        }


        //Event Handling for the Validation Events
        private void OnDisplaySizeChanged(int PageNo)
        {

            // Nothing is drawn when there is no link count or the count exceeds the page total;
            // the existing panel is left as it was.
            if ((MaximumNumberofLinks == 0) || (MaximumNumberofLinks > RecordCount))
            {
                return;
            }
            else
            {
                ResetPanel();

                int CurrentStart = 0;
                int BlockCount;

                int PageStart = GetCurrentBlock(PageNo) * MaximumNumberofLinks + 1;

                int PageEnd = PageStart + MaximumNumberofLinks - 1;

                bool bNextTRequired = false;

                if (PageEnd >= RecordCount)
                {
                    PageEnd = RecordCount;
                    BlockCount = RecordCount - PageStart + 1;
                    // Final block: width is reserved for its pages plus one slot. With width 131,
                    // 5 links and 12 pages, page 11 gives pages 11 to 12 and a start of 131-3*16 =
                    // 83.
                    __StartWidth = CurrentWidth - (BlockCount + 1) * 16;
                }
                else
                {
                    // Earlier blocks reserve the pages plus three 16-pixel slots. Width 131 and 5
                    // links give a start of 131-8*16 = 3, pages at 3 to 67, > at 83 and >> at 99.
                    BlockCount = MaximumNumberofLinks + 3;
                    __StartWidth = CurrentWidth - (BlockCount) * 16;
                    bNextTRequired = true;
                }

                CurrentStart = __StartWidth;

                for (int i = PageStart - 1; i < PageEnd; i++)
                {
                    pnlLink.Controls.Add(this.GetNewLabel(new System.Drawing.Point(CurrentStart, 6), i + 1));
                    CurrentStart += 16;
                }

                // > and >> follow the last page only when later blocks exist. < and << go left of
                // the first page whenever CurrentPage is past the first block; this tests
                // CurrentPage rather than PageNo, which every caller here passes anyway.
                if (bNextTRequired)
                {
                    // Add Next Link
                    pnlLink.Controls.Add(this.GetNewLabel(new System.Drawing.Point(CurrentStart, 6), true));
                    CurrentStart += 16;
                    // Add >> Link
                    pnlLink.Controls.Add(this.GetNewTLabel(new System.Drawing.Point(CurrentStart, 6), true));
                }
                // Now Add New Link to Move Previous Block
                if (CurrentPage > MaximumNumberofLinks)
                {
                    // Add < Link
                    pnlLink.Controls.Add(this.GetNewLabel(new System.Drawing.Point(__StartWidth - 16, 6), false));
                    //Add << Link
                    pnlLink.Controls.Add(this.GetNewTLabel(new System.Drawing.Point(__StartWidth - 32, 6), false));
                }
            }

        }


        //Constructor :)
        public BBAPager()
        {
            InitializeComponent();
            CurrentWidth = this.Width;
            // Starts on page 1 with that page active; CurrentWidth is read again on Load, since
            // the host may resize the control first.
            this.__CurrentPage = 1;
            __ActivePage = 1;
        }

        /// <summary>
        /// Returns to page 1 and clears the labels. With RecordCount at 0, nothing is drawn again
        /// until RecordCount is set and a redraw is triggered.
        /// </summary>
        public void reset()
        {
            this.__CurrentPage = 1;
            __ActivePage = 1;
            TotalRecords = 0;
            ResetPanel();
        }


        private void lnkLbl_LinkClicked(object sender, System.EventArgs e)
        {
            Label LBL = (Label)sender;

            this.__CurrentPage = System.Convert.ToInt32(LBL.Text);
            // A number click both moves the view and makes the page active, and the panel is
            // rebuilt before PageClicked fires.
            this.__ActivePage = this.__CurrentPage;

            OnDisplaySizeChanged(this.__CurrentPage);
            PageClicked(sender, new PageClickEventHandler(this.__ActivePage));

        }




        private void lnkLbl_LinkNext(object sender, System.EventArgs e)
        {
            int block = GetCurrentBlock(CurrentPage);
            int startpage = block * MaximumNumberofLinks + 1;

            int endpage = startpage + MaximumNumberofLinks - 1;

            // Moves to the first page of the next block. With 5 links, page 3 lies in block 0,
            // which ends at 5, so CurrentPage becomes 6. ActivePage is untouched and no event is
            // raised.
            this.__CurrentPage = ++endpage;

            OnDisplaySizeChanged(CurrentPage);
        }

        private void lnkLbl_LinkLast(object sender, System.EventArgs e)
        {
            // Jumps to the first page of the block that holds the last page, so 12 pages and 5
            // links give block 2 and page 11.
            int block = GetCurrentBlock(RecordCount);

            int startpage = block * MaximumNumberofLinks + 1;

            this.__CurrentPage = startpage;

            OnDisplaySizeChanged(CurrentPage);
        }

        private void lnkLbl_LinkPrev(object sender, System.EventArgs e)
        {
            int block = GetCurrentBlock(CurrentPage);
            int startpage = block * MaximumNumberofLinks + 1;

            // Moves to the last page of the previous block. Page 8 with 5 links is in block 1,
            // which starts at 6, so CurrentPage becomes 5.
            this.__CurrentPage = --startpage;

            OnDisplaySizeChanged(CurrentPage);
        }


        private void lnkLbl_LinkFirst(object sender, System.EventArgs e)
        {
            this.__CurrentPage = 1;
            OnDisplaySizeChanged(CurrentPage);
        }

        private void BBAPager_SizeChanged(object sender, EventArgs e)
        {
            // Only records the width; labels keep their positions until the next redraw.
            this.CurrentWidth = this.Width;
        }

        private void BBAPager_Load(object sender, EventArgs e)
        {
            CurrentWidth = this.Width;
            // First drawing, made once the host's size is known.
            OnDisplaySizeChanged(CurrentPage);
        }
    }
}
