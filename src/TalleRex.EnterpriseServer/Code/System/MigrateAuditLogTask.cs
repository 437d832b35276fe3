using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Log;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// The work of SCHEDULE_TASK_MIGRATE_AUDIT_LOG_SEPARATE_DB: the audit log moves to a database of its own beside the
/// main one (its file name with DB_SUFFIX), copied BATCH_SIZE records at a time with BATCH_PAUSE_MS between batches;
/// the cutover copies what came meanwhile and drops the main table in one transaction, and from then on
/// <see cref="AuditLogDatabase"/> attaches the new database to every connection. The progress is the audit log
/// migration state that the system settings page shows; a run stopped midway goes on from the last record copied,
/// and once the move is done the schedule's _COMPLETED flag shows its panel's done notice. A move that fails is mailed
/// to the schedule's notification groups, where it has any (DbMigrationFailedNotificationLetter, [Error]).
/// </summary>
public class MigrateAuditLogTask(EnterpriseServerContext db, SystemController system, ITaskManager tasks, IUserController users, SecurityContext security)
    : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_MIGRATE_AUDIT_LOG_SEPARATE_DB";
    public static readonly string[] Parameters = ["DB_SUFFIX=_AuditLog", "BATCH_SIZE:Integer=5000", "BATCH_PAUSE_MS:Integer=2000"];

    private const string Settings = AuditLogDatabase.SettingsName;
    private static readonly Regex Create = new(@"^CREATE (UNIQUE )?(TABLE|INDEX) ", RegexOptions.Compiled);

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        int Number(string id, int fallback) => int.TryParse(schedule.Value(id), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : fallback;
        var (suffix, batch, pause) = (string.IsNullOrWhiteSpace(schedule.Value("DB_SUFFIX")) ? "_AuditLog" : schedule.Value("DB_SUFFIX").Trim(), Number("BATCH_SIZE", 5000), Number("BATCH_PAUSE_MS", 2000));
        if (system.GetAuditLogMigrationState().State == "Completed")
        {
            tasks.Write($"The audit log is in its own database already ({system.Value(Settings, AuditLogDatabase.PathProperty)}).");
            MarkCompleted(schedule.ScheduleId);
            return;
        }

        var connectionString = db.Database.GetConnectionString();
        var main = new SqliteConnectionStringBuilder(connectionString).DataSource;
        var path = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(main)) ?? ".", Path.GetFileNameWithoutExtension(main) + suffix + Path.GetExtension(main));
        system.SyncAuditLogTaskParameters(suffix, batch, pause);
        State("Initialising");
        system.WriteValue(Settings, "StartedUtc", DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
        try
        {
            await using var connection = new SqliteConnection(connectionString);
            await connection.OpenAsync(cancellation);
            Execute(connection, $"ATTACH DATABASE $path AS {AuditLogDatabase.SchemaName}", path);
            var ddl = new List<string>();
            await using (var read = connection.CreateCommand())
            {
                read.CommandText = "SELECT sql FROM main.sqlite_master WHERE tbl_name = 'AuditLog' AND sql IS NOT NULL ORDER BY type DESC";
                await using var reader = await read.ExecuteReaderAsync(cancellation);
                while (await reader.ReadAsync(cancellation))
                    ddl.Add(reader.GetString(0));
            }
            foreach (var statement in ddl)
                Execute(connection, Create.Replace(statement, $"CREATE $1$2 IF NOT EXISTS {AuditLogDatabase.SchemaName}."), null);
            tasks.Write($"The audit log goes to {path}.");

            State("InProgress");
            const string copy = $"INSERT INTO {AuditLogDatabase.SchemaName}.AuditLog SELECT * FROM main.AuditLog WHERE Id > $last ORDER BY Id";
            long Last() => Execute(connection, $"SELECT IFNULL(MAX(Id), 0) FROM {AuditLogDatabase.SchemaName}.AuditLog", null, scalar: true);
            for (var copied = 1; copied > 0;)
            {
                cancellation.ThrowIfCancellationRequested();
                copied = (int)Execute(connection, copy + " LIMIT $batch", Last(), batch: batch);
                system.WriteValue(Settings, "LastCopiedAuditLogId", Last().ToString(CultureInfo.InvariantCulture));
                tasks.Write($"{copied} record(s) copied, up to record {Last()}.");
                if (copied > 0 && pause > 0)
                    await Task.Delay(pause, cancellation);
            }

            State("Cutover");
            Execute(connection, "BEGIN IMMEDIATE", null);
            var rest = Execute(connection, copy, Last());
            Execute(connection, "DROP TABLE main.AuditLog", null);
            Execute(connection, "COMMIT", null);
            tasks.Write($"Cutover: {rest} record(s) written meanwhile copied; the main database's audit log dropped.");
            system.WriteValue(Settings, AuditLogDatabase.PathProperty, path);
            system.WriteValue(Settings, "CompletedUtc", DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
            State("Completed");
            MarkCompleted(schedule.ScheduleId);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            system.WriteValue(Settings, "LastErrorUtc", DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
            system.WriteValue(Settings, "LastErrorMessage", ex.Message);
            if (schedule.NotificationGroupIds?.Length > 0)
                ReportLetter.Send(db, system, users, security, tasks, schedule, null, "DbMigrationFailedNotificationLetter", "The audit log's move to its own database failed",
                    $"<p>{WebUtility.HtmlEncode(ex.Message)}</p>", new Dictionary<string, string> { ["Error"] = WebUtility.HtmlEncode(ex.Message) });
            throw;
        }
    }

    private void State(string state) => system.WriteValue(Settings, "State", state);

    private static long Execute(SqliteConnection connection, string sql, object? value, int batch = 0, bool scalar = false)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        if (sql.Contains("$path"))
            command.Parameters.AddWithValue("$path", value);
        if (sql.Contains("$last"))
            command.Parameters.AddWithValue("$last", value);
        if (sql.Contains("$batch"))
            command.Parameters.AddWithValue("$batch", batch);
        return scalar ? Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture) : command.ExecuteNonQuery();
    }

    /// <summary>The schedule's _COMPLETED flag, which its panel reads to show the done notice.</summary>
    private void MarkCompleted(int scheduleId)
    {
        if (db.ScheduleParameters.Any(p => p.ScheduleID == scheduleId && p.ParameterID == "_COMPLETED"))
            return;
        db.ScheduleParameters.Add(new ScheduleParametersEntity { ScheduleID = scheduleId, ParameterID = "_COMPLETED", ParameterValue = bool.TrueString });
        db.SaveChanges();
    }
}
