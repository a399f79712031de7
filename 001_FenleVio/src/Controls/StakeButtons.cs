using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Controls
{
    /// <summary>
    /// Buttons above or below a ladder that put a preset amount into its stake box: the preset
    /// buttons of the box's staking type, or the custom set, where each button has its own
    /// staking type. The button of the amount in the box shows bold.
    /// </summary>
    public class StakeButtons : Panel, IDoLayout
    {
        private const int Columns = 5;
        private const int ButtonCount = 10;

        private readonly StakeControl StakeBox;
        private readonly List<Button> Buttons = new List<Button>();

        public StakeButtons(StakeControl stakeBox)
        {
            StakeBox = stakeBox;
            DoubleBuffered = true;
            Dock = DockStyle.Top;
            for (int i = 0; i < ButtonCount; i++)
            {
                int slot = i;
                Button button = new Button { FlatStyle = FlatStyle.Flat, Margin = new Padding(0) };
                button.FlatAppearance.BorderColor = Color.DimGray;
                button.Click += delegate { OnButtonClick(slot); };
                Buttons.Add(button);
                Controls.Add(button);
            }
            StakeBox.StakingType.OnChanged.EventHandlers += DoLayout;
            StakeBox.TextChanged += delegate { SetFonts(); };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) StakeBox.StakingType.OnChanged.EventHandlers -= DoLayout;
            base.Dispose(disposing);
        }

        private LadderOptions Options => Parent is Ladder ? (Parent as Ladder).Options : ApplicationOptionsManager.LadderOptions;

        private bool Custom => Options.StakeButtonType.Value == LadderOptions.StakeButtonTypeEnum.Custom;

        private EnhancedStaking Slot(int slot)
        {
            if (Custom)
            {
                List<EnhancedStaking> custom = ApplicationOptionsManager.DefaultStakes.EnhancedButton;
                return slot < custom.Count ? custom[slot] : null;
            }
            List<double> stakes = DefaultStakes.ButtonStakeList(StakeBox.StakingType.Value);
            return stakes != null && slot < stakes.Count ? new EnhancedStaking(stakes[slot], StakeBox.StakingType.Value) : null;
        }

        private void OnButtonClick(int slot)
        {
            EnhancedStaking staking = Slot(slot);
            if (staking == null) return;
            if (Custom) StakeBox.StakingType.Value = staking.StakingType;
            StakeBox.Stake = staking.Stake;
        }

        private static string PaletteName(StakingTypeEnum type)
        {
            switch (type)
            {
                case StakingTypeEnum.Book_Profit: return "Book";
                default: return type.ToString();
            }
        }

        public void DoLayout()
        {
            LadderOptions options = Options;
            Visible = options.StakeButtons.Value != LadderOptions.StakeButtonsEnum.Off;
            Dock = options.StakeButtons.Value == LadderOptions.StakeButtonsEnum.Bottom ? DockStyle.Bottom : DockStyle.Top;
            int rowHeight = options.StakeButtonStandardFont.Height + 6;
            int rows = (ButtonCount + Columns - 1) / Columns;
            Height = Visible ? rows * rowHeight : 0;
            int width = Math.Max(1, Width / Columns);
            for (int i = 0; i < Buttons.Count; i++)
            {
                EnhancedStaking staking = Slot(i);
                Button button = Buttons[i];
                button.SetBounds(i % Columns * width, i / Columns * rowHeight, i % Columns == Columns - 1 ? Width - (Columns - 1) * width : width, rowHeight);
                button.Text = staking == null ? "" : TranslationManager.DecimalDisplay(staking.Stake, false);
                button.Enabled = staking != null;
                StakingTypeEnum type = staking == null ? StakeBox.StakingType.Value : staking.StakingType;
                button.BackColor = Palette.Colour("Stake Button - " + PaletteName(type) + (i % 2 == 0 ? " 1" : " 2"));
            }
            SetFonts();
        }

        private void SetFonts()
        {
            LadderOptions options = Options;
            for (int i = 0; i < Buttons.Count; i++)
            {
                EnhancedStaking staking = Slot(i);
                Buttons[i].Font = staking != null && staking.Stake == StakeBox.Stake && staking.StakingType == StakeBox.StakingType.Value ? options.StakeButtonBoldFont : options.StakeButtonStandardFont;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Buttons.Count > 0) DoLayout();
        }
    }
}
