namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Which API permission set the tenant application holds or is to be given. Unknown means
/// the set could not be read; None means no known set matched.
/// </summary>
public enum TenantAppPermissionsScope
{
    Unknown,
    None,
    Default,
    ReadOnly,
    ReadOnlyWithUserManagement,
    UserManagementExtra,
    ApplicationRequiredResourceOnly,
    CspExplicit,
    Delegated,
    Application
}
