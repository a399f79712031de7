/*
 * A WinForms user control that shows one pending conditional bet as selection, condition, odds and
 * stake labels, with a clickable cancel image. The three-argument constructor stores the bet,
 * layout manager and display options, builds the child controls and loads the cancel image.
 * DoLayout passes the control to ConditionalBetCommands.SetData, which can reach the label text
 * through the string properties, and then places the children for one of four layout types.
 * Clicking the image passes the control to the same commands object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;

namespace FenleVio.Controls.PendingBets.StopEntry;

public class ConditionalBetControl : UserControl, ConditionalBetView, BetControlView
{
	/// <summary>
	/// The same commands object is used by DoLayout and by the cancel click, each time with this
	/// control as the argument.
	/// </summary>
	private ConditionalBetCommands conditionalBetCommands = new ConditionalBetCommands();

	protected readonly LayoutManager layoutManager;

	protected readonly PendingBetsControl.PendingBetsControlDisplayOptions displayOptions;

	private IContainer components;

	private Label conditionalLabel;

	private PictureBox pictureBox1;

	private Label selectionLabel;

	private Label stakeLabel;

	private Label oddsLabel;

	public ConditionalBet Bet { get; set; }

	public string SelectionLabel
	{
		get
		{
			return selectionLabel.Text;
		}
		set
		{
			selectionLabel.Text = value;
		}
	}

	public string OddsLabel
	{
		get
		{
			return oddsLabel.Text;
		}
		set
		{
			oddsLabel.Text = value;
		}
	}

	public string StakeLabel
	{
		get
		{
			return stakeLabel.Text;
		}
		set
		{
			stakeLabel.Text = value;
		}
	}

	/// <summary>
	/// A control with no bet reports itself as cancelled.
	/// </summary>
	public bool Cancelled
	{
		get
		{
			if (Bet != null)
			{
				return Bet.Cancelled;
			}
			return true;
		}
	}

	public string ConditionalLabel
	{
		get
		{
			return conditionalLabel.Text;
		}
		set
		{
			conditionalLabel.Text = value;
		}
	}

	/// <summary>
	/// Unlike Cancelled, this throws when Bet is null.
	/// </summary>
	public PendingBetTypeEnum PendingBetType => Bet.PendingBetType;

	/// <summary>
	/// Leaves Bet, layoutManager and displayOptions null, so DoLayout does nothing until Bet is
	/// set.
	/// </summary>
	public ConditionalBetControl()
	{
		InitializeComponent();
	}

	public ConditionalBetControl(LayoutManager layoutManager, PendingBetsControl.PendingBetsControlDisplayOptions displayOptions, ConditionalBet conditioanlBet)
	{
		Bet = conditioanlBet;
		this.layoutManager = layoutManager;
		this.displayOptions = displayOptions;
		InitializeComponent();
		base.DoubleBuffered = true;
		// The backslash path is converted to the platform separator. The image is copied into a
		// new Bitmap and the loaded original disposed, so the image file is not held open by the
		// PictureBox.
		Image image = Image.FromFile((frmMain.ImageDir + "Bet Control\\Cancel_X.bmp").Replace('\\', System.IO.Path.DirectorySeparatorChar));
		pictureBox1.Image = new Bitmap(image);
		image.Dispose();
	}

	public void DoLayout()
	{
		// A missing or expired bet gets no layout pass, and the controls keep their previous
		// positions.
		if (Bet != null && !Bet.Expired)
		{
			SuspendLayout();
			try
			{
				// Each of the four Layout methods sets base.Size, which replaces this width. The
				// width only remains if the layout type is none of the four.
				base.Width = layoutManager.ControlWidth(displayOptions.LayoutType);
				conditionalBetCommands.SetData(this);
				switch (displayOptions.LayoutType)
				{
				case LayoutManager.BetLayoutTypeEnum.List:
					LayoutList();
					break;
				case LayoutManager.BetLayoutTypeEnum.Standard:
					LayoutStandard();
					break;
				case LayoutManager.BetLayoutTypeEnum.Slim:
					LayoutSlim();
					break;
				case LayoutManager.BetLayoutTypeEnum.Ultra_Slim:
					LayoutUltraSlim();
					break;
				}
			}
			catch (Exception ex)
			{
				ErrorManager.LogException(this, "DoLayout()", ex);
			}
			// ResumeLayout is placed after the catch, so it runs even when a layout step throws
			// and the exception is logged.
			ResumeLayout();
		}
	}

	private void LayoutList()
	{
		base.Size = new Size(593, 30);
		pictureBox1.Location = new Point(0, 8);
		selectionLabel.Location = new Point(16, 3);
		selectionLabel.Size = new Size(146, 24);
		conditionalLabel.Location = new Point(172, 3);
		conditionalLabel.Size = new Size(78, 24);
		oddsLabel.Location = new Point(459, 3);
		oddsLabel.Size = new Size(49, 21);
		stakeLabel.Location = new Point(528, 3);
		stakeLabel.Size = new Size(62, 21);
	}

	private void LayoutStandard()
	{
		base.Size = new Size(397, 30);
		pictureBox1.Location = new Point(0, 8);
		selectionLabel.Location = new Point(16, 3);
		selectionLabel.Size = new Size(146, 24);
		conditionalLabel.Location = new Point(162, 5);
		conditionalLabel.Size = new Size(78, 24);
		oddsLabel.Location = new Point(280, 3);
		oddsLabel.Size = new Size(49, 21);
		stakeLabel.Location = new Point(332, 3);
		stakeLabel.Size = new Size(62, 21);
	}

	/// <summary>
	/// A two-row layout, 47 pixels high. Selection, odds and stake sit on the top row, and the
	/// cancel image and condition label sit below.
	/// </summary>
	private void LayoutSlim()
	{
		base.Size = new Size(277, 47);
		selectionLabel.Location = new Point(3, 1);
		selectionLabel.Size = new Size(157, 21);
		oddsLabel.Location = new Point(169, 3);
		oddsLabel.Size = new Size(49, 21);
		stakeLabel.Location = new Point(214, 3);
		stakeLabel.Size = new Size(59, 21);
		pictureBox1.Location = new Point(0, 25);
		conditionalLabel.Location = new Point(20, 22);
		conditionalLabel.Size = new Size(146, 24);
	}

	private void LayoutUltraSlim()
	{
		base.Size = new Size(224, 47);
		selectionLabel.Location = new Point(3, 1);
		selectionLabel.Size = new Size(107, 21);
		// With UsePrice, the odds label is 36 wide at x 129 and ends at 165. Otherwise it is 54
		// wide at x 116 and ends at 170.
		oddsLabel.Location = (Bet.UsePrice ? new Point(129, 3) : new Point(116, 3));
		oddsLabel.Size = (Bet.UsePrice ? new Size(36, 21) : new Size(54, 21));
		stakeLabel.Location = new Point(167, 3);
		stakeLabel.Size = new Size(53, 21);
		pictureBox1.Location = new Point(0, 25);
		conditionalLabel.Location = new Point(20, 22);
		conditionalLabel.Size = new Size(146, 21);
	}

	private void pictureBox1_Click(object sender, EventArgs e)
	{
		conditionalBetCommands.CancelButtonClicked(this);
	}

	/// <summary>
	/// Cancels the bet itself, so Bet must be non-null here.
	/// </summary>
	public void CleanUp()
	{
		Bet.CancelBet();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.conditionalLabel = new System.Windows.Forms.Label();
		this.pictureBox1 = new System.Windows.Forms.PictureBox();
		this.selectionLabel = new System.Windows.Forms.Label();
		this.stakeLabel = new System.Windows.Forms.Label();
		this.oddsLabel = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
		this.SuspendLayout();
		// 
		// conditionalLabel
		// 
		this.conditionalLabel.Location = new System.Drawing.Point(20, 37);
		this.conditionalLabel.Name = "conditionalLabel";
		this.conditionalLabel.Size = new System.Drawing.Size(146, 24);
		this.conditionalLabel.TabIndex = 0;
		this.conditionalLabel.Text = "label1";
		this.conditionalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// pictureBox1
		// 
		this.pictureBox1.Location = new System.Drawing.Point(0, 40);
		this.pictureBox1.Name = "pictureBox1";
		this.pictureBox1.Size = new System.Drawing.Size(14, 14);
		this.pictureBox1.TabIndex = 1;
		this.pictureBox1.TabStop = false;
		this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
		// 
		// selectionLabel
		// 
		this.selectionLabel.Location = new System.Drawing.Point(3, 3);
		this.selectionLabel.Name = "selectionLabel";
		this.selectionLabel.Size = new System.Drawing.Size(107, 24);
		this.selectionLabel.TabIndex = 2;
		this.selectionLabel.Text = "label1";
		this.selectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// stakeLabel
		// 
		this.stakeLabel.Location = new System.Drawing.Point(176, 5);
		this.stakeLabel.Name = "stakeLabel";
		this.stakeLabel.Size = new System.Drawing.Size(48, 24);
		this.stakeLabel.TabIndex = 3;
		this.stakeLabel.Text = "label1";
		this.stakeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// oddsLabel
		// 
		this.oddsLabel.Location = new System.Drawing.Point(116, 5);
		this.oddsLabel.Name = "oddsLabel";
		this.oddsLabel.Size = new System.Drawing.Size(54, 24);
		this.oddsLabel.TabIndex = 4;
		this.oddsLabel.Text = "label1";
		this.oddsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// ConditionalBetControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.Controls.Add(this.oddsLabel);
		this.Controls.Add(this.stakeLabel);
		this.Controls.Add(this.selectionLabel);
		this.Controls.Add(this.pictureBox1);
		this.Controls.Add(this.conditionalLabel);
		this.Name = "ConditionalBetControl";
		this.Size = new System.Drawing.Size(224, 67);
		((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
		this.ResumeLayout(false);

	}

	/// <summary>
	/// Explicit implementations forward to the control's own Top and Height, so code that holds a
	/// BetControlView can stack the rows.
	/// </summary>
	int BetControlView.Top
	{
		get
		{
			return base.Top;
		}
		set
		{
			base.Top = value;
		}
	}

	int BetControlView.Height
	{
		get
		{
			return base.Height;
		}
		set
		{
			base.Height = value;
		}
	}
}
