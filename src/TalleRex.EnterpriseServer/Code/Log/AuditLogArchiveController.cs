using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Log
{
    /// <summary>
    /// Reads and clears the audit log archive (AuditLogArchive: old records moved out of the live log, their
    /// execution log kept as text) under the live log's access rule. The paged list is two tables, the total
    /// count and then the page, with the columns the archive page reads.
    /// </summary>
    public class AuditLogArchiveController : IAuditLogArchiveController
    {
        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;

        public AuditLogArchiveController(EnterpriseServerContext db, SecurityContext security)
        {
            _db = db;
            _security = security;
        }

        public DataSet GetAuditLogRecordsPaged(int userId, int packageId, int itemId, string itemName, DateTime startDate, DateTime endDate, string sourceName, string taskName, int customerId, int customerOrganizationId, string sortColumn, int startRow, int maximumRows, bool isInformation, bool isWarning, bool isError, bool withExecutionLog)
        {
            var query = Visible(userId);
            if (customerId > 0)
            {
                _security.CheckUserAccess(_db, customerId);
                var customers = AuditLogController.UserTree(_db, customerId).Select(id => (int?)id).ToList();
                query = query.Where(a => customers.Contains(a.UserID));
            }
            if (packageId > 0)
                query = query.Where(a => a.PackageID == packageId);
            if (itemId > 0)
                query = query.Where(a => a.ItemID == itemId);
            if (customerOrganizationId > 0)
                query = query.Where(a => a.ItemID == customerOrganizationId);
            query = Common(query, itemName, startDate, endDate, sourceName, taskName);
            if (isInformation || isWarning || isError)
            {
                var severities = new List<int>();
                if (isInformation)
                    severities.Add((int)AuditLogSeverity.Information);
                if (isWarning)
                    severities.AddRange([(int)AuditLogSeverity.Warning, (int)AuditLogSeverity.SlowCall]);
                if (isError)
                    severities.AddRange([(int)AuditLogSeverity.Error, (int)AuditLogSeverity.Exception]);
                query = query.Where(a => severities.Contains(a.SeverityID));
            }

            var total = query.Count();
            var page = Sort(query, sortColumn).Skip(Math.Max(0, startRow));
            if (maximumRows > 0)
                page = page.Take(maximumRows);

            var count = new DataTable("Total");
            count.Columns.Add("Total", typeof(int));
            count.Rows.Add(total);
            var rows = new DataTable("Records");
            foreach (var (name, type) in new[]
                     {
                         ("RecordID", typeof(string)), ("UserID", typeof(int)), ("Username", typeof(string)),
                         ("UsernameCustomerOrganization", typeof(string)), ("ItemID", typeof(int)), ("SeverityID", typeof(int)),
                         ("StartDate", typeof(DateTime)), ("FinishDate", typeof(DateTime)), ("SourceName", typeof(string)),
                         ("TaskName", typeof(string)), ("ItemName", typeof(string)), ("ExecutionLog", typeof(string)), ("PackageID", typeof(int))
                     })
                rows.Columns.Add(name, type);
            foreach (var a in page.Select(a => new
                     {
                         a.RecordID, a.UserID, a.Username, a.ItemID, a.SeverityID, a.StartDate, a.FinishDate, a.SourceName, a.TaskName,
                         a.ItemName, ExecutionLog = withExecutionLog ? a.ExecutionLog : null, a.PackageID
                     }).ToList())
            {
                rows.Rows.Add(a.RecordID, Db(a.UserID), Db(a.Username), Db(a.Username), Db(a.ItemID), a.SeverityID, a.StartDate, a.FinishDate,
                    Db(a.SourceName), Db(a.TaskName), Db(a.ItemName), Db(a.ExecutionLog), Db(a.PackageID));
            }

            var set = new DataSet();
            set.Tables.Add(count);
            set.Tables.Add(rows);
            return set;
        }

        public DataSet GetAuditLogSources()
        {
            var table = new DataTable("Sources");
            table.Columns.Add("SourceName", typeof(string));
            foreach (var name in Visible(0).Where(a => a.SourceName != null).Select(a => a.SourceName).Distinct().OrderBy(n => n).ToList())
                table.Rows.Add(name);
            return Wrap(table);
        }

        public DataSet GetAuditLogTasksWithSource(string sourceName)
        {
            var query = Visible(0).Where(a => a.TaskName != null);
            if (!string.IsNullOrEmpty(sourceName))
                query = query.Where(a => a.SourceName == sourceName);
            var table = new DataTable("Tasks");
            table.Columns.Add("SourceName", typeof(string));
            table.Columns.Add("TaskName", typeof(string));
            foreach (var task in query.Select(a => new { a.SourceName, a.TaskName }).Distinct().OrderBy(t => t.SourceName).ThenBy(t => t.TaskName).ToList())
                table.Rows.Add(Db(task.SourceName), task.TaskName);
            return Wrap(table);
        }

        public DataSet GetAuditLogItems(string sourceName, string taskName)
        {
            var query = Visible(0).Where(a => a.ItemName != null && a.ItemName != "");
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

        public DataSet GetAuditLogCustomers(int userId) => AuditLogController.CustomersDataSet(_db, _security, userId);

        public DataSet GetAuditLogCustomerOrganizations(int userId) =>
            AuditLogController.OrganizationsDataSet(_db, _security, userId, users =>
                _db.AuditLogArchive.Where(a => a.ItemID > 0 && a.UserID != null && users.Contains(a.UserID.Value)).Select(a => a.ItemID!.Value));

        public LogRecordArchive GetAuditLogRecord(string recordId)
        {
            var a = Visible(0).FirstOrDefault(r => r.RecordID == recordId);
            if (a == null)
                return null;
            return new LogRecordArchive
            {
                RecordID = a.RecordID,
                SeverityID = a.SeverityID,
                UserID = a.UserID,
                Username = a.Username,
                ItemID = a.ItemID,
                ItemName = a.ItemName,
                SourceName = a.SourceName,
                TaskName = a.TaskName,
                StartDate = a.StartDate,
                FinishDate = a.FinishDate,
                ExecutionLog = a.ExecutionLog
            };
        }

        /// <summary>SeverityId -1 clears every severity.</summary>
        public int DeleteAuditLogRecords(int userId, int itemId, string itemName, DateTime startDate, DateTime endDate, int severityId, string sourceName, string taskName)
        {
            var query = Common(Visible(userId), itemName, startDate, endDate, sourceName, taskName);
            if (itemId > 0)
                query = query.Where(a => a.ItemID == itemId);
            if (severityId >= 0)
                query = query.Where(a => a.SeverityID == severityId);
            return query.ExecuteDelete();
        }

        /// <summary>
        /// The archived records of the user's tree (the signed-in account's when no user is given); an
        /// administrator asking for its own account gets them all.
        /// </summary>
        private IQueryable<AuditLogArchiveEntity> Visible(int userId)
        {
            if (!_security.IsAuthenticated)
                throw new UnauthorizedAccessException("The audit log archive is read by a signed-in user.");
            var user = userId > 0 ? userId : _security.EffectiveUserId;
            _security.CheckUserAccess(_db, user);
            var query = _db.AuditLogArchive.AsNoTracking();
            if (_security.IsAdministrator && (user == _security.EffectiveUserId || user == _security.UserId))
                return query;
            var tree = AuditLogController.UserTree(_db, user).Select(id => (int?)id).ToList();
            return query.Where(a => tree.Contains(a.UserID));
        }

        private static IQueryable<AuditLogArchiveEntity> Common(IQueryable<AuditLogArchiveEntity> query, string itemName, DateTime startDate, DateTime endDate, string sourceName, string taskName)
        {
            if (itemName == AuditLogController.BlankItemName)
                query = query.Where(a => a.ItemName == null || a.ItemName == "");
            else if (!string.IsNullOrEmpty(itemName) && itemName.Trim('%').Length > 0)
            {
                var pattern = itemName.Contains('%') ? itemName : $"%{itemName}%";
                query = query.Where(a => a.ItemName != null && EF.Functions.Like(a.ItemName, pattern));
            }
            if (startDate > DateTime.MinValue)
                query = query.Where(a => a.StartDate >= startDate);
            if (endDate > DateTime.MinValue && endDate < DateTime.MaxValue)
            {
                var end = endDate.TimeOfDay == TimeSpan.Zero ? endDate.AddDays(1) : endDate.AddTicks(1);
                query = query.Where(a => a.StartDate < end);
            }
            if (!string.IsNullOrEmpty(sourceName))
                query = query.Where(a => a.SourceName == sourceName);
            if (!string.IsNullOrEmpty(taskName))
                query = query.Where(a => a.TaskName == taskName);
            return query;
        }

        /// <summary>"Column" or "Column ASC|DESC", as the archive page sends it; an unknown column sorts newest first.</summary>
        private static IQueryable<AuditLogArchiveEntity> Sort(IQueryable<AuditLogArchiveEntity> query, string sortColumn)
        {
            var parts = (sortColumn ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var column = parts.Length > 0 ? parts[0] : "StartDate";
            var descending = parts.Length > 1 ? parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) : column == "StartDate";
            return column.ToUpperInvariant() switch
            {
                "RECORDID" or "ID" => Order(query, a => a.RecordID, descending),
                "USERID" => Order(query, a => a.UserID, descending),
                "SEVERITYID" => Order(query, a => a.SeverityID, descending),
                "FINISHDATE" => Order(query, a => a.FinishDate, descending),
                "ITEMID" => Order(query, a => a.ItemID, descending),
                "SOURCENAME" => Order(query, a => a.SourceName, descending),
                "TASKNAME" => Order(query, a => a.TaskName, descending),
                "ITEMNAME" => Order(query, a => a.ItemName, descending),
                "USERNAME" or "USERNAMECUSTOMERORGANIZATION" => Order(query, a => a.Username, descending),
                "STARTDATE" => Order(query, a => a.StartDate, descending),
                _ => Order(query, a => a.StartDate, true)
            };
        }

        private static IQueryable<AuditLogArchiveEntity> Order<TKey>(IQueryable<AuditLogArchiveEntity> query,
            global::System.Linq.Expressions.Expression<Func<AuditLogArchiveEntity, TKey>> key, bool descending) =>
            descending ? query.OrderByDescending(key).ThenBy(a => a.RecordID) : query.OrderBy(key).ThenBy(a => a.RecordID);

        private static object Db(object? value) => value ?? DBNull.Value;

        private static DataSet Wrap(DataTable table)
        {
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }
    }
}
