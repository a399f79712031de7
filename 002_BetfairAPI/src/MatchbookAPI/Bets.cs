using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;

namespace MatchbookAPI
{
    /// <summary>
    /// Places bets on this exchange in the response shape of the older exchange interface.
    /// </summary>
    public class Bets : BetfairAPI6Emulator
    {
        /// <summary>
        /// Sends all bets as offers in one call, with decimal odds on the back-lay exchange; each offer's temp id
        /// is its bet's index in the request. A reply with errors and no offers gives API_ERROR with the first
        /// message. Every returned offer gives one result, and is recorded in Cache.MarketBetsPlaced until the
        /// market's bets are next refreshed.
        /// </summary>
        public static PlaceBetsResp PlaceBets(PlaceBetsReq PlaceBetsReq)
        {
            List<PostOffers.PostOffersRequest.Offer> offers = new List<PostOffers.PostOffersRequest.Offer>();
            for (int i = 0; i < PlaceBetsReq.bets.Length; i++)
            {
                PlaceBets bet = PlaceBetsReq.bets[i];
                offers.Add(new PostOffers.PostOffersRequest.Offer(bet.price, bet.size ?? 0, bet.betType == BetTypeEnum.B ? "back" : "lay",
                    bet.selectionId, bet.betPersistenceType == BetPersistenceTypeEnum.IP, i));
            }

            GetOffers.Offers reply = new PostOffers(new PostOffers.PostOffersRequest("DECIMAL", "back-lay", offers)).CallAPI();

            PlaceBetsResp response = new PlaceBetsResp()
            {
                header = DefaultBetfairAPI6ResponseHeader(PlaceBetsReq.header),
                errorCode = PlaceBetsErrorEnum.OK,
                minorErrorCode = "",
            };

            if (reply == null || reply.OfferList == null)
            {
                response.errorCode = PlaceBetsErrorEnum.API_ERROR;
                if (reply != null && reply.Errors != null && reply.Errors.Count > 0 && reply.Errors[0].Errors != null && reply.Errors[0].Errors.Count > 0)
                    response.minorErrorCode = reply.Errors[0].Errors[0];
                response.betResults = new PlaceBetsResult[0];
                return response;
            }

            List<PlaceBetsResult> results = new List<PlaceBetsResult>();
            foreach (GetOffer.Offer offer in reply.OfferList)
            {
                double matched = offer.MatchedAmount();
                double matchedOdds = 0;
                if (offer.MatchedBets != null)
                    foreach (GetOffer.Offer.MatchedBet bet in offer.MatchedBets)
                        matchedOdds += bet.Odds * bet.Stake;

                results.Add(new PlaceBetsResult()
                {
                    betId = offer.ID,
                    success = offer.Errors == null,
                    resultCode = PlaceBetsResultEnum.OK,
                    sizeMatched = matched,
                    averagePriceMatched = matched > 0 ? matchedOdds / matched : 0,
                });

                lock (Cache.MarketBetsPlaced)
                {
                    if (!Cache.MarketBetsPlaced.ContainsKey(offer.MarketID))
                        Cache.MarketBetsPlaced.Add(offer.MarketID, new Cache.MarketBetPlacedData());
                    Cache.MarketBetsPlaced[offer.MarketID].BetsPlaced.Add(offer);
                }
            }
            response.betResults = results.ToArray();
            return response;
        }
    }
}
