/*
 * Contract mapping venue names to numeric IDs and IDs back to names, plus a Save call.
 */
namespace BetfairAPI.SportsBook
{
    public interface ISportsBookVenueMappings
    {
        long getOrAddVenueId(string venue);
        string venueById(long id);
        void Save();
    }
}
