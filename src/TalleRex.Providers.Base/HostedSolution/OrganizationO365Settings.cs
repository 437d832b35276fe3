namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// The Microsoft 365 tenant settings that an organization keeps: the tenant it is bound to, the
/// app registered in it, and the sync and notification options of the portal.
/// </summary>
public class OrganizationO365Settings
{
    public Guid? TenantId { get; set; }
    public string TenantDefaultDomain { get; set; }
    public string TenantApplicationClientId { get; set; }
    public string Username { get; set; }
    public bool? IsExternalTenant { get; set; }

    /// <summary>
    /// Reads a null IsExternalTenant as false.
    /// </summary>
    public bool IsExternalTenantBool => IsExternalTenant ?? false;

    public bool FullQuotaSubscription { get; set; }
    public bool AADUsersImportPending { get; set; }
    public bool ChangingAzureSubscriptionFriendlyNameInProgress { get; set; }
    public bool InstallTelrivanForAllUsers { get; set; }
    public bool ConsentTelrivanAppForAllUsers { get; set; }
    public bool AppPermissionsReadOnly { get; set; }
    public bool AppPermissionsAllowUserManagement { get; set; }
    public bool SyncImmutableId { get; set; }
    public bool SyncPasswords { get; set; }
    public bool SyncAdministrativeUnits { get; set; }
    public bool IsTenantOnPremiseSyncEnabled { get; set; }
    public bool EntraIdDeviceSyncDisabled { get; set; }
    public bool FederatedDomain { get; set; }
    public bool CustomerDeniesGdap { get; set; }
    public string DefaultGdapPolicyName { get; set; }
    public bool ExcludeFromServerAdminReport { get; set; }
    public bool DisableMissingUsersAutoImport { get; set; }
    public bool EnableMissingUsersNotifications { get; set; }
    public string EmailAddressesToNotify { get; set; }
    public bool NotDisableExchangeOnlineWhenExchangeOnPrimiseExists { get; set; }
    public string GuestUsersRedirectPage { get; set; }
    public bool DisplayConcealedNames { get; set; }
    public int AdminServiceLevel { get; set; }
    public int AdminLocationId { get; set; }
    public OrganizationAzureSettings? OrganizationAzureSettings { get; set; }
    public OrganizationO365SettingsAzureBulkToken AzureBulkToken { get; set; }

    /// <summary>The organization the settings belong to, for provider work that is scoped to it.</summary>
    public OrganizationO365SettingsCustomer Customer { get; set; }
}

/// <summary>The organization (its OrganizationId) whose tenant settings these are.</summary>
public class OrganizationO365SettingsCustomer
{
    public string OrganizationId { get; set; }
}
