using System;
using System.Collections.Generic;

namespace BetfairAPI.DataTypes
{
    /// <summary>
    /// A runner of a market: its selection id and, on Asian handicap markets, its handicap line.
    /// A key without a handicap matches the same selection on any line; keys order by selection
    /// id, then handicap.
    /// </summary>
    public class SelectionKey : IComparable<SelectionKey>
    {
        public readonly long SelectionId;
        public readonly int AsianLineId;
        public readonly double Handicap;
        public string Name;

        public SelectionKey(long selectionId, double handicap)
            : this(selectionId, 0, handicap)
        {
        }

        public SelectionKey(long selectionId, int asianLineId, double handicap)
        {
            SelectionId = selectionId;
            AsianLineId = asianLineId;
            Handicap = handicap;
        }

        public SelectionKey(long selectionId, int asianLineId, double handicap, string name)
            : this(selectionId, asianLineId, handicap)
        {
            Name = name;
        }

        /// <summary>
        /// The key among the market's keys for this selection and line, so a bet takes its
        /// runner's handicap and name.
        /// </summary>
        public SelectionKey(long selectionId, int asianLineId, IList<SelectionKey> selectionKeys)
            : this(selectionId, asianLineId, 0)
        {
            foreach (SelectionKey key in selectionKeys)
            {
                if (key.SelectionId == selectionId && (asianLineId == 0 || key.AsianLineId == asianLineId))
                {
                    AsianLineId = key.AsianLineId;
                    Handicap = key.Handicap;
                    Name = key.Name;
                    break;
                }
            }
        }

        public bool HasHandicap
        {
            get { return Handicap != 0; }
        }

        public int CompareTo(SelectionKey other)
        {
            int result = SelectionId.CompareTo(other.SelectionId);
            if (result != 0 || !HasHandicap || !other.HasHandicap) return result;
            return Handicap.CompareTo(other.Handicap);
        }

        public override string ToString()
        {
            return HasHandicap ? SelectionId + " (" + Handicap + ")" : SelectionId.ToString();
        }
    }
}
