/*
 * Contract for a market record: start time, winner count and market type, with list getters for
 * names, market identifiers, runners and getTwoUps strings.
 */
using System;
using System.Collections.Generic;

namespace BetfairAPI.MarketMapper
{
    public interface ICH_Market
    {
        DateTime StartTime { get; set; }
        long NumberOfWinners { get; set; }
        string MarketType { get; set; }

        List<ITextDescription> getNames();
        List<IMarketIdentifier> getMarketIdentifiers();
        List<ICH_Runner> getRunners();
        List<string> getTwoUps();
    }
}
