/*
 * Keeps a merged set of live score values, keyed by name, and turns them into display pieces for
 * two players. setScore copies each incoming key over the stored ones, so a key absent from a
 * later update keeps its earlier value. The protected getters read only that dictionary: points
 * are padded for alignment, games and sets default to "0", per-set scores are split from a comma
 * list, and names are chosen to fit a pixel width. Before any setScore call, every getter returns
 * its empty or zero default.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using static FenleVio.Controls.Ladders;
using System.Drawing;
using FenleVio.CoreDataTypes;
using BetfairAPI;
using BetfairAPI.ApiNg_Proxy;
using FenleVio.Forms.Floating_Controls;

namespace FenleVio.Controls.LiveInfo
{
    public class LiveParentInfoControl : UserControl, ILiveInfoControl
    {
        protected LayoutManager layout_manager;

        protected LiveScoresWindow.LiveInfoControlDisplayOptions displayOptions;

        /// <summary>
        /// Accumulates values across all setScore calls. Entries are overwritten but never removed.
        /// </summary>
        private Dictionary<string, string> ScoreValues = new Dictionary<string, string>();

        public LiveParentInfoControl() {
        }
        public LiveParentInfoControl(LayoutManager layout_manager, LiveScoresWindow.LiveInfoControlDisplayOptions displayOptions)
        {
            this.layout_manager = layout_manager;
            this.displayOptions = displayOptions;
        }

        /// <summary>
        /// A null Score, or one without Values, leaves the stored values unchanged.
        /// </summary>
        public void setScore(BetfairAPI.ApiNg_Proxy.Score Score)
        {
            if (Score == null || Score.Values == null) return;

            foreach (KeyValuePair<string, string> kvp in Score.Values)
            {
                ScoreValues[kvp.Key] = kvp.Value;
            }
        }

        /// <summary>
        /// Pads to four characters so names placed after the points line up. For example, "15"
        /// becomes "15" plus two spaces, and a missing value becomes four spaces.
        /// </summary>
        protected string getHomeScore()
        {
            return (ScoreValues.ContainsKey("player1PointsWon") ? ScoreValues["player1PointsWon"] : "").PadRight(4);
        }

        protected string getAwayScore()
        {
            return (ScoreValues.ContainsKey("player2PointsWon") ? ScoreValues["player2PointsWon"] : "").PadRight(4);
        }

        /// <summary>
        /// int.Parse throws if the stored text is not a whole number. A missing key gives 0.
        /// </summary>
        protected int getHomeId()
        {
            if (ScoreValues.ContainsKey("player1"))
            {
                return int.Parse(ScoreValues["player1"]);
            }
            return 0;
        }

        protected string getHomeGames()
        {
            return ScoreValues.ContainsKey("player1GamesWon") ? ScoreValues["player1GamesWon"] : "0";
        }

        protected string getAwayGames()
        {
            return ScoreValues.ContainsKey("player2GamesWon") ? ScoreValues["player2GamesWon"] : "0";
        }

        protected string getHomeSets()
        {
            return ScoreValues.ContainsKey("player1SetsWon") ? ScoreValues["player1SetsWon"] : "0";
        }

        protected string getAwaySets()
        {
            return ScoreValues.ContainsKey("player2SetsWon") ? ScoreValues["player2SetsWon"] : "0";
        }

        /// <summary>
        /// The index is 1-based. For "6,4,7", index 2 returns "4", while index 4 is past the end
        /// and returns "".
        /// </summary>
        protected string getHomeGameSequence(int index)
        {
            if (ScoreValues.ContainsKey("player1SetScores"))
            {
                string[] scores = ScoreValues["player1SetScores"].Split(',');
                if (scores.Length > (index - 1))
                {
                    return scores[index - 1];
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        protected string getAwayGameSequence(int index)
        {
            if (ScoreValues.ContainsKey("player2SetScores"))
            {
                string[] scores = ScoreValues["player2SetScores"].Split(',');
                if (scores.Length > (index - 1))
                {
                    return scores[index - 1];
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Sums the two set counts, so "1" and "2" give 3. Both default to "0", but any stored
        /// non-numeric text makes int.Parse throw.
        /// </summary>
        protected int getSetsPlayed()
        {
            int away = int.Parse(this.getAwaySets());
            int home = int.Parse(this.getHomeSets());

            return home + away;
        }

        /// <summary>
        /// Both serving getters return false whatever values are stored.
        /// </summary>
        protected bool getHomeServing()
        {
            return false;
        }

        protected bool getAwayServing()
        {
            return false;
        }

        /// <summary>
        /// Returns the padded points followed by the full name when that text, measured with the
        /// given font, is at most width pixels. Otherwise it uses the short name. Missing keys read
        /// as empty strings, so a full name that is too wide with no short name stored yields just
        /// the points.
        /// </summary>
        protected string getHomeName(int width, Font font)
        {
            string score = getHomeScore();
            string shortName = ScoreValues.ContainsKey("player1ShortName") ? ScoreValues["player1ShortName"] : "";
            string fullName = ScoreValues.ContainsKey("player1FullName") ? ScoreValues["player1FullName"] : "";

            if (fullName != null)
            {
                if ((int)SizingGraphics.MeasureString(score + fullName, font).Width <= width)
                {
                    return score + fullName;
                }
            }

            if (shortName != null)
            {
                return score + shortName;
            }
            else if (fullName != null)
            {
                return score + fullName;
            }
            else
            {
                return "";
            }
        }

        protected string getAwayName(int width, Font font)
        {
            string score = getAwayScore();
            string shortName = ScoreValues.ContainsKey("player2ShortName") ? ScoreValues["player2ShortName"] : "";
            string fullName = ScoreValues.ContainsKey("player2FullName") ? ScoreValues["player2FullName"] : "";

            if (fullName != null)
            {
                if ((int)SizingGraphics.MeasureString(score + fullName, font).Width <= width)
                {
                    return score + fullName;
                }
            }

            if (shortName != null)
            {
                return score + shortName;
            }
            else if (fullName != null)
            {
                return score + fullName;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Explicit interface member that forwards to the control's own Height, both for reading
        /// and for setting.
        /// </summary>
        int ILiveInfoControl.Height { get { return this.Height; } set { this.Height = value; } }
    }
}
