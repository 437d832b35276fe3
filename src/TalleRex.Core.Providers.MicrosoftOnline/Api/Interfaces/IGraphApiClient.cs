using System.Threading.Tasks;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces
{
    /// <summary>
    /// Microsoft Graph client of a tenant (members of the "IGraphApiClient Impl" region of MicrosoftGraphApiClient).
    /// </summary>
    public interface IGraphApiClient
    {
        void GrantOAuth2PermissionAllPrincipals(string clientServicePrincipalId, string resourceServicePrincipalId, string scope);
        AadDevice[] GetAllDevices();
        ManagedDeviceInfo[] GetManagedDevices();
        AadManagedDevice[] GetAllManagedDevices();
        AutopilotImportedDevice[] GetAutopilotImportedDevices();
        AutopilotImportedDevice GetAutopilotImportedDevice(string id);
        AutopilotImportedDevice AddAutopilotImportedDevice(AutopilotImportedDevice autopilotDevice);
        void UpdateManagedDeviceOwnerType(string id, AadManagedDeviceOwnerType ownerType);
        Task DeleteAutopilotDevice(string deviceId);
        Task<bool> IsDeviceAutopilotRegistered(string azureAdDeviceId);
        Task<string> FindManagedDeviceIdByAzureAdDeviceId(string azureAdDeviceId);
    }
}
