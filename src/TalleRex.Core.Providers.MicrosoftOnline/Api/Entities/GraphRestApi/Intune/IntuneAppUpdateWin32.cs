/*
 * Update body for a Win32 app, tagged with the win32LobApp "@odata.type" over the base command
 * line and display version fields.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class IntuneAppUpdateWin32 : IntuneAppUpdateBase
    {
        [JsonProperty("@odata.type")]
        public override string OdataType => "#microsoft.graph.win32LobApp";
    }
}
