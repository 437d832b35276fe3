using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

/// <summary>
/// One page of AzureSqlDatabaseItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureSqlDatabases
{
    [JsonProperty("value")] public AzureSqlDatabaseItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
