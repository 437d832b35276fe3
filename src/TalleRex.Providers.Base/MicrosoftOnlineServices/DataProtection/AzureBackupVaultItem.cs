using Newtonsoft.Json.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;

/// <summary>
/// An Azure resource as the Resource Manager returns it; Id is its resource path,
/// Properties its settings as they came.
/// </summary>
public class AzureBackupVaultItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
    public JObject Properties { get; set; }
}
