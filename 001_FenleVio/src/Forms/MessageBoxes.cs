using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;

namespace FenleVio.Forms
{
	/// <summary>
	/// A small modal box that shows a title and up to three lines, kept on top of the trading
	/// windows.
	/// </summary>
	public abstract class LinesMessageBox : Form
	{
		protected readonly FlowLayoutPanel Buttons = new FlowLayoutPanel();

		protected LinesMessageBox(string title, params string[] lines)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = MaximizeBox = false;
			ShowInTaskbar = false;
			TopMost = true;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Font = new Font("Tahoma", 8.25F);

			FlowLayoutPanel body = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(10) };
			foreach (string line in lines)
				if (!string.IsNullOrEmpty(line)) body.Controls.Add(new Label { Text = line, AutoSize = true, MaximumSize = new Size(400, 0), Margin = new Padding(0, 0, 0, 6) });
			Buttons.FlowDirection = FlowDirection.RightToLeft;
			Buttons.AutoSize = true;
			Buttons.Dock = DockStyle.Bottom;
			Controls.Add(body);
			Controls.Add(Buttons);
		}

		protected Button AddButton(string text, DialogResult result)
		{
			Button button = new Button { Text = TranslationManager.Translate("Misc Controls", text), DialogResult = result };
			Buttons.Controls.Add(button);
			return button;
		}
	}

	/// <summary>
	/// An error message with an OK button.
	/// </summary>
	public class ErrorMessageBox : LinesMessageBox
	{
		public ErrorMessageBox(string message) : base(TranslationManager.Translate("Misc Controls", "Error"), message)
		{
			AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
		}
	}

	/// <summary>
	/// A question with Yes and No; ShowDialog answers DialogResult.Yes or No.
	/// </summary>
	public class YesNoMessageBox : LinesMessageBox
	{
		public YesNoMessageBox(string title, string line1, string line2, string line3) : base(title, line1, line2, line3)
		{
			CancelButton = AddButton("No", DialogResult.No);
			AcceptButton = AddButton("Yes", DialogResult.Yes);
		}
	}
}
