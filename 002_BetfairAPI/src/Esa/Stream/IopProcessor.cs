namespace BetfairAPI.Esa.Stream
{
    /// <summary>
    /// Handles the incoming messages of one op; message is the whole JSON line.
    /// </summary>
    public interface IopProcessor
    {
        void Process(string message);
    }
}
