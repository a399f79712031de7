/*
 * Same shape as IUserProcess, but InitImage and UpdateImage take a CancellationTokenSource instead
 * of ParallelOptions; the setters take country, main-group and group ID lists to exclude.
 */
using System.Collections.Generic;
using System.Threading;

namespace BetfairAPI.TxOdds.Client
{
    public interface IUserProcess2
    {
        bool InitImage(CancellationTokenSource cts);
        bool UpdateImage(CancellationTokenSource cts);
        void SetExcludedCountries(List<long> ExcludedCountries);
        void SetExcludedMainGroups(List<long> ExcludedMainGroups);
        void SetExcludedGroups(List<long> ExcludedGroups);
    }
}
