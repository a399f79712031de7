/*
 * Builds a fixed profile reply and declares plain data classes for a silk request and its
 * response. The profile reply takes only the currency and user name from Betdaq and fills every
 * other profile field with an empty string, a null limit or a constant. The request classes give
 * their fields starting values, so a newly built request already has a header, language, currency,
 * price format and threshold. The response nests markets inside it, and each market holds its
 * selections.
 */
using System.Collections.Generic;
using BetfairAPI.Betdaq;
using BetfairAPI.Betfair;
using BetfairAPI.Betfair.Sports.Global;
using Newtonsoft.Json;

namespace BetfairAPI.Betdaq.Proxy.Tasks
{
    internal class ProfileTask : BetdaqTask
    {
        /// <summary>
        /// Takes no input and reports OK on every call; the title (Dr), time zone (GMT) and DAILY
        /// limit frequencies are fixed, and both gamcare limits stay null.
        /// </summary>
        public ViewProfileResp Execute()
        {
            return new ViewProfileResp()
            {
                errorCode = ViewProfileErrorEnum.OK,
                header = GlobalHeader(null),
                firstName = "",
                surname = "",
                forumName = "",
                countryOfResidence = "",
                currency = Betdaq.Currency,
                title = TitleEnum.Dr,
                userName = Betdaq.Username,
                address1 = "",
                townCity = "",
                postCode = "",
                emailAddress = "",
                timeZone = "GMT",
                gamcareLimit = null,
                gamcareFrequency = GamcareLimitFreqEnum.DAILY,
                gamcareLossLimit = null,
                gamcareLossLimitFrequency = GamcareLimitFreqEnum.DAILY
            };
        }
    }

    public class betdaqSilkRequest
    {
        // Credentials
        public int integrationPartnerId;

        // Method params
        public bool wantIcons;
        public bool justRefreshPrices;
        public int numberForPricesRequired;
        public int numberAgainstPricesRequired;
        public bool playMarkets;
        public long eventClassifierId;

        // Extras
        public betdaqSilkRequestHeader header = new betdaqSilkRequestHeader();
        public string language = "en";
        public string currency = "GBP";
        public int priceFormat = 1;
        /// <summary>
        /// Created along with the request, as the header is, so neither is null unless a caller
        /// replaces it.
        /// </summary>
        public betdaqSilkRequestThresholdAmount thresholdAmount = new betdaqSilkRequestThresholdAmount();
    }

    public class betdaqSilkRequestHeader
    {
        public int version = 2;
        public string fragmentLanguage = "Javascript";
        public string fragmentVersion = "";
        public string clientIdentifier = "GEC";
    }

    public class betdaqSilkRequestThresholdAmount
    {
        public int amount = 10;
        /// <summary>
        /// Kept apart from the request's own currency field; both start as GBP, and changing one
        /// leaves the other as it was.
        /// </summary>
        public string currency = "GBP";
    }

    public class betdaqSilkResponse
    {
        public int returnCode;
        public List<betdaqSilkResponseMarket> markets;
    }

    public class betdaqSilkResponseMarket
    {
        public long marketId;
        public string selectionIconsURL;
        public int iconWidth;
        public int iconHeight;
        public List<betdaqSilkResponseSelection> selections;
    }

    public class betdaqSilkResponseSelection
    {
        public long selectionId;
        public string selectionBlurb;
        public int selectionIconIndex;
    }
}
