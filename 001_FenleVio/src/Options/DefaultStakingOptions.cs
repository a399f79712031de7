using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Options
{
    /// <summary>
    /// The stake a new bet starts with, and how it is meant (stake, liability, ...). Lay bets use
    /// the back settings unless separate lay staking is on. Also the Matchbook commission settings.
    /// </summary>
    public class DefaultStakingOptions : ObjectOptions<DefaultStakingOptions>
    {
        public enum MatchbookCommissionTypeEnum
        {
            NET_Win,
            Standard
        }

        public EnhancedType<double> BackStake = new EnhancedType<double>(2.0);
        public EnhancedType<StakingTypeEnum> BackType = new EnhancedType<StakingTypeEnum>(StakingTypeEnum.Stake);
        public EnhancedType<double> LayStake = new EnhancedType<double>(2.0);
        public EnhancedType<StakingTypeEnum> LayType = new EnhancedType<StakingTypeEnum>(StakingTypeEnum.Stake);
        public BOOL UseSeparateLayStaking = new BOOL(false);

        public EnhancedType<MatchbookCommissionTypeEnum> MatchbookCommissionType = new EnhancedType<MatchbookCommissionTypeEnum>(MatchbookCommissionTypeEnum.NET_Win);
        /// <summary>
        /// Percentages.
        /// </summary>
        public EnhancedType<double> MatchbookStandardComissionRate = new EnhancedType<double>(0);
        public EnhancedType<double> MatchbookAsianComissionRate = new EnhancedType<double>(0);

        protected override DefaultStakingOptions NewObjectOptions()
        {
            return new DefaultStakingOptions();
        }

        protected override void SetObject(object obj)
        {
            DefaultStakingOptions options = obj as DefaultStakingOptions;
            BackStake.Value = options.BackStake.Value;
            BackType.Value = options.BackType.Value;
            LayStake.Value = options.LayStake.Value;
            LayType.Value = options.LayType.Value;
            UseSeparateLayStaking.Value = options.UseSeparateLayStaking.Value;
            MatchbookCommissionType.Value = options.MatchbookCommissionType.Value;
            MatchbookStandardComissionRate.Value = options.MatchbookStandardComissionRate.Value;
            MatchbookAsianComissionRate.Value = options.MatchbookAsianComissionRate.Value;
        }

        /// <summary>
        /// The default stake for a bet of the given type.
        /// </summary>
        public EnhancedType<double> Stake(BetTypeEnum betType)
        {
            return betType == BetTypeEnum.L && UseSeparateLayStaking.Value ? LayStake : BackStake;
        }

        /// <summary>
        /// How the default stake of a bet of the given type is meant.
        /// </summary>
        public EnhancedType<StakingTypeEnum> StakeType(BetTypeEnum betType)
        {
            return betType == BetTypeEnum.L && UseSeparateLayStaking.Value ? LayType : BackType;
        }
    }
}
