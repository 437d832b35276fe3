/*
 * Deserialization model for long-term-retention SQL backups. Its DateTime fields are non-nullable,
 * so a missing key yields DateTime.MinValue.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class SqlDatabaseBackupsResponse : ResponseBase<SqlDatabaseBackup[]>;
public class SqlDatabaseBackup : EntityBase<SqlDatabaseBackupProperties>;

public class SqlDatabaseBackupProperties
{
    [JsonProperty("serverName")] public string ServerName { get; set; }
    [JsonProperty("serverCreateTime")] public DateTime ServerCreateTime { get; set; }
    [JsonProperty("databaseName")] public string DatabaseName { get; set; }
    [JsonProperty("backupTime")] public DateTime BackupTime { get; set; }
    [JsonProperty("backupExpirationTime")] public DateTime BackupExpirationTime { get; set; }
}
