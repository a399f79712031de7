/*
 * Contract for per-user processing: InitImage and UpdateImage each return a bool and take
 * ParallelOptions, which carry the parallelism limit and cancellation token; setters supply
 * exclusion ID lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BetfairAPI.TxOdds.Client
{
    public interface IUserProcess
    {
        bool InitImage(ParallelOptions po);
        bool UpdateImage(ParallelOptions po);
        void SetExcludedCountries(List<long> ExcludedCountries);
        void SetExcludedMainGroups(List<long> ExcludedMainGroups);
        void SetExcludedGroups(List<long> ExcludedGroups);
    }
}
