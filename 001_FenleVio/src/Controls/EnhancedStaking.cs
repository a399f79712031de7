/*
 * Holds a stake amount and the staking type it applies to; the parameterless constructor leaves
 * both at defaults.
 */
using FenleVio.Options;

namespace FenleVio.Controls
{
    public class EnhancedStaking
    {
        public EnhancedStaking() { }
        public EnhancedStaking(double price, StakingTypeEnum stakingType)
        {
            this.Stake = price;
            this.StakingType = stakingType;
        }

        public double Stake;
        public StakingTypeEnum StakingType;
    }
}
