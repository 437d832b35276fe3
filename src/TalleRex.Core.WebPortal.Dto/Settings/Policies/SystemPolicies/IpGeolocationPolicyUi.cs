/*
 * Holds the settings for an IP geolocation API and for an Azure Maps account, including its SAS
 * tenant and client, subscription, resource group, account name and managed-identity principal.
 * Each of the three secrets is marked WriteOnlySecret and paired with a UseExisting flag; the flag
 * starts true while the secret starts empty.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies
{
    public class IpGeolocationPolicyUi : PolicyUiBase
    {
        public bool GeolocationApiEnabled { get; set; }

        [WriteOnlySecret]
        public string GeolocationApiKey { get; set; } = string.Empty;

        public bool UseExistingGeolocationApiKey { get; set; } = true;

        /// <summary>
        /// Zero by default; the class sets no lower bound.
        /// </summary>
        public int GeolocationRefreshDays { get; set; }

        [WriteOnlySecret]
        public string AzureMapsApiKey { get; set; } = string.Empty;

        public bool UseExistingAzureMapsApiKey { get; set; } = true;

        public string AzureMapsSasTenantId { get; set; } = string.Empty;

        public string AzureMapsSasClientId { get; set; } = string.Empty;

        [WriteOnlySecret]
        public string AzureMapsSasClientSecret { get; set; } = string.Empty;

        public bool UseExistingAzureMapsSasClientSecret { get; set; } = true;

        public string AzureMapsSubscriptionId { get; set; } = string.Empty;

        public string AzureMapsResourceGroup { get; set; } = string.Empty;

        public string AzureMapsAccountName { get; set; } = string.Empty;

        public string AzureMapsManagedIdentityPrincipalId { get; set; } = string.Empty;
    }
}
