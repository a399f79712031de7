/*
 * Parses text describing withdrawn runners into objects. RemovedRunnerList splits the text on ';'
 * and passes each piece to the private constructor, which reads the name, withdrawal time and
 * reduction factor from ','-separated fields. Display properties format these values, and
 * CompareTo orders runners by name.
 */
using System;
using System.Collections.Generic;

using BetfairAPI.TaskBase;

namespace BetfairAPI.DataTypes
{
    public class RemovedRunner : IComparable<RemovedRunner>
    {
        public readonly string RunnerName;
        public readonly double ReductionFactor;
        public readonly DateTime WithdrawelTime;

        /// <summary>
        /// Private, so instances come only from RemovedRunnerList. The cursor k is passed by ref,
        /// so successive NextField calls read successive fields, and the input must follow the
        /// order name, time, factor.
        /// </summary>
        RemovedRunner (string removed_runner)
        {
            int k = -1;
            RunnerName = BetfairAPITask.NextField(removed_runner, ',', ref k);
            // Dots become colons before parsing, so a time written with dots can be read.
            WithdrawelTime = Convert.ToDateTime(BetfairAPITask.NextField(removed_runner, ',', ref k).Replace('.', ':'));
            ReductionFactor = BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(removed_runner, ',', ref k));
        }

        public string ReductionFactorDisplay
        {
            get
            {
                // Rounds to one decimal, e.g. 12.34 gives "12.3%".
                return Math.Round(ReductionFactor, 1) + "%";
            }
        }

        public string WithdrawelTimeDisplay
        {
            get
            {
                return WithdrawelTime.ToLocalTime().ToString("HH:mm");
            }
        }

        public static List<RemovedRunner> RemovedRunnerList (string removedRunners)
        {
            // Null input yields null, but an empty string yields an empty list.
            if (removedRunners == null) return null;
            var list = new List<RemovedRunner>();
            int i = -1;
            if (removedRunners != null
                && removedRunners != "")
            {
                // NextField advances i, and the loop stops once i reaches the last character
                // index.
                while (i < removedRunners.Length - 1)
                {
                    list.Add(new RemovedRunner(BetfairAPITask.NextField(removedRunners, ';', ref i)));
                }
            }
            return list;
        }

        public int CompareTo(RemovedRunner obj)
        {
            return RunnerName.CompareTo(obj.RunnerName);
        }
    }
}
