/*
 * Holds a stake amount together with the staking type that says how that amount should be read.
 */
namespace FenleVio.Controls.InRunning
{
    using FenleVio.Options;

    public class StakeButtonValue
    {
        public StakingTypeEnum StakingType { get; set; }

        public double Stake { get; set; }

        public StakeButtonValue() { }

        public StakeButtonValue(double Stake, StakingTypeEnum StakingType)
        {
            this.Stake = Stake;
            this.StakingType = StakingType;
        }
    }
}
