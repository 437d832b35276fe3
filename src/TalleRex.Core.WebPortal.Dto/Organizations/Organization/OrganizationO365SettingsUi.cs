/*
 * Carries an organization's Office 365 tenant settings, with one computed flag over the nullable
 * external-tenant setting.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationO365SettingsUi
    {
        public Guid? TenantId { get; set; }
        public bool? IsExternalTenant { get; set; }
        /// <summary>
        /// Turns a null IsExternalTenant into false so callers get a plain bool; it has no setter
        /// and is worked out again on each read.
        /// </summary>
        public bool IsExternalTenantBool => IsExternalTenant ?? false;
        public bool FullQuotaSubscription { get; set; }
        public bool AADUsersImportPending { get; set; }
        public bool ChangingAzureSubscriptionFriendlyNameInProgress { get; set; }
        public bool InstallTelrivanForAllUsers { get; set; }
        public bool ConsentTelrivanAppForAllUsers { get; set; }
        public string TenantApplicationClientId { get; set; }
        public OrganizationAzureSettingsUi OrganizationAzureSettings { get; set; }
        public bool AppPermissionsReadOnly { get; set; }
        public bool AppPermissionsAllowUserManagement { get; set; }
    }
}
