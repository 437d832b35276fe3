/*
 * Password manager settings: two feature flags that start off, authorization requirements, a
 * default generated password length of 20, key vault client and tenant details, and a link expiry
 * in hours.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

/// <summary>
/// class for password manager policies 
/// </summary>
public class PasswordManagerPolicyUi : PolicyUiBase
{
    public bool PasswordManagerEnabled { get; set; } = false;
    public bool CertificateManagerEnabled { get; set; } = false;

    public bool RequireAuthorizationForSendingPasswords { get; set; }

    public bool RequireAuthorizationForNewTenantAdminPasswords { get; set; }

    public int GeneratePasswordDefaultLength { get; set; } = 20;

    public string? KeyVaultClientId { get; set; }

    /// <summary>
    /// Starts true. The client secret below is nullable and marked WriteOnlySecret.
    /// </summary>
    public bool UseExistingKeyVaultClientSecret { get; set; } = true;

    [WriteOnlySecret]
    public string? KeyVaultClientSecret { get; set; }

    public string? KeyVaulBaseUrl { get; set; }

    public string? KeyVaultTenantId { get; set; }

    /// <summary>
    /// Counted in whole hours. It has no initialiser, so it is 0 unless set.
    /// </summary>
    public int PasswordsListViewLinkExpiresInHours { get; set; }
    public string? DataCrossTenant { get; set; }
    public string? Authorization { get; set; }
}
