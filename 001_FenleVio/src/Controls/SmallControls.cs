using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using FenleVio.Controls.Cloud;

namespace FenleVio.Controls
{
	/// <summary>
	/// One palette colour in the colour scheme manager: its name and a swatch; a click on the
	/// swatch picks a new colour for the palette.
	/// </summary>
	public class ColourChanger : Panel
	{
		/// <summary>
		/// Raised when a whole scheme is applied, so every row shows the palette again.
		/// </summary>
		public static readonly VoidEvent SchemeChanged = new VoidEvent();

		private readonly string member;
		private readonly Label name = new Label();
		private readonly Label swatch = new Label();

		public ColourChanger(string member, Color colour)
		{
			this.member = member;
			Height = 20;
			Dock = DockStyle.Top;
			name.Text = TranslationManager.Translate("Colour Scheme", member);
			name.Dock = DockStyle.Fill;
			name.TextAlign = ContentAlignment.MiddleLeft;
			swatch.Dock = DockStyle.Right;
			swatch.Width = 40;
			swatch.BorderStyle = BorderStyle.FixedSingle;
			swatch.BackColor = colour;
			swatch.Cursor = Cursors.Hand;
			swatch.Click += OnSwatchClick;
			Controls.Add(name);
			Controls.Add(swatch);
			SchemeChanged.EventHandlers += OnSchemeChanged;
		}

		private void OnSchemeChanged()
		{
			swatch.BackColor = Palette.Colour(member);
		}

		private void OnSwatchClick(object sender, EventArgs e)
		{
			using (ColorDialog dialog = new ColorDialog { Color = swatch.BackColor, FullOpen = true })
			{
				if (dialog.ShowDialog() != DialogResult.OK) return;
				swatch.BackColor = dialog.Color;
				Palette.SetColour(member, dialog.Color, true);
			}
		}

		protected override void Dispose(bool disposing)
		{
			SchemeChanged.EventHandlers -= OnSchemeChanged;
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The main menu's "Cloud" entry: share the current profile, stop sharing it, download a
	/// user's shared profile, and open the cloud portal.
	/// </summary>
	public class CloudMenu : FenleVioToolStripMenuItem<LayoutManager>
	{
		public CloudMenu(MainInfoPanel control, LayoutManager layoutManager) : base(layoutManager, TranslationManager.Translate("Main Info Bar Menu", "Cloud"), control)
		{
			ImageKey = "127";
			DropDown.ImageList = IconManager.m_ImageList;
			DropDownItems.Add(new ShareProfileMenuItem(TranslationManager.Translate("Main Info Bar Menu", "Share Profile"), false));
			DropDownItems.Add(new ShareProfileMenuItem(TranslationManager.Translate("Main Info Bar Menu", "Stop Sharing Profile"), true));
			DropDownItems.Add(new DownloadUserCloudMenuItem(TranslationManager.Translate("Main Info Bar Menu", "Download Profile")));
			ToolStripMenuItem portal = new ToolStripMenuItem(TranslationManager.Translate("Main Info Bar Menu", "Cloud Portal"));
			portal.Click += (s, e) => new CloudForm().Show();
			DropDownItems.Add(portal);
		}
	}
}

namespace FenleVio.Controls.RaceTimer
{
	/// <summary>
	/// Edits the race timers of the options: name, seconds the race runs, and whether a sound
	/// plays. The rows are the grid's own (Mono's grid loses a row added to a bound list); each
	/// edit, added or deleted row is written back to the shared list.
	/// </summary>
	public class RaceTimeManager : DataGridView
	{
		private readonly RaceTimeManagerForm.RaceTimeManagerFormOptions options;

		public RaceTimeManager(RaceTimeManagerForm.RaceTimeManagerFormOptions options)
		{
			this.options = options;
			Size = new Size(300, 200);
			AllowUserToAddRows = true;
			AllowUserToDeleteRows = true;
			RowHeadersVisible = false;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			BackgroundColor = Color.White;
			Columns.Add("Name", "Name");
			Columns.Add("Time", "Time");
			Columns.Add(new DataGridViewCheckBoxColumn { Name = "Sound", HeaderText = "Sound" });
			foreach (RaceTimerValue value in options.RaceTimerValues) Rows.Add(value.Name, value.Time, value.Sound);
			CellValueChanged += (sender, e) => Store();
			UserDeletedRow += (sender, e) => Store();
		}

		private void Store()
		{
			options.RaceTimerValues.Clear();
			foreach (DataGridViewRow row in Rows)
			{
				if (row.IsNewRow) continue;
				double time;
				double.TryParse(Convert.ToString(row.Cells[1].Value), out time);
				options.RaceTimerValues.Add(new RaceTimerValue(Convert.ToString(row.Cells[0].Value), time) { Sound = Convert.ToBoolean(row.Cells[2].Value) });
			}
		}
	}
}

namespace FenleVio.Sounds
{
	/// <summary>
	/// One row of the sound manager: the sound's name, whether it is on, its file and a play
	/// button. The empty row stands for a scheme that failed to load.
	/// </summary>
	public class SoundControl : Panel
	{
		private readonly Sound sound;

		public SoundControl() : this(null) { }

		public SoundControl(Sound sound)
		{
			this.sound = sound;
			Height = 22;
			Width = 595;
			Dock = DockStyle.None;
			CheckBox enabled = new CheckBox { Dock = DockStyle.Left, Width = 180, Text = sound == null ? "" : TranslationManager.Translate("Sounds", sound.Name), Checked = sound != null && sound.Enabled, Enabled = sound != null };
			TextBox file = new TextBox { Dock = DockStyle.Fill, Text = sound == null ? "" : sound.SoundFile, Enabled = sound != null };
			Button browse = new Button { Dock = DockStyle.Right, Width = 30, Text = "...", Enabled = sound != null };
			Button play = new Button { Dock = DockStyle.Right, Width = 50, Text = TranslationManager.Translate("Sounds", "Play"), Enabled = sound != null };
			enabled.CheckedChanged += (s, e) => sound.Enabled = enabled.Checked;
			file.TextChanged += (s, e) => sound.SoundFile = file.Text;
			browse.Click += (s, e) =>
			{
				using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Wave files (*.wav)|*.wav" })
					if (dialog.ShowDialog() == DialogResult.OK) file.Text = dialog.FileName;
			};
			play.Click += (s, e) => sound.Play();
			Controls.Add(file);
			Controls.Add(browse);
			Controls.Add(play);
			Controls.Add(enabled);
		}
	}
}

namespace FenleVio.Options
{
	/// <summary>
	/// The grid and ladder menus' race timer entry: opens the race time manager window.
	/// </summary>
	public class RacingTimerMenu : FenleVioToolStripMenuItem<RaceTimerOptions>
	{
		public RacingTimerMenu(RaceTimerOptions options, System.Windows.Forms.Control control) : base(options, TranslationManager.Translate("Main Info Bar Menu", "Race Time Manager"), control)
		{
			ImageKey = "13";
		}

		protected override void OnClick(System.EventArgs e)
		{
			base.OnClick(e);
			Controls.MainInfoPanel panel = Controls.MainInfoPanel.Instance;
			if (panel != null && panel.RaceTimeManagerForm != null)
			{
				panel.RaceTimeManagerForm.HideMe.Value = false;
				panel.RaceTimeManagerForm.BringToFront();
			}
		}
	}
}
