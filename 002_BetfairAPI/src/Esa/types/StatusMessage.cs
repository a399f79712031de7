/*
 * Describes the status reply of the stream protocol as a data contract. It carries a success or
 * failure code, an error code and text on failure, and whether the server has closed the
 * connection. Each enum member names the exact JSON string it maps to, and every property is
 * nullable, so a field absent from the reply stays null instead of taking an enum's first value.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BetfairAPI.Esa.types
{
    /// <summary>
    /// The server's reply to a request, with the same id; on failure it carries an error code and
    /// text, and connectionClosed says whether the server has dropped the connection.
    /// </summary>
    [DataContract]
    public class StatusMessage : ResponseMessage
    {
        /// <summary>
        /// StringEnumConverter with EnumMember values reads and writes the quoted names, such as
        /// "SUCCESS", rather than numbers.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusCodeEnum
        {
            [EnumMember(Value = "SUCCESS")] SUCCESS,
            [EnumMember(Value = "FAILURE")] FAILURE
        }

        /// <summary>
        /// The C# names drop the underscores, and the EnumMember values restore the wire spelling,
        /// for example TOO_MANY_REQUESTS for TOOMANYREQUESTS.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ErrorCodeEnum
        {
            [EnumMember(Value = "NO_APP_KEY")] NOAPPKEY,
            [EnumMember(Value = "INVALID_APP_KEY")] INVALIDAPPKEY,
            [EnumMember(Value = "NO_SESSION")] NOSESSION,
            [EnumMember(Value = "INVALID_SESSION_INFORMATION")] INVALIDSESSIONINFORMATION,
            [EnumMember(Value = "NOT_AUTHORIZED")] NOTAUTHORIZED,
            [EnumMember(Value = "INVALID_INPUT")] INVALIDINPUT,
            [EnumMember(Value = "INVALID_CLOCK")] INVALIDCLOCK,
            [EnumMember(Value = "UNEXPECTED_ERROR")] UNEXPECTEDERROR,
            [EnumMember(Value = "TIMEOUT")] TIMEOUT,
            [EnumMember(Value = "SUBSCRIPTION_LIMIT_EXCEEDED")] SUBSCRIPTIONLIMITEXCEEDED,
            [EnumMember(Value = "INVALID_REQUEST")] INVALIDREQUEST,
            [EnumMember(Value = "CONNECTION_FAILED")] CONNECTIONFAILED,
            [EnumMember(Value = "MAX_CONNECTION_LIMIT_EXCEEDED")] MAXCONNECTIONLIMITEXCEEDED,
            [EnumMember(Value = "TOO_MANY_REQUESTS")] TOOMANYREQUESTS
        }

        /// <summary>
        /// EmitDefaultValue false leaves a null value out of serialized output.
        /// </summary>
        [DataMember(Name = "statusCode", EmitDefaultValue = false)]
        public StatusCodeEnum? StatusCode { get; set; }

        [DataMember(Name = "errorCode", EmitDefaultValue = false)]
        public ErrorCodeEnum? ErrorCode { get; set; }

        [DataMember(Name = "errorMessage", EmitDefaultValue = false)]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Null means the reply did not say, which is not the same as false.
        /// </summary>
        [DataMember(Name = "connectionClosed", EmitDefaultValue = false)]
        public bool? ConnectionClosed { get; set; }
    }
}
