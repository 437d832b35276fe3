/*
 * Deserialization shape for one page of audit log records; NextLink stays null when the response
 * omits it.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
public class AuditLogRecords
{
    [JsonProperty("value")] public AuditLogRecord[] Value { get; set; }
    [JsonProperty("@odata.nextLink")] public string NextLink { get; set; }
}
