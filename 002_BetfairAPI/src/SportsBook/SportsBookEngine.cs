/*
 * Holds one process-wide instance, created by the static initializer; the private constructor
 * stops others from being built, and Mappings starts null until it is assigned.
 */
namespace BetfairAPI.SportsBook
{
    public class SportsBookEngine
    {
        private static readonly SportsBookEngine instance = new SportsBookEngine();

        private SportsBookEngine()
        {

        }

        public static SportsBookEngine Instance
        {
            get
            {
                return instance;
            }
        }

        public ISportsBookVenueMappings Mappings { get; set; }
    }
}
