namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Configuration for Azure Blob Storage authentication.
/// Uses a service principal (client credentials) for authentication.
/// </summary>
public class AzureBlobClientOptions
{
    /// <summary>
    /// Values are stored as given, with no null or format checks.
    /// </summary>
    public AzureBlobClientOptions(string tenantId, string tenantAppClientId, string tenantAppClientSecret, string storageAccountName)
    {
        TenantId = tenantId;
        TenantAppClientId = tenantAppClientId;
        TenantAppClientSecret = tenantAppClientSecret;
        StorageAccountName = storageAccountName;

    }
    
    /// <summary>
    /// Get-only, so the options cannot change after construction.
    /// </summary>
    public string TenantId { get;}
    public string TenantAppClientId { get;}
    public string TenantAppClientSecret { get;}
    public string StorageAccountName { get;}
}
