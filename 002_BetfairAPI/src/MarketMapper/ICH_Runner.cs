/*
 * Contract for a runner, exposing its text names and its runner identifiers, each of which reports
 * a bookmaker.
 */
using System.Collections.Generic;

namespace BetfairAPI.MarketMapper
{
    public interface ICH_Runner
    {
        List<ITextDescription> getNames();
        List<IRunnerIdentifier> getRunnerIdentifiers();
    }
}
