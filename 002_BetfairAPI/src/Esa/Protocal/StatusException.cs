using System;
using System.Linq;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Protocal
{
    /// <summary>
    /// Raised from a stream status message; the exception text is the error code, a colon and the
    /// message text.
    /// </summary>
    public class StatusException : Exception
    {
        //
        // Summary:
        //     The reason why the stream was disconnected
        public readonly StatusMessage.ErrorCodeEnum ErrorCode;
        //
        // Summary:
        //     The reason why the stream was disconnected
        public readonly string ErrorMessage;

        //
        // Summary:
        //     Constructor which takes a StatusMessage to generate an exception from.
        //
        public StatusException(StatusMessage message) : base(message.ErrorCode.ToString()+": "+message.ErrorMessage)
        {
            // The status message must carry an error code, since Value throws
            // InvalidOperationException when the nullable is empty.
            this.ErrorCode = message.ErrorCode.Value;
            this.ErrorMessage = message.ErrorMessage;
        }
    }
}
