using Newtonsoft.Json.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;

/// <summary>
/// The configuration of an Azure Backup vault: its settings as Azure returns them and the
/// Resource Guard proxies that protect it.
/// </summary>
public class AzureBackupVaultConfig
{
    public JObject Properties { get; set; }
    public AzureBackupResourceGuardProxyItem[] ResourceGuardProxies { get; set; }
}
