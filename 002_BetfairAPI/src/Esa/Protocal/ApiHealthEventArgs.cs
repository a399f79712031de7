/*
 * Event data carrying an old and a new API health value.
 */
using System;

namespace BetfairAPI.Esa.Protocal
{
    public class ApiHealthEventArgs : EventArgs
    {
        public int Old { get; set; }
        public int New { get; set; }
    }
}
