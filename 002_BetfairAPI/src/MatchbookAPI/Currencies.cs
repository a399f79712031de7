using System;
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.Betfair.Sports.Global;

namespace MatchbookAPI
{
    /// <summary>
    /// The getCurrencies operation allows you to retrieve the currencies that are available to use.
    /// See this article for information on configuring your account to use different currencies..
    /// https://support.betfair.com/app/answers/detail/a_id/636/~/money-information#header8
    /// A currency node contains the attributes:
    /// 
    /// Attribute	Description
    /// currencyCode	The ISO 4217 currency code.
    /// minimumStake	The minimum stake size allowed in the currency (£0.10 in GBP)
    /// minimumBSPLayLiability	The minimum allowed starting price laying liability in the currency (£2.00 in GBP)
    /// minimumRangeStake	The minimum increment in range stakes in the currency
    /// minimumRangeStakeLiability	The minimum liability amount for range stakes.
    /// </summary>
    public class Currencies : BetfairAPI6Emulator
    {

        /// <summary>
        /// Get Currencies
        /// </summary>
        /// <returns></returns>
        public static GetCurrenciesV2Resp GetCurrencies()
        {
            // The parameterless overload builds a request with an empty header so callers without
            // a request object still get a response header echoed back.
            var req = new global::BetfairAPI.Betfair.Sports.Global.GetCurrenciesV2Req();

            req.header = new global::BetfairAPI.Betfair.Sports.Global.APIRequestHeader();

            return GetCurrencies(req);
        }

        /// <summary>
        /// Get Currencies with request
        /// </summary>
        /// <param name="GetCurrenciesV2Req"></param>
        /// <returns></returns>
        public static GetCurrenciesV2Resp GetCurrencies(GetCurrenciesV2Req GetCurrenciesV2Req)
        {
            GetCurrenciesV2Resp rtn = new GetCurrenciesV2Resp();
            // The response header is built from the caller's request header, so the request must
            // carry a header before this call.
            rtn.header = DefaultBetfairAPI6ResponseHeader(GetCurrenciesV2Req.header);

            // Currencies come from the other exchange; only their codes are carried over, the
            // stake limits below are fixed values.
            GetCurrencies.Currencies currencies = new GetCurrencies().CallAPI();

            List<CurrencyV2> items = new List<CurrencyV2>();

            // A null list from the exchange yields an empty array rather than a null
            // currencyItems, so callers can always iterate the result.
            if (currencies.CurrencytList != null)
            {
                foreach (var item in currencies.CurrencytList)
                {
                    CurrencyV2 i = new CurrencyV2();
                    i.currencyCode = item.Code;
                    // Every currency gets the same fixed limits regardless of its code, so a
                    // minimum stake of 2 applies equally to every currency returned.
                    i.minimumStake = 2d;  //just guesses
                    i.minimumBSPLayLiability = 0d; // just guesses
                    i.minimumRangeStake = 0d; // just guesses

                    items.Add(i);
                }
            }

            // The array is built even when empty, so a response with zero currencies is still
            // well-formed.
            rtn.currencyItems = items.ToArray();

            return rtn;
        }

    }
}
