using System.Data.Common;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace TalleRex.EnterpriseServer.Code.Log;

/// <summary>
/// The audit log's database of its own, once <see cref="System.MigrateAuditLogTask"/> has moved the log there: each
/// connection of the Enterprise Server's context attaches it (the file that the migration settings' AuditLogDb
/// names), and the AuditLog table, which is no longer in the main database, is found there by its plain name, so
/// the audit log pages, the task manager's records and the cleaning tasks read and write it unchanged.
/// </summary>
public sealed class AuditLogDatabase : DbConnectionInterceptor
{
    internal const string SchemaName = "auditlog";
    internal const string SettingsName = "AuditLogMigration";
    internal const string PathProperty = "AuditLogDb";

    public override void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData) => Attach(connection);

    public override Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default)
    {
        Attach(connection);
        return Task.CompletedTask;
    }

    private static void Attach(DbConnection connection)
    {
        string? path;
        try
        {
            using var read = connection.CreateCommand();
            read.CommandText = "SELECT PropertyValue FROM SystemSettings WHERE SettingsName = $settings AND PropertyName = $property "
                               + "AND NOT EXISTS (SELECT 1 FROM pragma_database_list WHERE name = $schema)";
            Parameter(read, "$settings", SettingsName);
            Parameter(read, "$property", PathProperty);
            Parameter(read, "$schema", SchemaName);
            path = read.ExecuteScalar() as string;
        }
        catch (SqliteException)
        {
            // A new database has no settings table yet.
            return;
        }
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return;
        using var attach = connection.CreateCommand();
        attach.CommandText = $"ATTACH DATABASE $path AS {SchemaName}";
        Parameter(attach, "$path", path);
        attach.ExecuteNonQuery();
    }

    private static void Parameter(DbCommand command, string name, object value)
    {
        var parameter = command.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value;
        command.Parameters.Add(parameter);
    }
}
