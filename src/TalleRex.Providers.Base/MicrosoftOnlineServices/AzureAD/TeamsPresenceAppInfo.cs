namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The application that reads Teams presence in a customer tenant. ClientSecret is set only
/// when a secret was just created; IsCompliant is true when MissingPermissions is empty.
/// PriorKeyIds lists the key ids of the secrets the application held before a new one was added.
/// </summary>
public class TeamsPresenceAppInfo
{
    public Guid AzureTenantId { get; set; }
    public string ApplicationClientId { get; set; }
    public string DisplayName { get; set; }
    public string ClientSecret { get; set; }
    public DateTime? SecretExpirationUtc { get; set; }
    public bool IsCompliant { get; set; }
    public List<string> MissingPermissions { get; set; }
    public List<string> Diagnostics { get; set; }
    public List<string> PriorKeyIds { get; set; }
}
