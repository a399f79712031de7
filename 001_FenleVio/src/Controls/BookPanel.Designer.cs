using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls;

public partial class BookPanel
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;

    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        lbl_Back = new Label();
        lbl_Lay = new Label();
        lbl_Centre = new Label();
        BackPanel = new Panel();
        LayPanel = new Panel();
        lbl_Book_Lay = new MarketLabels.BookLayLabel();
        lbl_Winners = new MarketLabels.WinnersLabel();
        lbl_Book_Back = new MarketLabels.BookBackLabel();
        lbl_Selections = new MarketLabels.SelectionsLabel();
        BackPanel.SuspendLayout();
        LayPanel.SuspendLayout();
        SuspendLayout();
        // lbl_Back
        lbl_Back.BackColor = Color.LightBlue;
        lbl_Back.Dock = DockStyle.Right;
        lbl_Back.Font = new Font("Tahoma", 8.5F, FontStyle.Bold);
        lbl_Back.Location = new Point(162, 0);
        lbl_Back.Name = "lbl_Back";
        lbl_Back.Padding = new Padding(0, 0, 5, 0);
        lbl_Back.Size = new Size(62, 21);
        lbl_Back.TabIndex = 13;
        lbl_Back.Text = TranslationManager.Translate("", "Back");
        lbl_Back.TextAlign = ContentAlignment.MiddleRight;
        // lbl_Lay
        lbl_Lay.BackColor = Color.LightPink;
        lbl_Lay.Dock = DockStyle.Left;
        lbl_Lay.Font = new Font("Tahoma", 8.5F, FontStyle.Bold);
        lbl_Lay.Location = new Point(0, 0);
        lbl_Lay.Name = "lbl_Lay";
        lbl_Lay.Padding = new Padding(5, 0, 0, 0);
        lbl_Lay.Size = new Size(62, 21);
        lbl_Lay.TabIndex = 14;
        lbl_Lay.Text = TranslationManager.Translate("", "Lay");
        lbl_Lay.TextAlign = ContentAlignment.MiddleLeft;
        // lbl_Centre
        lbl_Centre.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lbl_Centre.BackColor = Color.LightGray;
        lbl_Centre.BorderStyle = BorderStyle.FixedSingle;
        lbl_Centre.Font = new Font("Tahoma", 9.5F, FontStyle.Bold);
        lbl_Centre.Location = new Point(92, 0);
        lbl_Centre.Name = "lbl_Centre";
        lbl_Centre.Size = new Size(287, 23);
        lbl_Centre.TabIndex = 15;
        lbl_Centre.TextAlign = ContentAlignment.MiddleRight;
        // BackPanel
        BackPanel.BackColor = Color.LightBlue;
        BackPanel.BorderStyle = BorderStyle.FixedSingle;
        BackPanel.Controls.Add(lbl_Book_Back);
        BackPanel.Controls.Add(lbl_Back);
        BackPanel.Controls.Add(lbl_Selections);
        BackPanel.Location = new Point(-1, 0);
        BackPanel.Name = "BackPanel";
        BackPanel.Size = new Size(226, 23);
        BackPanel.TabIndex = 18;
        // LayPanel
        LayPanel.BackColor = Color.LightPink;
        LayPanel.BorderStyle = BorderStyle.FixedSingle;
        LayPanel.Controls.Add(lbl_Book_Lay);
        LayPanel.Controls.Add(lbl_Lay);
        LayPanel.Controls.Add(lbl_Winners);
        LayPanel.Location = new Point(236, 0);
        LayPanel.Name = "LayPanel";
        LayPanel.Size = new Size(226, 23);
        LayPanel.TabIndex = 19;
        // lbl_Book_Lay
        lbl_Book_Lay.AutoSize = true;
        lbl_Book_Lay.BackColor = Color.LightPink;
        lbl_Book_Lay.Dock = DockStyle.Left;
        lbl_Book_Lay.Font = new Font("Tahoma", 8.5F);
        lbl_Book_Lay.Location = new Point(62, 0);
        lbl_Book_Lay.Name = "lbl_Book_Lay";
        lbl_Book_Lay.Padding = new Padding(0, 1, 0, 0);
        lbl_Book_Lay.Size = new Size(40, 15);
        lbl_Book_Lay.TabIndex = 17;
        lbl_Book_Lay.Text = "100%";
        lbl_Book_Lay.TextAlign = ContentAlignment.MiddleCenter;
        // lbl_Winners
        lbl_Winners.BackColor = Color.LightPink;
        lbl_Winners.Dock = DockStyle.Fill;
        lbl_Winners.Font = new Font("Tahoma", 8.5F);
        lbl_Winners.Location = new Point(0, 0);
        lbl_Winners.Name = "lbl_Winners";
        lbl_Winners.Size = new Size(224, 21);
        lbl_Winners.TabIndex = 12;
        lbl_Winners.Text = "Winners 4";
        lbl_Winners.TextAlign = ContentAlignment.MiddleRight;
        // lbl_Book_Back
        lbl_Book_Back.AutoSize = true;
        lbl_Book_Back.BackColor = Color.LightBlue;
        lbl_Book_Back.Dock = DockStyle.Right;
        lbl_Book_Back.Font = new Font("Tahoma", 8.5F);
        lbl_Book_Back.Location = new Point(111, 0);
        lbl_Book_Back.Margin = new Padding(0);
        lbl_Book_Back.Name = "lbl_Book_Back";
        lbl_Book_Back.Padding = new Padding(0, 1, 0, 0);
        lbl_Book_Back.Size = new Size(51, 15);
        lbl_Book_Back.TabIndex = 16;
        lbl_Book_Back.Text = "400.9%";
        lbl_Book_Back.TextAlign = ContentAlignment.MiddleCenter;
        // lbl_Selections
        lbl_Selections.AutoEllipsis = true;
        lbl_Selections.BackColor = Color.LightBlue;
        lbl_Selections.Dock = DockStyle.Fill;
        lbl_Selections.Font = new Font("Tahoma", 8.5F);
        lbl_Selections.Location = new Point(0, 0);
        lbl_Selections.Name = "lbl_Selections";
        lbl_Selections.Size = new Size(224, 21);
        lbl_Selections.TabIndex = 11;
        lbl_Selections.Tag = "";
        lbl_Selections.Text = "Selections: 123 (123)";
        lbl_Selections.TextAlign = ContentAlignment.MiddleLeft;
        // BookPanel
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.Transparent;
        Controls.Add(LayPanel);
        Controls.Add(BackPanel);
        Controls.Add(lbl_Centre);
        Name = "BookPanel";
        Size = new Size(464, 21);
        BackPanel.ResumeLayout(false);
        BackPanel.PerformLayout();
        LayPanel.ResumeLayout(false);
        LayPanel.PerformLayout();
        ResumeLayout(false);
    }

    #endregion
    public MarketLabels.BookLayLabel lbl_Book_Lay;
    public MarketLabels.BookBackLabel lbl_Book_Back;
    public MarketLabels.WinnersLabel lbl_Winners;
    public MarketLabels.SelectionsLabel lbl_Selections;
    public System.Windows.Forms.Label lbl_Back;
    public System.Windows.Forms.Label lbl_Lay;
    public System.Windows.Forms.Label lbl_Centre;
    private System.Windows.Forms.Panel BackPanel;
    private System.Windows.Forms.Panel LayPanel;
}
