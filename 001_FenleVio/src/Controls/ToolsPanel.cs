using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls
{
    /// <summary>
    /// The body of Staking &amp; Tools: the default back stake (and lay stake when kept apart) with
    /// their staking types, then the bet tools (fill or kill, tick offset, stop loss), each with
    /// its on/off box and number; inactive tools show only when the option says so.
    /// </summary>
    public class ToolsPanel : Panel
    {
        private const int RowHeight = 24;

        private readonly LayoutManager LayoutManager;
        private readonly StakeRow BackRow;
        private readonly StakeRow LayRow;
        private readonly List<ToolRow> ToolRows = new List<ToolRow>();

        public ToolsPanel(LayoutManager layoutManager)
        {
            LayoutManager = layoutManager;
            DoubleBuffered = true;
            Width = 240;
            Controls.Add(BackRow = new StakeRow(BetTypeEnum.B));
            Controls.Add(LayRow = new StakeRow(BetTypeEnum.L));
            BetToolsOptions tools = ApplicationOptionsManager.BetToolsOptions;
            ToolRows.Add(new ToolRow(TranslationManager.Translate("Staking and Tools", "Fill or Kill"), tools.FillOrKillOptions.Active, tools.FillOrKillOptions.seconds, ApplicationOptionsManager.BetToolsDropListOptions.FillOrKill));
            ToolRows.Add(new ToolRow(TranslationManager.Translate("Staking and Tools", "Tick Offset"), tools.TickOffsetOptions.Active, tools.TickOffsetOptions.ticks, ApplicationOptionsManager.BetToolsDropListOptions.TickOffset));
            ToolRows.Add(new ToolRow(TranslationManager.Translate("Staking and Tools", "Stop Loss"), tools.StopLossOptions.Active, tools.StopLossOptions.StopLossTicks, ApplicationOptionsManager.BetToolsDropListOptions.StopLoss));
            foreach (ToolRow row in ToolRows)
            {
                Controls.Add(row);
                row.Active.OnChanged.EventHandlers += DoLayout;
            }
            ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking.OnChanged.EventHandlers += DoLayout;
            tools.ShowInactiveTools.OnChanged.EventHandlers += DoLayout;
            DoLayout();
        }

        /// <summary>
        /// Stacks the rows shown and fits the height to them.
        /// </summary>
        public void DoLayout()
        {
            SuspendLayout();
            int top = 0;
            BackColor = Palette.Colour("Control Back Color");
            LayRow.Visible = ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking.Value;
            BackRow.SetBounds(0, top, Width, RowHeight);
            top += RowHeight;
            if (LayRow.Visible)
            {
                LayRow.SetBounds(0, top, Width, RowHeight);
                top += RowHeight;
            }
            foreach (ToolRow row in ToolRows)
            {
                row.Visible = row.Active.Value || ApplicationOptionsManager.BetToolsOptions.ShowInactiveTools.Value;
                if (!row.Visible) continue;
                row.SetBounds(0, top, Width, RowHeight);
                top += RowHeight;
            }
            ResumeLayout();
            Height = top;
        }

        /// <summary>
        /// A side's default stake and staking type.
        /// </summary>
        private class StakeRow : Panel
        {
            private readonly BetTypeEnum BetType;
            private readonly Label Caption = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            private readonly StakeControl Stake = new StakeControl { Dock = DockStyle.Right, Width = 60 };
            private readonly ComboBox StakingType = new ComboBox { Dock = DockStyle.Right, Width = 90, DropDownStyle = ComboBoxStyle.DropDownList };

            public StakeRow(BetTypeEnum betType)
            {
                BetType = betType;
                Caption.Text = TranslationManager.Translate("Staking and Tools", betType == BetTypeEnum.B ? (ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking.Value ? "Back Stake" : "Stake") : "Lay Stake");
                foreach (StakingTypeEnum type in Enum.GetValues(typeof(StakingTypeEnum))) StakingType.Items.Add(TranslationManager.Translate("Staking and Tools", type.ToString().Replace('_', ' ')));
                Controls.Add(Caption);
                Controls.Add(StakingType);
                Controls.Add(Stake);
                ShowOption();
                Stake.OnStakeChange.EventHandlers += delegate { if (Stake.ValidStake) ApplicationOptionsManager.DefaultStakingOptions.Stake(BetType).Value = Stake.Stake; };
                StakingType.SelectedIndexChanged += delegate { ApplicationOptionsManager.DefaultStakingOptions.StakeType(BetType).Value = (StakingTypeEnum)StakingType.SelectedIndex; };
                ApplicationOptionsManager.DefaultStakingOptions.StakeType(BetType).OnChanged.EventHandlers += ShowOption;
            }

            private void ShowOption()
            {
                if (!Stake.Focused) Stake.Stake = ApplicationOptionsManager.DefaultStakingOptions.Stake(BetType).Value;
                StakingType.SelectedIndex = (int)ApplicationOptionsManager.DefaultStakingOptions.StakeType(BetType).Value;
            }
        }

        /// <summary>
        /// A bet tool: on or off, and its seconds or ticks from the tool's list.
        /// </summary>
        private class ToolRow : Panel
        {
            public readonly BOOL Active;
            private readonly EnhancedType<int> Number;
            private readonly CheckBox ActiveBox = new CheckBox { Dock = DockStyle.Fill };
            private readonly ComboBox NumberBox = new ComboBox { Dock = DockStyle.Right, Width = 60, DropDownStyle = ComboBoxStyle.DropDownList };
            private readonly List<int> Choices;

            public ToolRow(string text, BOOL active, EnhancedType<int> number, List<int> choices)
            {
                Active = active;
                Number = number;
                Choices = choices;
                ActiveBox.Text = text;
                foreach (int choice in choices) NumberBox.Items.Add(choice);
                Controls.Add(ActiveBox);
                Controls.Add(NumberBox);
                ShowOption();
                ActiveBox.CheckedChanged += delegate { Active.Value = ActiveBox.Checked; };
                NumberBox.SelectedIndexChanged += delegate { if (NumberBox.SelectedIndex >= 0) Number.Value = Choices[NumberBox.SelectedIndex]; };
                Active.OnChanged.EventHandlers += ShowOption;
                Number.OnChanged.EventHandlers += ShowOption;
            }

            private void ShowOption()
            {
                ActiveBox.Checked = Active.Value;
                NumberBox.SelectedIndex = Choices.IndexOf(Number.Value);
            }
        }
    }
}
