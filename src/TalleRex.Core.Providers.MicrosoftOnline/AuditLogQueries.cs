/*
 * Deserialization shape for one page of audit log queries; NextLink stays null when the response
 * omits it.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
public class AuditLogQueries
{
    [JsonProperty("value")] public AuditLogQuery[] Value { get; set; }
    [JsonProperty("@odata.nextLink")] public string NextLink { get; set; }
}
