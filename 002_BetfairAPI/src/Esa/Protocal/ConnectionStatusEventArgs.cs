/*
 * Event data for a connection status change, with the connection's id.
 */
using System;

namespace BetfairAPI.Esa.Protocal
{
    public class ConnectionStatusEventArgs : EventArgs
    {
        public ConnectionStatus Old { get; set; }

        public string ConnectionID { get; set; }
        public ConnectionStatus New { get; set; }
    }
}
