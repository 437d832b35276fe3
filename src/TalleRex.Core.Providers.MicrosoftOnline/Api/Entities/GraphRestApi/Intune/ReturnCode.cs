/*
 * Maps one installer exit code to the result type Intune should report. The C# name Code is
 * written under the JSON key "returnCode".
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class ReturnCode
    {
        [Newtonsoft.Json.JsonProperty("returnCode")]
        public int Code { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public ReturnCodeType Type { get; set; }
    }
}
