/*
 * A market strip showing selections and winners on a back panel and book percentages on a lay
 * panel. SetMarket sets visibility, SDM and the text labels, SetMarketPrices refreshes only the
 * book labels, and OnResize splits the width around LadderToolBar.RequiredWidth.
 */
using System;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls;

public partial class BookPanel : UserControl
{
    public BookPanel()
    {
        InitializeComponent();
    }

    public void SetMarket(Market market, bool show_book, SelectionDisplayManager SDM)
    {
        Visible = show_book;
        lbl_Selections.Set_SelectionDisplayManager(SDM);
        lbl_Selections.Update(market);
        lbl_Winners.Update(market);
    }

    public void SetMarketPrices(Market market)
    {
        lbl_Book_Back.Update(market);
        lbl_Book_Lay.Update(market);
    }

    public void DisplayChange(Market market)
    {
        lbl_Selections.Update(market);
    }

    public void ClearLabels()
    {
        lbl_Selections.Text = "";
        lbl_Winners.Text = "";
        lbl_Winners.Text = "";
        lbl_Book_Back.Text = "";
        lbl_Book_Lay.Text = "";
    }

    protected override void OnResize(EventArgs e)
    {
        int book_width = LadderToolBar.RequiredWidth;

        // For example, Width 464 and book_width 20 give BackPanel (464-20-13)/2+2 = 217, LayPanel
        // 217+1+20 = 238, and LayPanel.Left 464-238+2 = 228, which leaves a gap between the panels
        // for lbl_Centre.
        BackPanel.Width = ((Width - book_width) - 13) / 2 + 2;
        LayPanel.Width = BackPanel.Width + 1 + book_width;

        LayPanel.Left = Width - LayPanel.Width + 2;

        base.OnResize(e);
    }
}
