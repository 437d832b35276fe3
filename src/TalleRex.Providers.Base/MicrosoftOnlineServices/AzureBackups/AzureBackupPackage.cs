using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// What one read of a tenant's Azure backups gathers: the protected items found, whether the read succeeded and its log.
/// </summary>
public class AzureBackupPackage
{
    public bool Success { get; set; }
    public ExternalLog Log { get; set; }
    public List<AzureProtectedItem> ProtectedItems { get; set; } = new List<AzureProtectedItem>();
}
