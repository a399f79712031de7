// Held only until the exchange data types land; then those classes replace this file.
namespace BetfairAPI.Betfair.Sports.Exchange
{
    public abstract class APIRequest { }
    public abstract class APIResponse { }
}
namespace BetfairAPI.Betfair.Sports.Global
{
    public abstract class APIRequest { }
    public abstract class APIResponse { }
}
