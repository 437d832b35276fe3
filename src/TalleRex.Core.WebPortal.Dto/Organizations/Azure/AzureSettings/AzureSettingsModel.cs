/*
 * Carries everything the Azure settings page shows and posts back for one organization. It holds
 * flags that decide which sections are visible and the values of those settings. It also holds
 * nested models for the customer agreement, a new tenant, the tenant profile and the bulk token,
 * plus status flags for the tenant application, GDAP relationships and PIM requirements. Fixed
 * mode strings and one derived flag sit alongside the plain properties. The bulk token model and
 * the Conditional Access check result are declared beside it.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using System;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings
{
    public class AzureSettingsModel
    {
        // Modes
        public static string RegenerateMode
        {
            get
            {
                return "regenerate";
            }
        }

        public static string AttachMode
        {
            get
            {
                return "attach";
            }
        }

        public static string AppPermissionsReadOnlyOnMode
        {
            get
            {
                return "appPermissionsReadOnlyOn";
            }
        }

        public static string AppPermissionsReadOnlyOffMode
        {
            get
            {
                return "appPermissionsReadOnlyOff";
            }
        }

        /// <summary>
        /// The literal is worded differently from the property name, so code matching on it depends
        /// on the exact literal text.
        /// </summary>
        public static string AppPermissionsAllowUserManagementOnMode
        {
            get
            {
                return "appPermissionsReadOnlyUserMgmtOn";
            }
        }

        /// <summary>
        /// A key string kept with the modes, though it is not one of them.
        /// </summary>
        public static string TenantAdminOAuthKey
        {
            get
            {
                return "TenantAdminOAuthV2";
            }
        }

        public bool IsNewTenantMode { get; set; }
        public bool AdminServicesVisible { get; set; }
        /// <summary>
        /// CustomerAgreement and NewTenant start as new instances, so a freshly built model never
        /// has them null unless a caller sets null.
        /// </summary>
        public CustomerAgreementModel CustomerAgreement { get; set; } = new CustomerAgreementModel();
        public NewTenantModel NewTenant { get; set; } = new NewTenantModel();
        public bool FederatedVisible { get; set; }
        public bool Federated { get; set; }
        public bool ExcludeFromServerAdminReport { get; set; }
        public bool DisableMissingUsersAutoImport { get; set; }
        public string GuestsRedirectPageContent { get; set; }
        public bool GuestsRedirectUrlVisible { get; set; }
        public bool EnableMissingNotification { get; set; }
        public bool NotDisableExchangeOnline { get; set; }
        public string AddressesToNotify { get; set; }
        public string BudgetAlertEmail { get; set; }
        public string TenantId { get; set; }
        
        public string TenantAppId { get; set; }

        /// <summary>
        /// True only when TenantAppId is neither null nor empty. For example, null and "" give
        /// false, while " " gives true, because whitespace is not trimmed.
        /// </summary>
        public bool TenantAppIdExists
        {
            get
            {
                return !String.IsNullOrEmpty(this.TenantAppId);
            }
        }

        public bool O365ImmutableIdSync { get; set; }
        public bool O365PasswordSync { get; set; }
        public bool FullQuotaSubscription { get; set; }
        public bool SyncAdminUnits { get; set; }
        public bool FullQuotaSubscriptionVisible { get; set; }
        public bool UnbindCustomerIdVisible { get; set; }
        public bool RegenerateApiCredVisible { get; set; }
        public bool RegisterApiVisible { get; set; }
        /// <summary>
        /// Defaults to 30 days when nothing else is assigned.
        /// </summary>
        public int OneDriveRetentionDays { get; set; } = 30;
        public bool OneDriveRetentionDaysVisible { get; set; }
        public bool ExcludeFromServerAdminReportVisible { get; set; }
        public bool OtherSettingsVisible { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned, unlike CustomerAgreement and
        /// NewTenant.
        /// </summary>
        public TenantProfileUi ProfileInfo { get; set; }
        public bool EnableSendingConsumedReport { get; set; }
        public bool EnableSendingConsumedReportVisible { get; set; }
        public bool DisableBudgetNotificationsVisible { get; set; }
        public bool DisableBudgetNotifications { get; set; }
        public bool AzureBudgetVisible { get; set; }
        /// <summary>
        /// Nullable, so a budget that was never set stays distinct from a budget of 0.
        /// </summary>
        public int? AzureBudget { get; set; }
        public AlertSettingUi AzureBudgetWarningAlert { get; set; }
        public AlertSettingUi AzureBudgetExceedAlert { get; set; }
        public bool IsAzureAdvisorReportEnabled { get; set; }
        public string AzureAdvisorReportEmail { get; set; }

        /// <summary>
        /// A more detailed message to display after a save operation.
        /// </summary>
        public string SaveResultMessage { get; set; }

        /// <summary>
        /// A warning message to display when an operation partially succeeds or has a warning.
        /// </summary>
        public string SaveResultMessageWarning { get; set; }

        /// <summary>
        /// Warn users after events like OAuth token regeneration.
        /// </summary>
        public string RegenerateResultMessageWarning { get; set; }

        #region AzureGDAP
        public bool IsOpening { get; set; }

        public bool IsP2LicenseExists { get; set; }
        public bool PolicyMatchRelationshipExists { get; set; }
        public DelegatedAdminRelationshipUi AdminRelationship { get; set; }

        /// <summary>
        /// Can be null as well as true or false, so readers must handle all three states.
        /// </summary>
        public bool? GdapAccessAssignmentsExists { get; set; }

        public bool CustomerDeniesGdap { get; set; }

        /// <summary>
        /// String arrays in this model start empty rather than null, so a new instance can be
        /// enumerated without a null check.
        /// </summary>
        public string[] AvailableGdapPolicyNames { get; set; } = Array.Empty<string>();
        public string DefaultGdapPolicyName { get; set; }
        #endregion

        // AzureDC - External Statuses
        public bool EntraIdDeviceSyncDisabled { get; set; }
        public bool IsTenantOnPremiseSyncEnabled { get; set; }
        public bool IsDeltaLinkFailed { get; set; }
        public bool AppPermissionsReadOnly { get; set; }
        public bool AppPermissionsAllowUserManagement { get; set; }
        public bool AppPermissionsNotCompliant { get; set; }
        public bool GdapGlobalAdminRoleExists { get; set; }
        public bool IsApplicationExists { get; set; }

        public bool IsApplicationExistenceUnverifiable { get; set; }

        public string[] PimAuthorizationRequiredRolesIds { get; set; } = Array.Empty<string>();
        public string[] PimAuthorizationRequiredGroupsIds { get; set; } = Array.Empty<string>();
        public string[] PimEligibleGroupsIds { get; set; } = Array.Empty<string>();
        /// <summary>
        /// Defaults to a fixed partner name literal when nothing else is assigned.
        /// </summary>
        public string CspPartnerName { get; set; } = "Sytera";
        /// <summary>
        /// Has no initializer, so it is null until the bulk token section is filled.
        /// </summary>
        public AzureSettingsModelBulkTokenUi AzureBulkToken { get; set; }

        public bool CanViewAdminRelationships { get; set; }

        public bool CanEditAdminRelationships { get; set; }
        public bool CanCreateAdminRelationships { get; set; }

        public bool IsAdminAccount { get; set; }
    }

    /// <summary>
    /// Bulk token details and the checks shown with them, each with its own status text. The
    /// Display attributes supply the field labels.
    /// </summary>
    public class AzureSettingsModelBulkTokenUi
    {
        [Display(Name = "Token")]
        [WriteOnlySecret]
        public string BulkToken { get; set; }

        [Display(Name = "Expiration Date")]
        public DateTime? BulkTokenExpirationDate { get; set; }

        [Display(Name = "Package User UPN")]
        public string PackageUserUpn { get; set; }

        public string TokenStatus { get; set; }
        public string TokenStatusMessage { get; set; }

        public int? DeviceJoinQuota { get; set; }
        public string DeviceJoinQuotaStatus { get; set; }

        /// <summary>
        /// Unlike the arrays in AzureSettingsModel, this has no initializer and may be null.
        /// </summary>
        public BprtCaPolicyCheckResult[] CaPolicyResults { get; set; }

        /// <summary>
        /// Three-state flag, with its status text held separately in WcdAppConsentStatus.
        /// </summary>
        public bool? WcdAppConsented { get; set; }
        public string WcdAppConsentStatus { get; set; }

        /// <summary>
        /// Defaults to true, so an existing token is chosen unless the caller clears this.
        /// </summary>
        public bool UseExistingBulkToken { get; set; } = true;

        public string DeviceJoinRightsStatus { get; set; }
        public string DeviceJoinRightsMessage { get; set; }

        // T2T fields
        public bool IsT2TMode { get; set; }
        public string TargetTenantDomain { get; set; }
        public bool TokenTenantMismatch { get; set; }
        public string TokenTenantMismatchMessage { get; set; }
    }

    /// <summary>Represents a Conditional Access policy that may block BPRT token creation.</summary>
    public class BprtCaPolicyCheckResult
    {
        public string PolicyId { get; set; }
        public string PolicyName { get; set; }
        public string Issue { get; set; }
        /// <summary>
        /// Records whether the package user is excluded from the policy named by PolicyId and
        /// PolicyName.
        /// </summary>
        public bool UserExcluded { get; set; }
    }
}
