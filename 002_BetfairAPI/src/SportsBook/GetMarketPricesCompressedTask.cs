using System;
using System.Collections.Generic;
using System.Text;

using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsBook
{
    #region GetMarketPricesCompressedTask

    /// <summary>
    /// Builds the old compressed price string for one market from the sportsbook price details,
    /// using "~" between fields, ":" before each runner and "|" around price segments.
    /// </summary>
    public class GetMarketPricesCompressedTask
    {
        private bool paddyPower;

        #region Constructor

        public GetMarketPricesCompressedTask(bool PaddyPower)
        {
            paddyPower = PaddyPower;
        }

        #endregion

        public Betfair.Sports.Exchange.GetMarketPricesCompressedResp Execute(Betfair.Sports.Exchange.GetMarketPricesCompressedReq request)
        {
            Betfair.Sports.Exchange.GetMarketPricesCompressedResp response = new Betfair.Sports.Exchange.GetMarketPricesCompressedResp();
            response.errorCode = Betfair.Sports.Exchange.GetMarketPricesErrorEnum.OK;
            response.minorErrorCode = "";

            response.header = new Betfair.Sports.Exchange.APIResponseHeader();
            response.header.errorCode = Betfair.Sports.Exchange.APIErrorEnum.OK;
            response.header.minorErrorCode = "";
            response.header.sessionToken = "";

            try
            {
                ListMarketPricesSportRequest listMarketPricesRequest = new ListMarketPricesSportRequest(paddyPower);

                listMarketPricesRequest.Params = new ListMarketPricesRequestParams();
                listMarketPricesRequest.Params.MarketIds = new List<string>();
                // The old interface sends a bare numeric market id, so the exchange-specific
                // prefix is put back here, e.g. 12345 becomes "927.12345" for PaddyPower.
                listMarketPricesRequest.Params.MarketIds.Add(getMarketPrefix() + request.marketId.ToString());

                ListMarketPricesResult listMarketPricesResult = SportsBookService.Instance.MakeCall<ListMarketPricesResult>(listMarketPricesRequest);

                // Answers only when exactly one market comes back. Anything else leaves
                // marketPrices null, and that is reported as INVALID_MARKET below.
                if (listMarketPricesResult != null && listMarketPricesResult.MarketDetails != null && listMarketPricesResult.MarketDetails.Count == 1)
                {
                    //msg_code~marketId~currency~markerStatus~heartbeatFLag~marketName~inPlay~betDelay~numberOfWinners
                    //selectionId~sortOrder~runnerName~unprefixedSelName~RUNNER_HANDICAP~runner~REMOVED_FLAG (optional) ~ IS_BETTING_IN_PLAY ~ IS_FAVOURITE ~ VIRTUAL_BET_WINDOW
                    //Back price 3 dp~matchedAmountExBF? (0)~REMOVED_FLAG (L)
                    //Back price 2 dp~matchedAmountExBF? (0)~REMOVED_FLAG (L) ~ BF_VIRTUAL_AVAILAE_TO_BACK
                    //Back price 1 dp~matchedAmountExBF? (0)~REMOVED_FLAG (L) ~ BF_VIRTUAL_AVAILABLE_TO_BACK ~ BS_VIRTUAL_AVAILABLE_TO_LAY
                    //Lay price 1 dp~matchedAmountExBF? (0)~REMOVED_FLAG (L) ~ BF_VIRTUAL_AVAILABLE_TO_BACK ~ BF_VIRTUAL_AVAILABLE_TO_LAY ~ BS_VIRTUAL_BTS ~ BS_VIRTUAL_LTB
                    //Lay price 2 dp~matchedAmountExBF? (0)~REMOVED_FLAG (L) ~ BF_VIRTUAL_AVAILABLE_TO_BAK ~ BF_VIRTUAL_AVAILABAL_TO_LAY ~ BS_VIRTUAL_BTS ~ BS_VIRTUAL_LTB
                    //Lay price 3 dp~matchedAmountExBF? (0)~REMOVED_FLAG (L) ~ BF_VIRTUAL_AVAILABLE_TO_BACK ~ BF_VIRTUAL_AVAILABLE_TO_LAY ~ BS_VIRTUAL_BTS ~ BS_VIRTUAL_LTB

                    //SB MarketDetails we can use to sequentially construct the response as needed
                    //Market: SB doc version
                    //Type Length Name     Description                                                           Required
                    //string not limited   marketId
                    //string not limited   marketBettingType    A market betting type such as 'ODD', 'RANGE'.
                    //string not limited   exchangeId
                    //string not limited   marketStatus
                    //int  not limited     marketSequenceNo     Datafeed sequence number
                    //bool                 inplay               Flag to indicate if this is InPlay market
                    //Product not limited  Product              List of Product which can be used to bet on this market
                    //int  not limited     openDate             Market open date converted to milliseconds since 1970
                    //int  not limited     closeDate            Market close date converted to milliseconds since 1970
                    //int  not limited     suspendDate          Market suspend date converted to milliseconds since 1970
                    //Runners not limited  Runners              List of Runners in this market

                    //Runner: SB doc version
                    //Type Length                       Name                            Description                                                                                  Required
                    //string [a-z][A-Z][0-9] 0-40       selectionId                     Unique ID of this runner/selection
                    //int    not limited                sortOrder                       Runner/Selection Order
                    //string not limited                unprefixedSelectionName         Runner/Selection name without event name, used in market display
                    //string not limited                selectionName                   Runner/Selection name, always contains part of event name and type of event, used in multi bets
                    //decimal not limited               handicap                        Runner/Selection handicap
                    //string not limited                runnerStatus                    Status of the Runner, valid values (Active, Removed, Winner, Loser)
                    //boolean not limited               runnerChangeReason              Indicates whether the runner has a change of name etc
                    //boolean not limited               virtualBetWindow                flag that indicates whether virtual bets can display in this market
                    //boolean not limited               favoriteFlag                    Flag to indicate if the customer marked this as a favourite
                    //Price not limited FixedWinPrices  Fixed Win Prices
                    //Price not limited FixedPlcPrices  Fixed Place Prices
                    //Price not limited LpPrices        List of store price
                    //Price not limited SpPrices        List of starting price
                    //Price not limited BfExchangePrices List of Betfair exchange price

                    //In [M]arket section 
                    //"Your compressed packet should look like this:
                    //Market:
                    //Price 3 decimal points, MatchedAmountExBetfair (this could be 0), Removed Flag (? means the runner is no longer active and you shouldn’t expect it to contain any prices),"

                    //Equivalent can be achieved from SB where price3dp = WinRunnerOdds (can get implied from WinPrice ladder)
                    MarketDetails marketDetails = listMarketPricesResult.MarketDetails[0];

                    // The market header fields follow the layout above. Currency, delay, winners
                    // and the other flags are fixed values, because only the status is read from
                    // the sportsbook data.
                    System.Text.StringBuilder marketPricesContent = new StringBuilder( request.marketId.ToString());
                    marketPricesContent.Append("~GBP~");
                    marketPricesContent.Append(getMarketStatus(marketDetails) + "~");
                    marketPricesContent.Append("0~");
                    marketPricesContent.Append("1~");
                    marketPricesContent.Append("~");
                    marketPricesContent.Append("true~");
                    marketPricesContent.Append("1.0~");
                    marketPricesContent.Append("0~");
                    marketPricesContent.Append("~");
                    marketPricesContent.Append("N~");

                    if (marketDetails.RunnerDetails != null)
                    {
                        foreach (RunnerDetails runner in marketDetails.RunnerDetails)
                        {
                            // Only ACTIVE runners are written, so the removed flag below is always
                            // false.
                            if (runner.RunnerStatus == "ACTIVE")
                            {
                                marketPricesContent.Append(":");
                                //Horizontal seciton for each runner
                                marketPricesContent.Append(runner.SelectionId.ToString( BetfairAPI.TaskBase.BetfairAPITask.DecompressionCulture));
                                marketPricesContent.Append("~");
                                marketPricesContent.Append(runner.RunnerOrder);
                                marketPricesContent.Append("~");
                                //No second name
                                marketPricesContent.Append("");
                                marketPricesContent.Append("~");
                                //No Runner Name
                                marketPricesContent.Append("");
                                marketPricesContent.Append("~");

                                // A missing handicap is written as 0.
                                String formattedHandicap = runner.Handicap.GetValueOrDefault(decimal.Zero).ToString(BetfairAPI.TaskBase.BetfairAPITask.DecompressionCulture);

                                marketPricesContent.Append(formattedHandicap);
                                marketPricesContent.Append("~");
                                //No change state
                                marketPricesContent.Append("");
                                marketPricesContent.Append("~");
                                //Removed flag
                                marketPricesContent.Append("false");
                                marketPricesContent.Append("~");
                                //INPLAY Flag
                                marketPricesContent.Append("");
                                marketPricesContent.Append("~");
                                //Runner Odds Flag
                                marketPricesContent.Append("");
                                marketPricesContent.Append("~");
                                //Runner Bets Flag
                                marketPricesContent.Append("");
                                //Seperator for start of the price segment
                                marketPricesContent.Append("~|");

                                //BF EXCHANGE PRICE SEGMENT MARK
                                if (runner.WinRunnerOdds != null)
                                {
                                    //Horizontal segment within the runner for each individual back/lay price
                                    //Price+Matched_Amount+BSP_Flag(same as Event "L")+Keep_Flag
                                    marketPricesContent.Append( runner.WinRunnerOdds.Decimal.ToString(BetfairAPI.TaskBase.BetfairAPITask.DecompressionCulture));
                                    marketPricesContent.Append ("~");
                                    marketPricesContent.Append("0");
                                    marketPricesContent.Append("~L~");
                                    marketPricesContent.Append( "1");
                                    marketPricesContent.Append("~");
                                }

                                marketPricesContent.Append("|");
                            }
                        }
                    }

                    response.marketPrices = marketPricesContent.ToString();
                }
            }
            catch (Exception ex)
            {
                response.marketPrices = null;
            }

            // A null price string, whether from an unmatched market or an exception, is the only
            // failure signal. Both cases come out as INVALID_MARKET.
            if (response.marketPrices == null)
            {
                response.errorCode = Betfair.Sports.Exchange.GetMarketPricesErrorEnum.INVALID_MARKET;
                response.header.errorCode = Betfair.Sports.Exchange.APIErrorEnum.INTERNAL_ERROR;
            }


            return response;
        }

        #region USING_MARKET_IDS

        private string getMarketPrefix()
        {
            if (paddyPower)
                return "927.";
            else
                return "924.";
        }


        #endregion

        #region USING_MARKET_STATUSES

        /// <summary>
        /// OPEN is split into INPLAY or ACTIVE by the in-play flag. Every other status is passed
        /// through unchanged.
        /// </summary>
        private string getMarketStatus(MarketDetails marketDetails)
        {
            //OPEN (i.e. ACTIVE), and SUSPENDED have equivalents. INPLAY could be handled easily.
            if (marketDetails.MarketStatus == "OPEN")
            {
                if (marketDetails.Inplay)
                    return "INPLAY";
                else
                    return "ACTIVE";
            }
            else
                return marketDetails.MarketStatus;
        }

        #endregion
    }

    #endregion
}
