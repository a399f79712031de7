/*
 * Keeps preset amount lists for each staking kind, in two groups: general lists and per-button
 * lists. SetObject copies another instance's values into this one. The general lists are always
 * replaced, but a button list is replaced only when the source supplies exactly 20 entries. The
 * static lookups pick a list by staking type from the instance reached through
 * ApplicationOptionsManager.DefaultStakes, with Payout sharing the liability lists and Exposure
 * sharing the stake lists.
 */
using System;
using System.Collections.Generic;

namespace FenleVio.Controls
{
    public class DefaultStakes : Options.ObjectOptions<DefaultStakes>
    {
        /// <summary>
        /// These four lists are read by StakeList, which sorts them in place.
        /// </summary>
        public List<Double> Stakes = new List<Double>();
        public List<Double> Liabilities = new List<Double>();
        public List<Double> TickProfits = new List<Double>();
        public List<Double> BookProfits = new List<Double>();
        /// <summary>
        /// These lists are read by ButtonStakeList and are only replaced by SetObject from a source
        /// with 20 entries.
        /// </summary>
        public List<Double> StakesButton = new List<Double>();
        public List<Double> LiabilitiesButton = new List<Double>();
        public List<Double> TickProfitsButton = new List<Double>();
        public List<Double> BookProfitsButton = new List<Double>();
        public List<EnhancedStaking> EnhancedButton = new List<EnhancedStaking>();

        protected override DefaultStakes NewObjectOptions()
        {
            return new DefaultStakes();
        }

        /// <summary>
        /// obj must be a DefaultStakes, since the as cast gives null for any other object and every
        /// later line reads from it.
        /// </summary>
        protected override void SetObject(object obj)
        {
            var newStakes = obj as DefaultStakes;

            // Clearing first makes the copy a replacement rather than an append, so an empty
            // source list leaves the matching list empty.
            Stakes.Clear();
            Liabilities.Clear();
            TickProfits.Clear();
            BookProfits.Clear();

            Stakes.AddRange(newStakes.Stakes);
            Liabilities.AddRange(newStakes.Liabilities);
            TickProfits.AddRange(newStakes.TickProfits);
            BookProfits.AddRange(newStakes.BookProfits);

            // A source with any other count, such as 19 or 0 entries, leaves the current contents
            // of that button list unchanged.
            if (newStakes.EnhancedButton.Count == 20)
            {
                EnhancedButton.Clear();
                EnhancedButton.AddRange(newStakes.EnhancedButton);
            }
            if (newStakes.StakesButton.Count == 20)
            {
                StakesButton.Clear();
                StakesButton.AddRange(newStakes.StakesButton);
            }
            if (newStakes.LiabilitiesButton.Count == 20)
            {
                LiabilitiesButton.Clear();
                LiabilitiesButton.AddRange(newStakes.LiabilitiesButton);
            }
            if (newStakes.TickProfitsButton.Count == 20)
            {
                TickProfitsButton.Clear();
                TickProfitsButton.AddRange(newStakes.TickProfitsButton);
            }
            if (newStakes.BookProfitsButton.Count == 20)
            {
                BookProfitsButton.Clear();
                BookProfitsButton.AddRange(newStakes.BookProfitsButton);
            }


        }

        /// <summary>
        /// Returns the shared list itself rather than a copy, so callers see and affect the stored
        /// values.
        /// </summary>
        public static List<Double> StakeList(Options.StakingTypeEnum type)
        {
            List<Double> stakeList = null;
            if (type == Options.StakingTypeEnum.Stake)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.Stakes;

            if (type == Options.StakingTypeEnum.Liability)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.Liabilities;

            if (type == Options.StakingTypeEnum.Book_Profit)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.BookProfits;

            if (type == Options.StakingTypeEnum.Tick_Profit)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.TickProfits;

            // Payout reuses the liability list and Exposure reuses the stake list, as they have no
            // lists of their own.
            if (type == Options.StakingTypeEnum.Payout)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.Liabilities;

            if (type == Options.StakingTypeEnum.Exposure)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.Stakes;

            // Sorting in place changes the stored order too, for example [5, 2, 10] becomes [2, 5,
            // 10] for every holder of the list.
            stakeList.Sort();

            return stakeList;
        }

        /// <summary>
        /// Uses the same type mapping as StakeList but does not sort, so buttons keep their stored
        /// order.
        /// </summary>
        public static List<Double> ButtonStakeList(Options.StakingTypeEnum type)
        {
            List<Double> stakeList = null;
            if (type == Options.StakingTypeEnum.Stake)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.StakesButton;

            if (type == Options.StakingTypeEnum.Liability)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.LiabilitiesButton;

            if (type == Options.StakingTypeEnum.Book_Profit)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.BookProfitsButton;

            if (type == Options.StakingTypeEnum.Tick_Profit)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.TickProfitsButton;

            if (type == Options.StakingTypeEnum.Payout)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.LiabilitiesButton;

            if (type == Options.StakingTypeEnum.Exposure)
                stakeList = Options.ApplicationOptionsManager.DefaultStakes.StakesButton;

            return stakeList;
        }
    }
}
