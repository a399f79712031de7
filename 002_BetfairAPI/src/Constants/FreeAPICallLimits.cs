using System;

namespace BetfairAPI.Constants
{
    /// <summary>
    /// Calls allowed per minute for each API method on the free access level, with the service
    /// group noted after each value. A value of 0 is kept as the figure for that method on this
    /// level. The shown code gives no other meaning for it, so check how callers treat 0 before
    /// relying on it.
    /// </summary>
    internal class FreeAPICallLimits
    {
        //Limit of API calls per minute for each API method

        public const Int32 AddPaymentCard = 6000; //Personal
        public const Int32 AddVendorSubscription = 0;//Vendor
        public const Int32 CancelBets = 6000; //Betting
        public const Int32 CancelBetsByMarket = 0;//Betting
        public const Int32 CancelVendorSubscription = 0;//Vendor
        public const Int32 ConvertCurrency = 0;//Betting
        public const Int32 DeletePaymentCard = 6000;//Personal
        public const Int32 DepositFromPaymentCard = 6000;//Personal
        public const Int32 ForgotPassword = 0; //Personal | Non-Interactive
        /// <summary>
        /// Account calls such as funds and statement are capped at 1 per minute. Anything that
        /// polls them has to space its calls at least a minute apart.
        /// </summary>
        public const Int32 GetAccountFunds = 1; //Account
        public const Int32 GetAccountStatement = 1; //Account
        public const Int32 GetActiveEventTypes = 6000; //Betting
        public const Int32 GetAllCurrencies = 0;//Common
        public const Int32 GetAllCurrenciesv2 = 0;//Third Party
        public const Int32 GetAllEventTypes = 6000; //Betting
        public const Int32 GetAllMarkets = 6000; //Betting
        public const Int32 GetBet = 60; //Betting
        public const Int32 GetBetHistory = 1; //Exchange
        public const Int32 GetBetLite = 0; //Exchange
        public const Int32 GetBetMatchesLite = 0; //Exchange
        public const Int32 GetCompleteMarketPricesCompressed = 60; //Exchange
        public const Int32 GetCurrentBets = 60; //Betting
        public const Int32 GetCurrentBetsLite = 0; //ExchangePrivate
        public const Int32 GetDetailAvailableMarketDepth = 60; //Betting
        public const Int32 GetEvents = 6000; //Betting
        public const Int32 GetInPlayMarkets = 0; //Betting
        /// <summary>
        /// Full market lookups are capped at 5 per minute. Cached market data should be reused
        /// instead of fetching it again.
        /// </summary>
        public const Int32 GetMarket = 5; //Betting
        public const Int32 GetMarketInfo = 5; //Exchange | LowImpact
        public const Int32 GetMarketPrices = 10; //Betting
        public const Int32 GetMarketPricesCompressed = 60; //Exchange
        public const Int32 GetMarketProfitAndLoss = 60; //Betting
        public const Int32 GetMarketTradedVolume = 60; //Betting
        public const Int32 GetMarketTradedVolumeCompressed = 60; //Exchange
        public const Int32 GetMatchedandUnmatchedBets = 60; //Betting
        public const Int32 GetMatchedandUnmatchedBetsLite = 0; //Exchange
        public const Int32 GetPaymentCard = 6000; //Personal
        public const Int32 GetPrivateMarkets = 6000; //Betting
        public const Int32 GetSilks = 0; //Third Party
        public const Int32 GetSilksv2 = 0; //Third Party
        public const Int32 GetSubscriptionInfo = 6000; //SubscriptionAPI
        public const Int32 GetVendorInformation = 0; //Vendor
        public const Int32 GetVendorSubscriptionInformation = 0; //Vendor
        public const Int32 GetVendorUsers = 0; //Vendor
        public const Int32 KeepAlive = 6000; //Authentication
        /// <summary>
        /// Login is capped at 24 per minute, so repeated re-login attempts after a failure need
        /// backing off.
        /// </summary>
        public const Int32 Login = 24; //Authentication | Non-Interactive
        public const Int32 Logout = 6000; //Authentication
        public const Int32 ModifyPassword = 0; //Personal
        public const Int32 ModifyProfile = 6000; //Personal
        public const Int32 PlaceBets = 6000; //Exchange
        public const Int32 RetrieveLIMBMessage = 0; //Third Party
        public const Int32 SelfExclude = 6000; //Personal
        public const Int32 ServiceAnnouncements = 6000; //Personal | Non-Interactive
        public const Int32 SetChatName = 0; //Personal
        public const Int32 SubmitLIMBMessage = 0; //Third Party
        public const Int32 TransferFunds = 6000; //AccountAPI
        public const Int32 UpdateBets = 6000; //Betting
        public const Int32 UpdatePaymentCard = 0; //Personal
        public const Int32 UpdateVendorSubscription = 0;//Vendor
        public const Int32 ViewProfile = 6000; //Personal
        public const Int32 ViewProfilev2 = 0; //Third Party
        public const Int32 ViewReferandEarn = 6000; //Common
        public const Int32 WithdrawToPaymentCard = 6000; //Personal
    }
}
