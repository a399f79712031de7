/*
 * The outcome of one instruction in an update-orders report: its status, an error code only when
 * present, and the instruction it answers.
 */
using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    public class UpdateInstructionReport
    {
        [JsonProperty(PropertyName = "status")]
        public InstructionReportStatus Status { get; set; }

        [JsonProperty(PropertyName = "errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public InstructionReportErrorCode? ErrorCode { get; set; }

        [JsonProperty(PropertyName = "instruction")]
        public UpdateInstruction Instruction { get; set; }
    }
}
