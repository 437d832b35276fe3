using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        /// <summary>
        /// Whether Entra ID (Azure AD) holds a device object with this device id (the directory
        /// record, not the Autopilot or Intune one).
        /// </summary>
        public async Task<bool> IsAzureAdDeviceExists(string azureAdDeviceId)
        {
            if (string.IsNullOrEmpty(azureAdDeviceId))
                return false;

            var result = await Client.Devices.GetAsync(config =>
            {
                config.QueryParameters.Filter = $"deviceId eq '{azureAdDeviceId.Replace("'", "''")}'";
                config.QueryParameters.Select = new[] { "id" };
                config.QueryParameters.Top = 1;
            });

            return result?.Value != null && result.Value.Any();
        }
    }
}
