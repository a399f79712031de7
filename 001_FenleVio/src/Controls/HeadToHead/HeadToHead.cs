using System.Collections.Generic;

using FenleVio.Controls.HeadToHead.JsonObjects.Tennis;

namespace FenleVio.Controls.HeadToHead
{
    /// <summary>
    /// A tennis head-to-head: the form of the players, as read from the head-to-head feed.
    /// </summary>
    public class HeadToHead
    {
        public HeadToHeadForm Form { get; set; }
    }
}

namespace FenleVio.Controls.HeadToHead.JsonObjects.Tennis
{
    /// <summary>
    /// The players' stats, by player.
    /// </summary>
    public class HeadToHeadForm
    {
        public Dictionary<string, PlayerStats> PlayerStats { get; set; } = new Dictionary<string, PlayerStats>();
    }

    public class PlayerStats
    {
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
        public string Nationality { get; set; }
        public int HeightCm { get; set; }
        public int WorldRanking { get; set; }
        public string Hand { get; set; }
        public int TurnedPro { get; set; }
        public int CareerTitles { get; set; }
        /// <summary>
        /// Address of the player's picture.
        /// </summary>
        public string ImageLocation { get; set; }
    }
}
