/*
 * Provisioning states a Log Analytics entity can report, listed alphabetically.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public enum EntityStatus
    {
        Canceled,
        Creating,
        Deleting,
        Failed,
        ProvisioningAccount,
        Succeeded
    }
}
