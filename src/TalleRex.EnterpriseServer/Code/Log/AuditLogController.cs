using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Log
{
    /// <summary>
    /// The audit log that ITaskManager writes. A user reads the records of its own account and of the accounts under
    /// it; an administrator reading its own account reads them all (anonymous sign-in failures included).
    /// SQLite cannot compare or sort DateTimeOffset columns, so the dates are applied to the rows that the other
    /// criteria select, in memory.
    /// </summary>
    public class AuditLogController : IAuditLogController
    {
        /// <summary>The item name that the cleaning filters give for "no item name" (the item list's &lt;No Value Set&gt;).</summary>
        internal const string BlankItemName = "__BLANK";

        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;

        public AuditLogController(EnterpriseServerContext db, SecurityContext security)
        {
            _db = db;
            _security = security;
        }

        public AuditLogRecordsPaged GetAuditLogRecordsPaged(AuditLogTablePagedFilter filter)
        {
            var rows = Sort(Match(Criteria.From(filter)), filter.SortColumn);
            var page = filter.PageSize > 0 && filter.PageSize < int.MaxValue
                ? rows.Skip((int)Math.Min(int.MaxValue, (long)Math.Max(0, filter.PageIndex) * filter.PageSize)).Take(filter.PageSize)
                : rows;
            return new AuditLogRecordsPaged
            {
                Records = ToRecords(page.ToList(), filter.WithExecutionLog),
                TotalCount = rows.Count
            };
        }

        public byte[] GenerateAuditLogXlsx(AuditLogTablePagedFilter filter)
        {
            var records = ToRecords(Sort(Match(Criteria.From(filter)), filter.SortColumn), false);
            var header = new[] { "Id", "Severity", "Start date", "Finish date", "Source", "Task", "Item", "User" };
            var lines = records.Select(r => new object[]
            {
                r.Id, ((AuditLogSeverity)r.SeverityId).ToString(), r.StartDate, r.FinishDate, r.SourceName, r.TaskName, r.ItemName ?? string.Empty, r.Username ?? string.Empty
            });
            return Xlsx("AuditLog", header, lines);
        }

        public DataSet GetAuditLogSources()
        {
            RequireSignedIn();
            var table = new DataTable("Sources");
            table.Columns.Add("SourceName", typeof(string));
            foreach (var name in _db.AuditLogSources.AsNoTracking().OrderBy(s => s.SourceName).Select(s => s.SourceName))
                table.Rows.Add(name);
            return Wrap(table);
        }

        public DataSet GetAuditLogTasks(string sourceName) => GetAuditLogTasksWithSource(sourceName);

        public DataSet GetAuditLogTasksWithSource(string sourceName)
        {
            RequireSignedIn();
            var table = new DataTable("Tasks");
            table.Columns.Add("SourceName", typeof(string));
            table.Columns.Add("TaskName", typeof(string));
            table.Columns.Add("TaskDescription", typeof(string));
            var tasks = _db.AuditLogTasks.AsNoTracking().Where(t => string.IsNullOrEmpty(sourceName) || t.SourceName == sourceName)
                .OrderBy(t => t.SourceName).ThenBy(t => t.TaskName).ToList();
            foreach (var task in tasks)
                table.Rows.Add(task.SourceName, task.TaskName, (object?)task.TaskDescription ?? DBNull.Value);
            return Wrap(table);
        }

        public DataSet GetAuditLogItems(string sourceName, string taskName)
        {
            var query = Visible(_db.AuditLog.AsNoTracking(), null)
                .Where(a => a.ItemName != null && a.ItemName != "");
            if (!string.IsNullOrEmpty(sourceName))
                query = query.Where(a => a.SourceName == sourceName);
            if (!string.IsNullOrEmpty(taskName))
                query = query.Where(a => a.TaskName == taskName);
            var table = new DataTable("Items");
            table.Columns.Add("ItemName", typeof(string));
            foreach (var name in query.Select(a => a.ItemName).Distinct().OrderBy(n => n).Take(1000).ToList())
                table.Rows.Add(name);
            return Wrap(table);
        }

        public DataSet GetAuditLogCustomers(int userId) => CustomersDataSet(_db, _security, userId);

        public DataSet GetAuditLogCustomerOrganizations(int userId) =>
            OrganizationsDataSet(_db, _security, userId, users => _db.AuditLog.Where(a => a.ItemId > 0 && users.Contains(a.UserId)).Select(a => a.ItemId));

        public LogRecord GetAuditLogRecord(long logId)
        {
            var entity = _db.AuditLog.AsNoTracking().FirstOrDefault(a => a.Id == logId);
            if (entity == null || !CanRead(entity.UserId))
                return null;
            var record = ToRecords([Row.From(entity)], false).Single();
            record.FormattedExecutionLog = entity.ExecutionLog == null ? string.Empty : Encoding.UTF8.GetString(entity.ExecutionLog);
            record.ExecutionLog = ExecutionLogOf(entity.ExecutionLog);
            return record;
        }

        public int DeleteAuditLogRecords(AuditLogClearFilter filter)
        {
            return Delete(Match(Criteria.From(filter)));
        }

        public int CountAuditLogRecordsForUser(AuditLogUserClearFilter filter) => Match(Criteria.From(filter)).Count;

        public int DeleteAuditLogRecordsForUser(AuditLogUserClearFilter filter) => Delete(Match(Criteria.From(filter)));

        public int DeleteAuditLogRecordsComplete()
        {
            if (!_security.IsAdministrator)
                throw new UnauthorizedAccessException("Only an administrator clears the whole audit log.");
            return _db.AuditLog.ExecuteDelete();
        }

        /// <summary>The user and every account under it in the owner tree.</summary>
        internal static HashSet<int> UserTree(EnterpriseServerContext db, int userId)
        {
            var result = new HashSet<int> { userId };
            var level = new List<int> { userId };
            while (level.Count > 0)
            {
                var current = level;
                level = db.Users.AsNoTracking().Where(u => u.OwnerID != null && current.Contains(u.OwnerID.Value))
                    .Select(u => u.UserID).ToList().Where(result.Add).ToList();
            }
            return result;
        }

        /// <summary>
        /// The customers of a user that the audit log can be filtered by (its whole tree, peers included), after a row
        /// saying whether the user is an administrator; the archive's filter reads the same two tables.
        /// </summary>
        internal static DataSet CustomersDataSet(EnterpriseServerContext db, SecurityContext security, int userId)
        {
            if (userId <= 0)
                userId = security.EffectiveUserId;
            security.CheckUserAccess(db, userId);
            var isAdminTable = new DataTable("User");
            isAdminTable.Columns.Add("IsAdmin", typeof(bool));
            isAdminTable.Rows.Add(db.Users.AsNoTracking().Any(u => u.UserID == userId && u.RoleID == (int)UserRole.Administrator));

            var customers = new DataTable("Customers");
            customers.Columns.Add("UserID", typeof(int));
            customers.Columns.Add("DisplayName", typeof(string));
            customers.Columns.Add("IsPeer", typeof(bool));
            var tree = UserTree(db, userId);
            tree.Remove(userId);
            var treeIds = tree.ToList();
            var users = db.Users.AsNoTracking().Where(u => treeIds.Contains(u.UserID))
                .Select(u => new { u.UserID, u.Username, u.FirstName, u.LastName, u.IsPeer }).ToList();
            foreach (var user in users.OrderBy(u => u.Username, StringComparer.OrdinalIgnoreCase))
            {
                var name = $"{user.FirstName} {user.LastName}".Trim();
                customers.Rows.Add(user.UserID, name.Length == 0 ? user.Username : $"{name} ({user.Username})", user.IsPeer);
            }

            var set = new DataSet();
            set.Tables.Add(isAdminTable);
            set.Tables.Add(customers);
            return set;
        }

        /// <summary>
        /// The organizations that the user's tree has audit records about: the service items that hold an
        /// organization (ExchangeOrganizations), named by their organization id.
        /// </summary>
        internal static DataSet OrganizationsDataSet(EnterpriseServerContext db, SecurityContext security, int userId,
            Func<List<int>, IQueryable<int>> itemIdsOfUsers)
        {
            if (userId <= 0)
                userId = security.EffectiveUserId;
            security.CheckUserAccess(db, userId);
            var tree = UserTree(db, userId).ToList();
            var itemIds = itemIdsOfUsers(tree).Distinct();
            var table = new DataTable("Organizations");
            table.Columns.Add("ItemID", typeof(int));
            table.Columns.Add("ItemName", typeof(string));
            foreach (var org in db.ExchangeOrganizations.AsNoTracking().Where(o => itemIds.Contains(o.ItemID))
                         .OrderBy(o => o.OrganizationID).Select(o => new { o.ItemID, o.OrganizationID }).ToList())
                table.Rows.Add(org.ItemID, org.OrganizationID);
            return Wrap(table);
        }

        private static DataSet Wrap(DataTable table)
        {
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }

        private void RequireSignedIn()
        {
            if (!_security.IsAuthenticated)
                throw new UnauthorizedAccessException("The audit log is read by a signed-in user.");
        }

        private bool CanRead(int recordUserId)
        {
            if (_security.IsAdministrator)
                return true;
            return recordUserId > 0 && _security.CanAccessUser(_db, recordUserId);
        }

        /// <summary>
        /// The records that the caller may read within the given user's tree: an administrator asking for its own
        /// account (or none) gets every record.
        /// </summary>
        private IQueryable<AuditLogEntity> Visible(IQueryable<AuditLogEntity> query, int? userId)
        {
            RequireSignedIn();
            var user = userId is > 0 ? userId.Value : _security.EffectiveUserId;
            _security.CheckUserAccess(_db, user);
            if (_security.IsAdministrator && (user == _security.EffectiveUserId || user == _security.UserId))
                return query;
            var tree = UserTree(_db, user).ToList();
            return query.Where(a => tree.Contains(a.UserId));
        }

        private List<Row> Match(Criteria c)
        {
            var query = Visible(_db.AuditLog.AsNoTracking(), c.UserId);
            if (c.CustomerId > 0)
            {
                _security.CheckUserAccess(_db, c.CustomerId);
                var customers = UserTree(_db, c.CustomerId).ToList();
                query = query.Where(a => customers.Contains(a.UserId));
            }
            if (c.PackageId > 0)
                query = query.Where(a => a.PackageId == c.PackageId);
            if (c.ItemId > 0)
                query = query.Where(a => a.ItemId == c.ItemId);
            if (c.CustomerOrganizationId > 0)
                query = query.Where(a => a.ItemId == c.CustomerOrganizationId);
            if (!string.IsNullOrWhiteSpace(c.SourceName))
                query = query.Where(a => a.SourceName == c.SourceName);
            if (!string.IsNullOrWhiteSpace(c.TaskName))
                query = query.Where(a => a.TaskName == c.TaskName);
            if (c.ItemName == BlankItemName)
                query = query.Where(a => a.ItemName == null || a.ItemName == "");
            else if (!string.IsNullOrWhiteSpace(c.ItemName))
            {
                var pattern = c.ItemName.Contains('%') ? c.ItemName : $"%{c.ItemName.Trim()}%";
                query = query.Where(a => a.ItemName != null && EF.Functions.Like(a.ItemName, pattern));
            }
            if (c.Severities != null)
                query = query.Where(a => c.Severities.Contains(a.SeverityId));

            var rows = query.Select(a => new Row
            {
                Id = a.Id, UserId = a.UserId, Username = a.Username, SeverityId = a.SeverityId, StartDate = a.StartDate,
                FinishDate = a.FinishDate, SourceName = a.SourceName, TaskName = a.TaskName, ItemId = a.ItemId, ItemName = a.ItemName
            }).ToList();

            var end = c.EndDate == default ? DateTimeOffset.MaxValue
                : c.EndDate.TimeOfDay == TimeSpan.Zero ? c.EndDate.AddDays(1).AddTicks(-1) : c.EndDate;
            return rows.Where(r => (c.StartDate == default || r.StartDate >= c.StartDate) && r.StartDate <= end).ToList();
        }

        private static List<Row> Sort(List<Row> rows, AuditLogViewColumns column)
        {
            IOrderedEnumerable<Row> sorted = column switch
            {
                AuditLogViewColumns.Id => rows.OrderByDescending(r => r.Id),
                AuditLogViewColumns.FinishDate => rows.OrderByDescending(r => r.FinishDate),
                AuditLogViewColumns.UserId => rows.OrderBy(r => r.UserId),
                AuditLogViewColumns.SeverityId => rows.OrderByDescending(r => r.SeverityId),
                AuditLogViewColumns.ItemId => rows.OrderBy(r => r.ItemId),
                AuditLogViewColumns.SourceName => rows.OrderBy(r => r.SourceName, StringComparer.OrdinalIgnoreCase),
                AuditLogViewColumns.TaskName => rows.OrderBy(r => r.TaskName, StringComparer.OrdinalIgnoreCase),
                AuditLogViewColumns.ItemName => rows.OrderBy(r => r.ItemName, StringComparer.OrdinalIgnoreCase),
                AuditLogViewColumns.Username or AuditLogViewColumns.UsernameCustomerOrganization => rows.OrderBy(r => r.Username, StringComparer.OrdinalIgnoreCase),
                _ => rows.OrderByDescending(r => r.StartDate)
            };
            return sorted.ThenByDescending(r => r.Id).ToList();
        }

        private LogRecord[] ToRecords(IReadOnlyCollection<Row> rows, bool withExecutionLog)
        {
            Dictionary<long, byte[]?> logs = new();
            if (withExecutionLog && rows.Count > 0)
            {
                var ids = rows.Select(r => r.Id).ToList();
                logs = _db.AuditLog.AsNoTracking().Where(a => ids.Contains(a.Id)).Select(a => new { a.Id, a.ExecutionLog })
                    .ToDictionary(a => a.Id, a => a.ExecutionLog);
            }

            return rows.Select(r => new LogRecord
            {
                Id = r.Id,
                SeverityId = r.SeverityId,
                StartDate = r.StartDate.UtcDateTime,
                FinishDate = r.FinishDate.UtcDateTime,
                SourceName = r.SourceName,
                TaskName = r.TaskName,
                ItemId = r.ItemId,
                ItemName = r.ItemName,
                UserId = r.UserId,
                Username = r.Username,
                UsernameCustomerOrganization = r.Username ?? string.Empty,
                FormattedStartDate = r.StartDate.ToString("G", CultureInfo.InvariantCulture),
                FormattedFinishDate = r.FinishDate.ToString("G", CultureInfo.InvariantCulture),
                FormattedExecutionLog = logs.TryGetValue(r.Id, out var log) && log != null ? Encoding.UTF8.GetString(log) : null,
                ExecutionLog = ExecutionLogOf(logs.GetValueOrDefault(r.Id))
            }).ToArray();
        }

        /// <summary>The execution log as TaskManager writes it (&lt;log&gt;&lt;parameters/&gt;&lt;records/&gt;&lt;/log&gt;).</summary>
        private static ExecutionLog ExecutionLogOf(byte[]? xml)
        {
            if (xml == null || xml.Length == 0)
                return new ExecutionLog();
            var log = XElement.Parse(Encoding.UTF8.GetString(xml));
            return new ExecutionLog
            {
                ExecutionLogParameters = log.Elements("parameters").Elements("parameter")
                    .Select(p => new ExecutionLogParameter { Name = (string?)p.Attribute("name") ?? string.Empty, Value = p.Value }).ToList(),
                ExecutionLogRecords = log.Elements("records").Elements("record").Select(r =>
                {
                    var date = DateTime.Parse((string?)r.Attribute("date") ?? string.Empty, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    return new ExecutionLogRecord
                    {
                        Date = date, StartedAtUtc = date, Severity = (AuditLogSeverity)((int?)r.Attribute("severity") ?? 0), Ident = (int?)r.Attribute("ident") ?? 0,
                        Information = (string?)r.Element("text") ?? string.Empty, StackTrace = (string?)r.Element("stackTrace") ?? string.Empty,
                        TextParameters = r.Elements("textParameters").Elements("value").Select(v => v.Value).ToArray()
                    };
                }).ToList()
            };
        }

        private int Delete(List<Row> rows)
        {
            var deleted = 0;
            foreach (var chunk in rows.Select(r => r.Id).Chunk(500))
                deleted += _db.AuditLog.Where(a => chunk.Contains(a.Id)).ExecuteDelete();
            return deleted;
        }

        /// <summary>
        /// A workbook of one sheet, the header row bold, text cells inline: the SpreadsheetML parts that Excel and
        /// the other readers need, no more.
        /// </summary>
        internal static byte[] Xlsx(string sheetName, IReadOnlyList<string> header, IEnumerable<object[]> lines)
        {
            static string Cell(int column, int row, object? value, bool bold)
            {
                var reference = ColumnName(column) + row.ToString(CultureInfo.InvariantCulture);
                var style = bold ? " s=\"1\"" : value is DateTime or DateTimeOffset ? " s=\"2\"" : string.Empty;
                return value switch
                {
                    null => $"<c r=\"{reference}\"{style}/>",
                    int or long or double or decimal => $"<c r=\"{reference}\"{style}><v>{Convert.ToString(value, CultureInfo.InvariantCulture)}</v></c>",
                    DateTime d => $"<c r=\"{reference}\"{style}><v>{d.ToOADate().ToString(CultureInfo.InvariantCulture)}</v></c>",
                    DateTimeOffset d => $"<c r=\"{reference}\"{style}><v>{d.UtcDateTime.ToOADate().ToString(CultureInfo.InvariantCulture)}</v></c>",
                    _ => $"<c r=\"{reference}\" t=\"inlineStr\"{style}><is><t xml:space=\"preserve\">{XmlText(value.ToString())}</t></is></c>"
                };
            }

            var sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>")
                .Append("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            sheet.Append("<row r=\"1\">").AppendJoin(string.Empty, header.Select((h, i) => Cell(i, 1, h, true))).Append("</row>");
            var rowNumber = 1;
            foreach (var line in lines)
            {
                rowNumber++;
                sheet.Append($"<row r=\"{rowNumber}\">").AppendJoin(string.Empty, line.Select((v, i) => Cell(i, rowNumber, v, false))).Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");

            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/><Override PartName=\"/xl/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml\"/></Types>",
                ["_rels/.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = $"<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"{XmlText(sheetName)}\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/><Relationship Id=\"rId2\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles\" Target=\"styles.xml\"/></Relationships>",
                ["xl/styles.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><styleSheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><numFmts count=\"1\"><numFmt numFmtId=\"164\" formatCode=\"yyyy-mm-dd hh:mm:ss\"/></numFmts><fonts count=\"2\"><font><sz val=\"11\"/><name val=\"Calibri\"/></font><font><b/><sz val=\"11\"/><name val=\"Calibri\"/></font></fonts><fills count=\"2\"><fill><patternFill patternType=\"none\"/></fill><fill><patternFill patternType=\"gray125\"/></fill></fills><borders count=\"1\"><border><left/><right/><top/><bottom/><diagonal/></border></borders><cellStyleXfs count=\"1\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\"/></cellStyleXfs><cellXfs count=\"3\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\" xfId=\"0\"/><xf numFmtId=\"0\" fontId=\"1\" fillId=\"0\" borderId=\"0\" xfId=\"0\" applyFont=\"1\"/><xf numFmtId=\"164\" fontId=\"0\" fillId=\"0\" borderId=\"0\" xfId=\"0\" applyNumberFormat=\"1\"/></cellXfs></styleSheet>",
                ["xl/worksheets/sheet1.xml"] = sheet.ToString()
            };

            using var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (var (name, content) in parts)
                {
                    using var writer = new StreamWriter(zip.CreateEntry(name, CompressionLevel.Optimal).Open(), new UTF8Encoding(false));
                    writer.Write(content);
                }
            }
            return stream.ToArray();
        }

        private static string XmlText(string? value) => global::System.Security.SecurityElement.Escape(value ?? string.Empty);

        private static string ColumnName(int index)
        {
            var name = string.Empty;
            for (index++; index > 0; index = (index - 1) / 26)
                name = (char)('A' + (index - 1) % 26) + name;
            return name;
        }

        private sealed class Row
        {
            public long Id { get; init; }
            public int UserId { get; init; }
            public string? Username { get; init; }
            public int SeverityId { get; init; }
            public DateTimeOffset StartDate { get; init; }
            public DateTimeOffset FinishDate { get; init; }
            public string SourceName { get; init; } = string.Empty;
            public string TaskName { get; init; } = string.Empty;
            public int ItemId { get; init; }
            public string? ItemName { get; init; }

            public static Row From(AuditLogEntity a) => new()
            {
                Id = a.Id, UserId = a.UserId, Username = a.Username, SeverityId = a.SeverityId, StartDate = a.StartDate,
                FinishDate = a.FinishDate, SourceName = a.SourceName, TaskName = a.TaskName, ItemId = a.ItemId, ItemName = a.ItemName
            };
        }

        /// <summary>The criteria that the list, the count and the deletes share.</summary>
        private sealed class Criteria
        {
            public int UserId { get; init; }
            public int PackageId { get; init; }
            public int ItemId { get; init; }
            public int CustomerId { get; init; }
            public int CustomerOrganizationId { get; init; }
            public DateTimeOffset StartDate { get; init; }
            public DateTimeOffset EndDate { get; init; }
            public string? ItemName { get; init; }
            public string? SourceName { get; init; }
            public string? TaskName { get; init; }
            /// <summary>Null: every severity.</summary>
            public int[]? Severities { get; init; }

            /// <summary>The three flags pick Information, Warning (with slow calls) and Error (with exceptions); none set means all.</summary>
            private static int[]? Severity(bool info, bool warning, bool error)
            {
                if (!info && !warning && !error)
                    return null;
                var list = new List<int>();
                if (info)
                    list.Add((int)AuditLogSeverity.Information);
                if (warning)
                    list.AddRange([(int)AuditLogSeverity.Warning, (int)AuditLogSeverity.SlowCall]);
                if (error)
                    list.AddRange([(int)AuditLogSeverity.Error, (int)AuditLogSeverity.Exception]);
                return list.ToArray();
            }

            public static Criteria From(AuditLogTablePagedFilter f) => new()
            {
                UserId = f.UserId, PackageId = f.PackageId, ItemId = f.ItemId, CustomerId = f.CustomerId,
                CustomerOrganizationId = f.CustomerOrganizationId, StartDate = f.StartDate, EndDate = f.EndDate,
                ItemName = f.ItemName, SourceName = f.SourceName, TaskName = f.TaskName,
                Severities = Severity(f.IsInformation, f.IsWarning, f.IsError)
            };

            public static Criteria From(AuditLogUserClearFilter f) => new()
            {
                UserId = f.UserId, PackageId = f.PackageId, ItemId = f.ItemId, CustomerId = f.CustomerId,
                CustomerOrganizationId = f.CustomerOrganizationId, StartDate = f.StartDate, EndDate = f.EndDate,
                ItemName = f.ItemName, SourceName = f.SourceName, TaskName = f.TaskName,
                Severities = Severity(f.IsInformation, f.IsWarning, f.IsError)
            };

            /// <summary>SeverityId -1 clears every severity.</summary>
            public static Criteria From(AuditLogClearFilter f) => new()
            {
                UserId = f.UserId, ItemId = f.ItemId, StartDate = f.StartDate, EndDate = f.EndDate,
                ItemName = f.ItemName, SourceName = f.SourceName, TaskName = f.TaskName,
                Severities = f.SeverityId < 0 ? null : [f.SeverityId]
            };
        }
    }
}
