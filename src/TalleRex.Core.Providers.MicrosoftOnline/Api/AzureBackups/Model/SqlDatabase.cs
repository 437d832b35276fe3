/*
 * Deserialization model for SQL databases that adds a top-level location next to the shared entity
 * fields.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class SqlDatabasesResponse : ResponseBase<SqlDatabase[]>;
public class SqlDatabase : EntityBase<SqlDatabaseProperties>
{
    /// <summary>
    /// Read from the entity root, not from "properties".
    /// </summary>
    [JsonProperty("location")] public string Location { get; set; }
}

public class SqlDatabaseProperties
{
    [JsonProperty("earliestRestoreDate")] public DateTime? EarliestRestoreDate { get; set; }
    [JsonProperty("status")] public string Status { get; set; }
    [JsonProperty("secondaryType")] public string SecondaryType { get; set; }
}
