using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls
{
    /// <summary>
    /// The stakes of a grid row (in-grid staking), between its back and lay prices: a back box
    /// over a lay box when lay stakes are kept apart, one box for both sides otherwise. Each
    /// starts from the default stake and staking type of its side.
    /// </summary>
    public class SelectionStaking : UserControl
    {
        public Selection Selection;

        private readonly StakeControl BackStake = new StakeControl();
        private readonly StakeControl LayStake = new StakeControl();

        public SelectionStaking()
        {
            foreach (StakeControl box in new[] { BackStake, LayStake })
            {
                box.BorderStyle = BorderStyle.None;
                box.Font = new Font("Tahoma", 7.5F);
                box.TextAlign = HorizontalAlignment.Center;
                box.MyMarket.EventHandlers += delegate { return Selection == null ? null : Selection.Market; };
                Controls.Add(box);
            }
            ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking.OnChanged.EventHandlers += DoLayout;
            DoLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking.OnChanged.EventHandlers -= DoLayout;
            base.Dispose(disposing);
        }

        private bool Separate => ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking.Value;

        private StakeControl Box(BetTypeEnum betType)
        {
            return betType == BetTypeEnum.L && Separate ? LayStake : BackStake;
        }

        public double GetStake(BetTypeEnum betType)
        {
            return Box(betType).Stake;
        }

        public StakingTypeEnum GetStakeType(BetTypeEnum betType)
        {
            return Box(betType).StakingType.Value;
        }

        /// <summary>
        /// Puts the side's default stake and staking type into its box.
        /// </summary>
        public void OnSetDefaultStakes(BetTypeEnum betType)
        {
            StakeControl box = Box(betType);
            box.StakingType.Value = ApplicationOptionsManager.DefaultStakingOptions.StakeType(betType).Value;
            box.Stake = ApplicationOptionsManager.DefaultStakingOptions.Stake(betType).Value;
        }

        public void DoLayout()
        {
            LayStake.Visible = Separate;
            if (Separate)
            {
                BackStake.SetBounds(1, 1, Width - 2, Height / 2 - 1);
                LayStake.SetBounds(1, Height / 2 + 1, Width - 2, Height - Height / 2 - 2);
            }
            else
            {
                BackStake.SetBounds(1, (Height - BackStake.Height) / 2, Width - 2, BackStake.Height);
            }
            BackStake.BackColor = Palette.Colour("Back Button");
            LayStake.BackColor = Palette.Colour("Lay Button");
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            DoLayout();
        }
    }
}
