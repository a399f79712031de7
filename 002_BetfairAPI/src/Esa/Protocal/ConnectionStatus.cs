namespace BetfairAPI.Esa.Protocal
{
    /// <summary>
    /// Where a stream client's connection stands. STOPPED is both the start and what Stop leaves;
    /// DISCONNECTED is a connection lost or dropped.
    /// </summary>
    public enum ConnectionStatus
    {
        STOPPED,
        CONNECTED,
        AUTHENTICATED,
        SUBSCRIBED,
        DISCONNECTED
    }
}
