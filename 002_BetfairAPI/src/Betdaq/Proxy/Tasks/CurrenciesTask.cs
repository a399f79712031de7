/*
 * Answers a currencies request with a fixed table of GBP, EUR and USD rates and minimum stakes
 * without making any Betdaq call. The header comes from GlobalHeader called with null.
 */
using BetfairAPI.Betfair.Sports.Global;

namespace BetfairAPI.Betdaq.Proxy.Tasks
{
    class CurrenciesTask : BetdaqTask
    {
        public GetCurrenciesV2Resp Execute()
        {
            // default currencies
            CurrencyV2 GBP = new CurrencyV2()
            {
                currencyCode = "GBP",
                rateGBP = 1.0,
                minimumStake = 0.01,
                minimumRangeStake = 0.01,
                minimumBSPLayLiability = 0.01
            };
            // rateGBP is taken here as units of this currency per pound, so 100 EUR ≈ 100 *
            // 0.87976 ≈ 87.98 GBP.
            CurrencyV2 EUR = new CurrencyV2()
            {
                currencyCode = "EUR",
                rateGBP = 1.0 / 0.87976,
                minimumStake = 0.01,
                minimumRangeStake = 0.01,
                minimumBSPLayLiability = 0.01
            };
            // USD follows the same convention with a divisor of 0.62, giving rateGBP ≈ 1.6129, so
            // 100 USD ≈ 62 GBP.
            CurrencyV2 USD = new CurrencyV2()
            {
                currencyCode = "USD",
                rateGBP = 1.0 / 0.62,
                minimumStake = 0.01,
                minimumRangeStake = 0.01,
                minimumBSPLayLiability = 0.01
            };
            // Callers receive the currencies in the order GBP, EUR, USD. GBP is the base at rate
            // 1.0, and every currency shares the 0.01 minimums.
            return new GetCurrenciesV2Resp()
            {
                currencyItems = new CurrencyV2[] { GBP, EUR, USD },
                header = GlobalHeader(null)
            };
        }
    }
}
