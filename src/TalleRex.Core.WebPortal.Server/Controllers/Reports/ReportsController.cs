/*
 * Serves the portal's hosting-space usage reports: bandwidth and disk space lists, overusage
 * summaries and details, per-resource breakdowns, a queued customer quotas e-mail report, package
 * system info and Microsoft online security scores. Each report action calls a proxy, receives a
 * DataSet or model, and copies its rows into UI objects, folding or filtering rows along the way.
 * The export actions reuse those same report actions, then render the UI objects either as HTML
 * text encoded to UTF-8 or as an iTextSharp PDF written into memory. Localizers injected in the
 * constructor supply the labels for the detail and summary exports, while LocalizationHelper
 * supplies the schedule name and section titles.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Font = iTextSharp.text.Font;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Dashboards.BandwidthReport;
using TalleRex.Core.WebPortal.Dto.Dashboards.DiskSpaceReport;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Reports
{
    /// <summary>
    /// Every action requires an authenticated user; the [controller] token resolves to the class
    /// name without its Controller suffix, so actions are reached as api/Reports/Reports/{action}.
    /// </summary>
    [Authorize]
    [Route("api/Reports/[controller]/[action]")]
    [ApiController]
    public class ReportsController : ControllerBaseExt, IReportsController
    {
        /// <summary>
        /// Labels for the disk space detail export; BuildHtmlReport and ExportToPdf pass this one
        /// when the export type is Diskspace.
        /// </summary>
        private readonly IStringLocalizer<OverusageDetailsReportUi> _locDiskspace;
        /// <summary>
        /// Labels for the bandwidth detail export; it has the same localizer type as the disk space
        /// field, but each detail export passes its own instance.
        /// </summary>
        private readonly IStringLocalizer<OverusageDetailsReportUi> _locBandwidth;
        /// <summary>
        /// Column captions for both overusage summary tables, used by the HTML builder and the PDF
        /// builder alike.
        /// </summary>
        private readonly IStringLocalizer<OverusageRowUi> _locOverusageRow;

        public ReportsController(
            IProxyProvider proxyProvider,
            AuthorizedUserProvider authorizedUser,

            IStringLocalizer<OverusageDetailsReportUi> locDiskspace,
            IStringLocalizer<OverusageDetailsReportUi> locBandwidth,
            IStringLocalizer<OverusageRowUi> locOverusageRow)
            : base(proxyProvider, authorizedUser)
        {
            _locDiskspace = locDiskspace;
            _locBandwidth = locBandwidth;
            _locOverusageRow = locOverusageRow;
        }

        /// <summary>
        /// Only the shared header and the totals are filled here, from the "BandwidthOverusage"
        /// table; this method never sets Resources, and both detail exporters test Resources for
        /// null before drawing a resource table.
        /// </summary>
        [HttpPost]
        public async Task<OverusageDetailsReportUi> GetBandwidthOverusageDetailsReport(int userId, int packageId, DateTime startDate, DateTime endDate)
        {
            DataSet report = await Proxies.Packages.GetBandwidthOverusageDetailsReportAsync(userId, packageId, startDate, endDate);
            return FillOverusageDetails(report, "BandwidthOverusage");
        }

        [HttpPost]
        public async Task<OverusageDetailsReportUi> GetDiskspaceOverusageDetailsReport(int userId, int hostingSpaceId)
        {
            // Both the header data and the per-resource breakdown come from this one DataSet.
            DataSet report = await Proxies.Packages.GetDiskspaceOverusageDetailsReportAsync(userId, hostingSpaceId);
            OverusageDetailsReportUi res = FillOverusageDetails(report, "DiskspaceOverusage");

            // The resource breakdown comes from a separate "OverusageDetails" table; when that
            // table is missing or empty Resources is never assigned, and the exporters then print
            // no resource table.
            DataTable dt = report.Tables["OverusageDetails"];
            if (dt != null && dt.Rows.Count > 0)
            {
                List<ResourceOverusageRowUi> resourcesOverusage = new List<ResourceOverusageRowUi>();

                foreach (DataRow row in dt.Rows)
                {
                    // The string casts need non-null cells, while Used and Allowed accept any
                    // value that converts to Int64 under the invariant culture.
                    resourcesOverusage.Add(new ResourceOverusageRowUi
                    {
                        OverusageType = (string)row["OverusageType"],
                        ResourceGroupName = (string)row["ResourceGroupName"],
                        Used = Convert.ToInt64(row["Used"], CultureInfo.InvariantCulture),
                        Allowed = Convert.ToInt64(row["Allowed"], CultureInfo.InvariantCulture)
                    });
                }

                // Largest consumers come first; for example, Used values 10, 250 and 40 are listed
                // as 250, 40, 10.
                res.Resources = resourcesOverusage.OrderByDescending(x => x.Used).ToArray();
            }

            return res;
        }

        [HttpPost]
        public async Task<BandwidthReportUi[]> GetPackagesBandwidthPaged(int userId, int packageId, DateTime startDate, DateTime endDate, int maximumRows, int startRowIndex, string sortColumn)
        {
            // A packageId of 0 is sent as -1, and any other value is passed through. The paging
            // arguments go out in sort, start, count order, which differs from this method's own
            // parameter order.
            DataSet ds = await Proxies.Packages.GetPackagesBandwidthPagedAsync(userId,
                packageId == 0 ? -1 : packageId,
                startDate,
                endDate,
                sortColumn,
                startRowIndex,
                maximumRows);

            // Only the second table of the returned set is read, and each of its rows becomes one
            // report entry.
            DataTable dtPackages = ds.Tables[1];

            List<BandwidthReportUi> packages = new List<BandwidthReportUi>();
            foreach (DataRow row in dtPackages.Rows)
            {
                // Utils.GetValue reads each typed column by name; the user id is read from a
                // column spelled "userID".
                packages.Add(new BandwidthReportUi
                {
                    PackageID = Utils.GetValue<int>(row, "PackageID"),
                    PackageName = Utils.GetValue<string>(row, "PackageName"),
                    PackagesNumber = Utils.GetValue<int>(row, "PackagesNumber"),
                    StatusID = Utils.GetValue<int>(row, "StatusID"),
                    QuotaValue = Utils.GetValue<int>(row, "QuotaValue"),
                    Bandwidth = Utils.GetValue<int>(row, "Bandwidth"),
                    UsagePercentage = Utils.GetValue<int>(row, "UsagePercentage"),
                    Username = Utils.GetValue<string>(row, "Username"),
                    UserID = Utils.GetValue<int>(row, "userID"),
                    UserComments = Utils.GetValue<string>(row, "UserComments"),
                    Email = Utils.GetValue<string>(row, "Email")
                });
            }

            return packages.ToArray();
        }

        [HttpPost]
        public async Task<DiskSpaceReportUi[]> GetPackagesDiskSpacePaged(int userId, int packageId, int maximumRows, int startRowIndex, string sortColumn)
        {
            // As in the bandwidth variant, a packageId of 0 becomes -1, and the paging arguments
            // are reordered to sort, start, count.
            DataSet ds = await Proxies.Packages.GetPackagesDiskspacePagedAsync(userId,
                packageId == 0 ? -1 : packageId,
                sortColumn,
                startRowIndex,
                maximumRows);

            // Only the second table of the returned set is mapped to report rows.
            DataTable dtPackages = ds.Tables[1];

            List<DiskSpaceReportUi> packages = new List<DiskSpaceReportUi>();
            foreach (DataRow row in dtPackages.Rows)
            {
                packages.Add(new DiskSpaceReportUi
                {
                    PackageID = Utils.GetValue<int>(row, "PackageID"),
                    PackageName = Utils.GetValue<string>(row, "PackageName"),
                    PackagesNumber = Utils.GetValue<int>(row, "PackagesNumber"),
                    StatusID = Utils.GetValue<int>(row, "StatusID"),
                    QuotaValue = Utils.GetValue<int>(row, "QuotaValue"),
                    Diskspace = Utils.GetValue<int>(row, "Diskspace"),
                    UsagePercentage = Utils.GetValue<int>(row, "UsagePercentage"),
                    Username = Utils.GetValue<string>(row, "Username"),
                    UserID = Utils.GetValue<int>(row, "userID"),
                    UserComments = Utils.GetValue<string>(row, "UserComments"),
                    Email = Utils.GetValue<string>(row, "Email")
                });
            }

            return packages.ToArray();
        }

        [HttpPost]
        public async Task<OverusageSummaryReportUi> GetOverusageSummaryReport(int userId, int packageId, DateTime startDate, DateTime endDate)
        {
            DataSet report = await Proxies.Packages.GetOverusageSummaryReportAsync(userId, packageId, startDate, endDate);

            // Both arrays start empty, so callers receive non-null arrays even when the proxy
            // returns no DataSet.
            OverusageSummaryReportUi res = new OverusageSummaryReportUi
            {
                DiskspaceOverusageRows = Array.Empty<OverusageRowUi>(),
                BandwidthOverusageRows = Array.Empty<OverusageRowUi>()
            };

            if (report != null)
            {
                DataTable hostingSpace = report.Tables["HostingSpace"];

                // Status must become a name before rows are copied, because LoadOverusageData
                // casts the Status cell to string and IsActiveStatus later parses that text back
                // into the enum.
                TranslateStatusField(hostingSpace);

                // The same hosting space table is joined separately against each overusage table,
                // so a space can appear in both lists, in one or in neither.
                res.DiskspaceOverusageRows = LoadOverusageData(hostingSpace, report.Tables["DiskspaceOverusage"]);
                res.BandwidthOverusageRows = LoadOverusageData(hostingSpace, report.Tables["BandwidthOverusage"]);
            }

            return res;
        }

        /// <summary>
        /// Replaces each Status cell that parses as an integer with the matching PackageStatusUi
        /// name; a value with no enum member, such as 99, becomes "99". Cells that do not parse,
        /// such as names written by an earlier pass, are left as they are, so a repeated call
        /// changes nothing.
        /// </summary>
        private static void TranslateStatusField(DataTable dt)
        {
            foreach (DataRow row in dt.Rows)
            {
                // Status is read through ToString, so both numeric and text cells can be tested;
                // only invariant integer text is replaced.
                if (int.TryParse(row["Status"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int statusId))
                {
                    row["Status"] = GetPackageStatusName(statusId);
                }
            }
        }

        /// <summary>
        /// Joins every hosting space row to its overusage row by HostingSpaceId and keeps the
        /// hosting space table's order. A null table on either side gives an empty array instead of
        /// an exception.
        /// </summary>
        private static OverusageRowUi[] LoadOverusageData(DataTable hostingSpace, DataTable overusage)
        {
            if (hostingSpace == null || overusage == null)
            {
                return Array.Empty<OverusageRowUi>();
            }

            List<OverusageRowUi> presentations = new List<OverusageRowUi>();

            foreach (DataRow hostingSpaceRow in hostingSpace.Rows)
            {
                // Builds a DataTable filter expression such as HostingSpaceId=42; invariant
                // formatting keeps the number free of culture-specific characters.
                DataRow[] overusageRows = overusage.Select(string.Format(CultureInfo.InvariantCulture, "HostingSpaceId={0}", hostingSpaceRow["HostingSpaceId"]));

                // A hosting space is emitted only when exactly one overusage row matches it; with
                // no match or with duplicate matches the space is skipped.
                if (overusageRows != null && overusageRows.Length == 1)
                {
                    DataRow overusageRow = overusageRows[0];

                    // HostingPlanId and HostingPlanName are the only columns checked for DBNull; a
                    // DBNull in any other column makes its cast or Convert call throw.
                    OverusageRowUi presentation = new OverusageRowUi
                    {
                        HostingSpaceId = Convert.ToInt32(hostingSpaceRow["HostingSpaceId"], CultureInfo.InvariantCulture),
                        HostingSpaceName = (string)hostingSpaceRow["HostingSpaceName"],
                        ChildSpaceQuantity = Convert.ToInt32(hostingSpaceRow["ChildSpaceQuantity"], CultureInfo.InvariantCulture),
                        HostingPlanId = hostingSpaceRow["HostingPlanId"] is not DBNull ? Convert.ToInt32(hostingSpaceRow["HostingPlanId"], CultureInfo.InvariantCulture) : null,
                        HostingPlanName = hostingSpaceRow["HostingPlanName"] is not DBNull ? (string)hostingSpaceRow["HostingPlanName"] : null,
                        HostingSpaceFullTreeName = (string)hostingSpaceRow["HostingSpaceFullTreeName"],
                        Status = (string)hostingSpaceRow["Status"],
                        UserId = Convert.ToInt32(hostingSpaceRow["UserId"], CultureInfo.InvariantCulture),
                        UserName = (string)hostingSpaceRow["UserName"],
                        Used = Convert.ToInt64(overusageRow["Used"], CultureInfo.InvariantCulture),
                        Allocated = Convert.ToInt64(overusageRow["Allocated"], CultureInfo.InvariantCulture)
                    };

                    // The text shows the excess and the percentage above the allocation, rounded
                    // to two places and formatted with the current culture. For example, Used 120
                    // and Allocated 90 give 120 * 100 / 90 - 100 = 33.33, so the result is "30
                    // (33.33%)".
                    presentation.Overusage = presentation.Allocated != 0
                        ? $"{presentation.Used - presentation.Allocated} ({Math.Round(presentation.Used * 100m / presentation.Allocated - 100, 2)}%)"
                        : "0 (NaN%)";

                    presentations.Add(presentation);
                }
            }

            // Rows with a zero allocation are dropped, so only spaces with an allocation reach the
            // summary tables.
            return presentations.Where(x => x.Allocated != 0).ToArray();
        }

        [HttpPost]
        public async Task<BandwidthDetailsReportUi> GetBandwidthDetailsReport(int packageId, DateTime startDate, DateTime endDate)
        {
            // The package's bandwidth for the period comes back as a single table with one row per
            // resource group.
            DataSet report = await Proxies.Packages.GetPackageBandwidthAsync(packageId, startDate, endDate);
            BandwidthDetailsReportUi res = new BandwidthDetailsReportUi();

            DataRowCollection rows = report.Tables[0].Rows;
            List<BandwidthDetailsReportRowUi> resourceRows = new List<BandwidthDetailsReportRowUi>();

            foreach (DataRow row in rows)
            {
                // Every numeric column goes through Convert.ToInt64 with the invariant culture;
                // GroupName must be a non-null string.
                resourceRows.Add(new BandwidthDetailsReportRowUi
                {
                    Resource = (string)row["GroupName"],
                    BytesReceived = Convert.ToInt64(row["BytesReceived"], CultureInfo.InvariantCulture),
                    MegaBytesReceived = Convert.ToInt64(row["MegaBytesReceived"], CultureInfo.InvariantCulture),
                    BytesSent = Convert.ToInt64(row["BytesSent"], CultureInfo.InvariantCulture),
                    MegaBytesSent = Convert.ToInt64(row["MegaBytesSent"], CultureInfo.InvariantCulture),
                    BytesTotal = Convert.ToInt64(row["BytesTotal"], CultureInfo.InvariantCulture),
                    MegaBytesTotal = Convert.ToInt64(row["MegaBytesTotal"], CultureInfo.InvariantCulture)
                });
            }

            res.Rows = resourceRows.ToArray();

            // The total sums only the megabyte column; for example, rows of 12 MB and 30 MB give a
            // BandwidthTotal of 42. The byte columns are not totalled.
            res.BandwidthTotal = resourceRows.Sum(x => x.MegaBytesTotal);

            return res;
        }

        [HttpPost]
        public async Task<DiskSpaceDetailsReportUi> GetDiskSpaceDetailsReport(int packageId)
        {
            // The disk usage rows are changed in place inside the returned DataSet before they are
            // copied into UI rows.
            DataSet report = await Proxies.Packages.GetPackageDiskspaceAsync(packageId);

            DataRowCollection rows = report.Tables[0].Rows;
            long othersDiskspace = 0;
            long othersDiskspaceBytes = 0;
            long diskspaceTotal = 0;
            // First pass: totals every row's Diskspace, and separately adds up the Diskspace and
            // DiskspaceBytes of each row whose byte count is negative into the "others" figures.
            for (int i = 0; i < rows.Count; ++i)
            {
                long diskspace = Convert.ToInt64(rows[i]["Diskspace"], CultureInfo.InvariantCulture);
                long diskspaceBytes = Convert.ToInt64(rows[i]["DiskspaceBytes"], CultureInfo.InvariantCulture);
                diskspaceTotal += diskspace;
                if (diskspaceBytes < 0)
                {
                    othersDiskspace += diskspace;
                    othersDiskspaceBytes += diskspaceBytes;
                }
            }

            // Second pass: the row with GroupID 1 absorbs the others figures, and every other row
            // with a negative byte count is removed. For example, G1 = 100, G2 = 20 (negative
            // bytes) and G3 = 30 leave G1 = 120 and G3 = 30.
            for (int i = 0; i < rows.Count;)
            {
                // A direct unboxing cast, so the GroupID column must hold Int32 values.
                int groupId = (int)rows[i]["GroupID"];
                long diskspace = Convert.ToInt64(rows[i]["Diskspace"], CultureInfo.InvariantCulture);
                long diskspaceBytes = Convert.ToInt64(rows[i]["DiskspaceBytes"], CultureInfo.InvariantCulture);

                if (groupId == 1)
                {
                    rows[i]["Diskspace"] = diskspace + othersDiskspace;
                    rows[i]["DiskspaceBytes"] = diskspaceBytes + othersDiskspaceBytes;
                }
                else
                {
                    if (diskspaceBytes < 0)
                    {
                        // RemoveAt shifts the next row into index i, so the loop continues without
                        // incrementing; otherwise every row that follows a removed one would be
                        // skipped.
                        rows.RemoveAt(i);
                        continue;
                    }
                }

                i++;
            }

            DiskSpaceDetailsReportUi res = new DiskSpaceDetailsReportUi();

            List<DiskSpaceDetailsReportRowUi> resourceRows = new List<DiskSpaceDetailsReportRowUi>();

            foreach (DataRow row in report.Tables[0].Rows)
            {
                resourceRows.Add(new DiskSpaceDetailsReportRowUi
                {
                    Resource = (string)row["GroupName"],
                    Diskspace = Convert.ToInt64(row["Diskspace"], CultureInfo.InvariantCulture),
                    DiskspaceBytes = Convert.ToInt64(row["DiskspaceBytes"], CultureInfo.InvariantCulture)
                });
            }

            res.Rows = resourceRows.ToArray();

            // The total comes from the first pass, so it counts every original row. In the example
            // above it is 150, and it equals the sum of the shown rows only when a GroupID 1 row
            // took in the removed amounts.
            res.DiskSpaceTotal = diskspaceTotal;

            return res;
        }

        [HttpPost]
        public async Task SendCustomersQuotasReport(int packageId, string email)
        {
            // The report itself is not built here. The request is queued as a scheduled task that
            // takes the recipient address as a parameter.
            ScheduleInfo si = CreateSchedule(packageId, email);

            await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(si);
        }

        /// <summary>
        /// Builds a one-off schedule for the customer quotas task that starts one minute from now.
        /// A parameter flags the schedule for removal after it has run.
        /// </summary>
        private ScheduleInfo CreateSchedule(int packageId, string email)
        {
            ScheduleInfo res = new ScheduleInfo
            {
                Parameters = new[]
                {
                    new ScheduleTaskParameterInfo
                    {
                        TaskId = "SCHEDULE_TASK_CUSTOMERS_QUOTAS_REPORT",
                        DataType = ScheduleTaskParameterType.String,
                        ParameterId = "EMAIL_ADDRESSES_TO_NOTIFY",
                        ParameterValue = email
                    },
                    new ScheduleTaskParameterInfo
                    {
                        TaskId = "SCHEDULE_TASK_CUSTOMERS_QUOTAS_REPORT",
                        DataType = ScheduleTaskParameterType.Boolean,
                        ParameterId = "REMOVE_SCHEDULE_AFTER_EXECUTION",
                        ParameterValue = true.ToString(CultureInfo.InvariantCulture)
                    }
                },
                PackageId = packageId,
                TaskId = "SCHEDULE_TASK_CUSTOMERS_QUOTAS_REPORT",
                ScheduleName = LocalizationHelper.Localize<ReportsController>(this, "SendCustomersQuotasReportScheduleName"),
                ScheduleType = ScheduleType.Hourly,
                FromTime = new DateTime(2000, 01, 01, 0, 0, 0),
                ToTime = new DateTime(2000, 01, 01, 23, 59, 59),
                Interval = 60 * 60,
                StartTime = DateTime.Now.AddMinutes(1),
                MaxExecutionTime = 60 * 60 * 24,
                Priority = SchedulePriority.Normal,
                Enabled = true,
                MonthDay = 1,
                WeekDays = ScheduleWeekDays.Sunday,
                HistoriesNumber = 0
            };

            return res;
        }

        [HttpPost]
        public async Task<SendCustomersQuotasReportUi> GetSendCustomersQuotasReportModel(int packageId)
        {
            // Prefills the form with the package owner's address. This takes two sequential proxy
            // calls, first the package and then its owning user.
            PackageInfo package = await Proxies.Packages.GetPackageAsync(packageId);
            SendCustomersQuotasReportUi res = new SendCustomersQuotasReportUi
            {
                Email = (await Proxies.Users.GetUserByIdAsync(package.UserId)).Email
            };

            return res;
        }

        [HttpPost]
        public async Task<ReportSystemInfoUi> GetReportSystemInfo(int packageId)
        {
            // An unknown package returns an empty info object, and no further proxy calls are
            // made.
            PackageInfo package = await Proxies.Packages.GetPackageAsync(packageId);
            if (package == null)
            {
                return new ReportSystemInfoUi();
            }

            // The plan summary may be null. In that case the server and plan fields stay unset,
            // but the user and package fields are still filled.
            var planSummary = await Proxies.Packages.GetPackagePlanSummaryAsync(packageId);

            ReportSystemInfoUi res = new ReportSystemInfoUi
            {
                ServerInfoVisible = (await AuthorizedUser.GetEffectiveUser()).Role == UserRole.Administrator,
                UserId = package.UserId,
                UserName = (await Proxies.Users.GetTinyUserAsync(package.UserId)).UserName,
                PackageName = package.PackageName,
                PurchaseDate = package.PurchaseDate.ToString("d", CultureInfo.InvariantCulture),
                StatusName = GetPackageStatusName(package.StatusId)
            };

            if (planSummary != null)
            {
                res.ServerId = planSummary.ServerId;
                res.HostingPlanName = planSummary.PlanName;

                if (res.ServerInfoVisible)
                {
                    // The server name is looked up only for administrators, and even then it can
                    // come back null.
                    res.ServerName = await GetServerNameOrNull(planSummary.ServerId);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the server's name, or null for a non-positive id, a missing server or an access
        /// denial.
        /// </summary>
        private async Task<string> GetServerNameOrNull(int serverId)
        {
            if (serverId <= 0)
            {
                return null;
            }

            try
            {
                ServerInfo server = await Proxies.Servers.GetServerShortDetailsAsync(serverId);

                return server?.ServerName;
            }
            catch (BusinessErrorException ex) when (BusinessErrorCodes.HasAnyAccessDeniedCode(ex))
            {
                // Server details are not accessible to the current user; no server name is shown.
                return null;
            }
        }

        /// <summary>
        /// Builds the shared detail header from the first hosting space row and the totals from the
        /// overusage table named by overusageType. Either part stays at its defaults when its table
        /// is missing or empty.
        /// </summary>
        private static OverusageDetailsReportUi FillOverusageDetails(DataSet report, string overusageType)
        {
            DataTable hostingSpace = report.Tables["HostingSpace"];
            DataTable overusage = report.Tables[overusageType];

            OverusageDetailsReportUi res = new OverusageDetailsReportUi();

            if (hostingSpace != null && hostingSpace.Rows.Count > 0)
            {
                // Only the first hosting space row is read; any further rows are ignored.
                DataRow row = hostingSpace.Rows[0];

                res.HostingSpaceId = Convert.ToInt32(row["HostingSpaceId"], CultureInfo.InvariantCulture);
                // A present creation date is formatted as yyyy-MM-dd, and DBNull gives null.
                res.CreationDate = row["HostingSpaceCreationDate"] is not DBNull ? Convert.ToDateTime(row["HostingSpaceCreationDate"], CultureInfo.InvariantCulture).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null;
                res.ServerName = row["Location"] is not DBNull ? (string)row["Location"] : null;
                // Status is read as a number here. Unlike the summary report, this table does not
                // go through TranslateStatusField, so a name in this cell would throw.
                res.Status = (PackageStatusUi)Convert.ToInt32(row["Status"], CultureInfo.InvariantCulture);
                res.StatusName = GetPackageStatusName((int)res.Status);
                res.UserId = Convert.ToInt32(row["UserId"], CultureInfo.InvariantCulture);
                // UserEmail is filled from the UserName column.
                res.UserEmail = (string)row["UserName"];
            }

            if (overusage != null && overusage.Rows.Count > 0)
            {
                // Select with no filter returns all rows, so the totals cover every overusage row.
                DataRow[] rows = overusage.Select();

                res.Allocated = rows.Sum(r => Convert.ToInt64(r["Allocated"], CultureInfo.InvariantCulture));
                res.Used = rows.Sum(r => Convert.ToInt64(r["Used"], CultureInfo.InvariantCulture));
                // For example, rows allocated 100 and 50 with use of 120 and 70 give Allocated
                // 150, Used 190 and Overusage 40. A negative result means usage stayed under the
                // allocation.
                res.Overusage = res.Used - res.Allocated;
            }

            return res;
        }

        /// <summary>
        /// Enum ToString gives the member name, or the plain number as text when no member matches,
        /// so it never throws on an unknown id.
        /// </summary>
        private static string GetPackageStatusName(int statusId) => ((PackageStatusUi)statusId).ToString();

        #region Reports Tab

        /// <summary>
        /// Calls the paged action with a start of 0 and int.MaxValue rows, so the whole list comes
        /// back as one page sorted by PackageName.
        /// </summary>
        public async Task<ExportReportData> ExportBandwidthReportToExcel(int userId, int packageId, DateTime startDate, DateTime endDate)
        {
            BandwidthReportUi[] reportStats = await GetPackagesBandwidthPaged(userId, packageId, startDate, endDate, int.MaxValue, 0, "PackageName");

            StringBuilder sb = new StringBuilder();

            sb.Append("<html>");
            sb.Append("<head>");
            // The title dates use the current culture's long date format.
            sb.Append("<title>Bandwidth Report for ")
                .Append($"{startDate.ToLongDateString()} - {endDate.ToLongDateString()}")
                .Append("</title>");
            sb.Append("</head>");
            sb.Append("<body><table border=\"1\">");
            sb.Append("<tr>");
            sb.Append("<th>Hosting Space</th>");
            sb.Append("<th>Allocated, MB</th>");
            sb.Append("<th>Used, MB</th>");
            sb.Append("<th>Usage, %</th>");
            sb.Append("<th>Username</th>");
            sb.Append("<th>User E-mail</th>");
            sb.Append("</tr>");

            foreach (BandwidthReportUi service in reportStats)
            {
                sb.Append("<tr>");
                // Text fields are HTML-encoded; numeric fields are appended as they are.
                sb.Append("<td>").Append(WebUtility.HtmlEncode(service.PackageName)).Append("</td>");
                sb.Append("<td>").Append(service.QuotaValue).Append("</td>");
                sb.Append("<td>").Append(service.Bandwidth).Append("</td>");
                sb.Append("<td>").Append(service.UsagePercentage).Append("</td>");
                sb.Append("<td>").Append(WebUtility.HtmlEncode(service.Username)).Append("</td>");
                sb.Append("<td>").Append(WebUtility.HtmlEncode(service.Email)).Append("</td>");
                sb.Append("</tr>");
            }

            sb.Append("</table></body>");
            sb.Append("</html>");

            // The HTML is returned as UTF-8 bytes with an .htm file name.
            byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());

            return new ExportReportData
            {
                FileName = "BandwidthReport.htm",
                Bytes = bytes
            };
        }

        /// <summary>
        /// Builds the same layout as the bandwidth export, but with disk space values and no date
        /// range. All rows are fetched in one page sorted by PackageName.
        /// </summary>
        public async Task<ExportReportData> ExportDiskSpaceReportToExcel(int userId, int packageId)
        {
            DiskSpaceReportUi[] reportStats = await GetPackagesDiskSpacePaged(userId, packageId, int.MaxValue, 0, "PackageName");

            StringBuilder sb = new StringBuilder();

            sb.Append("<html>");
            sb.Append("<head>");
            sb.Append("<title>Disk Space Report</title>");
            sb.Append("</head>");
            sb.Append("<body><table border=\"1\">");
            sb.Append("<tr>");
            sb.Append("<th>Hosting Space</th>");
            sb.Append("<th>Allocated, MB</th>");
            sb.Append("<th>Used, MB</th>");
            sb.Append("<th>Usage, %</th>");
            sb.Append("<th>Username</th>");
            sb.Append("<th>User E-mail</th>");
            sb.Append("</tr>");

            foreach (DiskSpaceReportUi service in reportStats)
            {
                sb.Append("<tr>");
                // Text fields are HTML-encoded, and the quota, usage and percentage numbers are
                // appended unencoded.
                sb.Append("<td>").Append(WebUtility.HtmlEncode(service.PackageName)).Append("</td>");
                sb.Append("<td>").Append(service.QuotaValue).Append("</td>");
                sb.Append("<td>").Append(service.Diskspace).Append("</td>");
                sb.Append("<td>").Append(service.UsagePercentage).Append("</td>");
                sb.Append("<td>").Append(WebUtility.HtmlEncode(service.Username)).Append("</td>");
                sb.Append("<td>").Append(WebUtility.HtmlEncode(service.Email)).Append("</td>");
                sb.Append("</tr>");
            }

            sb.Append("</table></body>");
            sb.Append("</html>");

            byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());

            return new ExportReportData
            {
                FileName = "DiskSpaceReport.htm",
                Bytes = bytes
            };
        }

        #endregion Reports Tab

        #region Snapshot Report Analytics

        public async Task<CustomerSnapshotReportScoresModelUi> GetCustomerSnapshotReportData(int itemId)
        {
            // A null proxy result is replaced by an empty model, so the mapper always receives an
            // object.
            CustomerSnapshotReportScoresModel customerSnapshotReportData = await Proxies.MicrosoftOnline.GetCustomerSnapshotReportDataAsync(itemId)
                ?? new CustomerSnapshotReportScoresModel();

            return WebMapper.ToCustomerSnapshotReportScoresModelUi(customerSnapshotReportData);
        }

        public async Task<CustomerSnapshotReportScoresModelUi> GetSecurityScoresForWidget(int itemId)
        {
            // A null result is again replaced by an empty model before mapping.
            CustomerSnapshotReportScoresModel customerSecurityScores = await Proxies.MicrosoftOnline.GetSecurityScoresForWidgetAsync(itemId)
                ?? new CustomerSnapshotReportScoresModel();

            return WebMapper.ToCustomerSnapshotReportScoresModelUi(customerSecurityScores);
        }

        public async Task<IncidentsCountModelUi> GetMicrosoftDefenderIncidentsCount(int packageId, int itemId)
        {
            // Unlike the two score methods, this one passes the proxy result straight to the
            // mapper with no substitution.
            IncidentsCountModel getMicrosoftDefenderIncidentsCount = await Proxies.MicrosoftOnline.GetMicrosoftDefenderIncidentsCountAsync(packageId, itemId);

            return WebMapper.ToIncidentsCountModelUi(getMicrosoftDefenderIncidentsCount);
        }



        #endregion

        #region OverusageSummaryReport

        /// <summary>
        /// This method generates an html page and exports it with Encoding.UTF8 encoding
        /// </summary>
        public async Task<ExportReportData> ExportToExcel(
            ExportReportTypeUi exportReportType,
            int userId,
            int hostingSpaceId,
            DateTime startDate,
            DateTime endDate)
        {
            (string html, string fileName) = await BuildHtmlReport(exportReportType, userId, hostingSpaceId, startDate, endDate);
            // The body is HTML, yet the file name is given an .xls extension.
            byte[] bytes = Encoding.UTF8.GetBytes(html);

            return new ExportReportData
            {
                FileName = fileName + ".xls",
                Bytes = bytes
            };
        }

        /// <summary>
        /// Returns the wrapped HTML together with a base file name that has no extension. Any type
        /// other than Diskspace or Bandwidth produces the overusage summary. hostingSpaceId is
        /// passed through as the package id for the bandwidth and summary reports.
        /// </summary>
        private async Task<(string, string)> BuildHtmlReport(
            ExportReportTypeUi exportReportType,
            int userId,
            int hostingSpaceId,
            DateTime startDate,
            DateTime endDate)
        {
            string data = string.Empty;
            string fileName = string.Empty;

            if (exportReportType == ExportReportTypeUi.Diskspace)
            {
                // The disk space detail report takes no dates, so startDate and endDate are not
                // used on this branch.
                OverusageDetailsReportUi report = await GetDiskspaceOverusageDetailsReport(userId, hostingSpaceId);
                data = ExportOverusageDetailsReport(report, _locDiskspace);
                fileName = "HostingSpaceDiskspaceOverusageDetails";
            }
            else if (exportReportType == ExportReportTypeUi.Bandwidth)
            {
                OverusageDetailsReportUi report = await GetBandwidthOverusageDetailsReport(userId, hostingSpaceId, startDate, endDate);
                data = ExportOverusageDetailsReport(report, _locBandwidth);
                fileName = "HostingSpaceBandwidthOverusageDetails";
            }
            else
            {
                data = await ExportOverusageSummaryReport(userId, hostingSpaceId, startDate, endDate);
                fileName = "OverusageSummaryReport";
            }

            // Every branch returns a body fragment only, and the html and body tags are added here
            // once.
            return (WrapInBodyTag(data), fileName);
        }

        /// <summary>
        /// The 12px font set on the body applies to every fragment that BuildHtmlReport produces.
        /// </summary>
        private static string WrapInBodyTag(string data)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<html>");
            sb.Append("<body style='font-size: 12px'>");
            sb.Append(data);
            sb.Append("</body>");
            sb.Append("</html>");

            return sb.ToString();
        }

        private async Task<string> ExportOverusageSummaryReport(int userId, int packageId, DateTime startDate, DateTime endDate)
        {
            // Reuses the summary action, so the exported rows have already been joined and
            // filtered exactly as on screen.
            OverusageSummaryReportUi report = await GetOverusageSummaryReport(userId, packageId, startDate, endDate);

            StringBuilder sb = new StringBuilder();

            if (report != null)
            {
                // The localized section titles are inserted without HTML encoding.
                sb.Append($"<div style='{GetSectionTitleStyle()}'>{LocalizationHelper.Localize<ReportsController>(this, "pnlDiskspaceOverusageReportTitle")}</div>");
                BuildOverusageSummaryTable(sb, report.DiskspaceOverusageRows);

                sb.Append($"<div style='{GetSectionTitleStyle()}'>{LocalizationHelper.Localize<ReportsController>(this, "pnlBandwidthOverusageReportTitle")}</div>");
                // The date range line is printed only under the bandwidth title, in the current
                // culture's long date format.
                sb.Append($"<div style='margin: 10px 0 10px 0;'>{startDate.ToLongDateString()} - {endDate.ToLongDateString()}</div>");
                BuildOverusageSummaryTable(sb, report.BandwidthOverusageRows);
            }

            return sb.ToString();
        }

        private static string GetSectionTitleStyle() => "font-size: 16px; padding: 10px 0 10px 0;";

        /// <summary>
        /// Appends a five-column table to the shared builder. The header row is always written, so
        /// an empty or null row array still yields a table with headers only.
        /// </summary>
        private void BuildOverusageSummaryTable(StringBuilder sb, OverusageRowUi[] rows)
        {
            sb.Append("<table border='1' style='margin-top: 10px; border-collapse: collapse'>");
            sb.Append("<tr>");
            // The localized captions go in unencoded, whereas the data cells below are
            // HTML-encoded.
            sb.Append($"<th>{_locOverusageRow["HostingSpaceName"]}</th>");
            sb.Append($"<th>{_locOverusageRow["Status"]}</th>");
            sb.Append($"<th>{_locOverusageRow["Overusage"]}</th>");
            sb.Append($"<th>{_locOverusageRow["Allocated"]}</th>");
            sb.Append($"<th>{_locOverusageRow["UserName"]}</th>");
            sb.Append("</tr>");

            if (rows != null)
            {
                foreach (OverusageRowUi row in rows)
                {
                    sb.Append("<tr>");
                    // The cell shows the full tree name, then a backslash, then the space name,
                    // each part encoded separately.
                    sb.Append($"<td>{WebUtility.HtmlEncode(row.HostingSpaceFullTreeName)} \\ {WebUtility.HtmlEncode(row.HostingSpaceName)}</td>");
                    // The status text turns green for the Active status. IsActiveStatus throws if
                    // the text is neither an enum name nor a number.
                    sb.Append($"<td style='{(IsActiveStatus((string)row.Status) ? "color: green" : "")}'>{WebUtility.HtmlEncode(row.Status)}</td>");
                    sb.Append($"<td style='color: orange'>{WebUtility.HtmlEncode(row.Overusage)}</td>");
                    // This cell shows allocated and used as "allocated / used" under the Allocated
                    // caption, for example "90 / 120".
                    sb.Append($"<td>{row.Allocated} / {row.Used}</td>");
                    sb.Append($"<td>{WebUtility.HtmlEncode(row.UserName)}</td>");
                    sb.Append("</tr>");
                }
            }

            sb.Append("</table>");
        }

        /// <summary>
        /// Renders the detail header, the optional resource table and the totals as div and table
        /// markup, using the labels of the localizer passed in.
        /// </summary>
        private static string ExportOverusageDetailsReport(OverusageDetailsReportUi report, IStringLocalizer loc)
        {
            StringBuilder sb = new StringBuilder();

            if (report != null)
            {
                // A null server name falls back to the localized "Unknown" label, and the chosen
                // text is then encoded.
                sb.Append($"<div>{loc["lblTargetServer"]} {WebUtility.HtmlEncode(report.ServerName ?? (string)loc["Unknown"])}</div>");
                sb.Append($"<div>{loc["lblCreated"]} {WebUtility.HtmlEncode(report.CreationDate)}</div>");
                sb.Append($"<div>{loc["lblStatus"]} {WebUtility.HtmlEncode(report.StatusName)}</div>");
                sb.Append($"<div>{loc["lblUser"]} {WebUtility.HtmlEncode(report.UserEmail)}</div>");

                if (report.Resources != null)
                {
                    sb.Append($"<div style='{GetSectionTitleStyle()}'>{loc["pnlOverusageByResourcesTitle"]}</div>");
                    sb.Append("<table border='1' style='border-collapse: collapse'>");
                    sb.Append("<tr>");
                    sb.Append($"<th>{loc["ResourceGroupName"]}</th>");
                    // The second column caption comes from the DiskspaceColumn key for both disk
                    // space and bandwidth exports.
                    sb.Append($"<th>{loc["DiskspaceColumn"]}</th>");
                    sb.Append("</tr>");

                    foreach (ResourceOverusageRowUi row in report.Resources)
                    {
                        sb.Append("<tr>");
                        sb.Append($"<td>{WebUtility.HtmlEncode(row.ResourceGroupName)}</td>");
                        sb.Append($"<td>{row.Used}</td>");
                        sb.Append("</tr>");
                    }

                    sb.Append("</table>");
                }

                // All three totals are labelled in MB and printed as the raw numbers taken from
                // the report.
                sb.Append($"<div>{loc["lblAllocated"]} {report.Allocated} {loc["lblMB"]}</div>");
                sb.Append($"<div>{loc["lblUsed"]} {report.Used} {loc["lblMB"]}</div>");
                sb.Append($"<div>{loc["lblOverusage"]} {report.Overusage} {loc["lblMB"]}</div>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Null, empty or whitespace text counts as not active. Otherwise Enum.Parse is
        /// case-sensitive, accepts member names or numeric text, and throws ArgumentException for
        /// anything else.
        /// </summary>
        private static bool IsActiveStatus(string status)
        {
            if (string.IsNullOrWhiteSpace(status))
            {
                return false;
            }

            return Enum.Parse<PackageStatusUi>(status) == PackageStatusUi.Active;
        }

        /// <summary>
        /// This method generates an itextSharp document and exports it as a PDF file
        /// </summary>
        public async Task<ExportReportData> ExportToPdf(
            ExportReportTypeUi exportReportType,
            int userId,
            int hostingSpaceId,
            DateTime startDate,
            DateTime endDate)
        {
            // Builds the PDF entirely in memory and returns it with a .pdf file name. The report
            // selection matches BuildHtmlReport: Diskspace, then Bandwidth, and otherwise the
            // summary.
            string fileName = string.Empty;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // A4 page with margins of 10 points on the left, right and top, and none at the
                // bottom.
                Document pdfDoc = new(PageSize.A4, 10, 10, 10, 0);

                try
                {
                    // The writer must be attached before Open, so that every element added
                    // afterwards is written into memoryStream.
                    PdfWriter.GetInstance(pdfDoc, memoryStream);
                    pdfDoc.Open();

                    Font defaultFont = FontFactory.GetFont("Arial", 10, BaseColor.Black);
                    // The title font copies the default family and color at size 14.
                    Font titleFont = FontFactory.GetFont(defaultFont.Familyname, 14, defaultFont.Color);

                    switch (exportReportType)
                    {
                        case ExportReportTypeUi.Diskspace:
                            OverusageDetailsReportUi diskspaceReport = await GetDiskspaceOverusageDetailsReport(userId, hostingSpaceId);
                            PrepareOverusageDetailsPdfReport(pdfDoc, defaultFont, titleFont, diskspaceReport, _locDiskspace);
                            fileName = "HostingSpaceDiskspaceOverusageDetails";
                            break;
                        case ExportReportTypeUi.Bandwidth:
                            OverusageDetailsReportUi bandwidthReport = await GetBandwidthOverusageDetailsReport(userId, hostingSpaceId, startDate, endDate);
                            PrepareOverusageDetailsPdfReport(pdfDoc, defaultFont, titleFont, bandwidthReport, _locBandwidth);
                            fileName = "HostingSpaceBandwidthOverusageDetails";
                            break;
                        default:
                            OverusageSummaryReportUi summaryReport = await GetOverusageSummaryReport(userId, hostingSpaceId, startDate, endDate);
                            PrepareOverusageSummaryPdfReport(summaryReport, startDate, endDate, pdfDoc, defaultFont, titleFont);
                            fileName = "OverusageSummaryReport";
                            break;
                    }
                }
                finally
                {
                    // Close runs even when building the report throws, which finishes the
                    // document; the exception still propagates after that.
                    pdfDoc.Close();
                }

                // The bytes are read only after Close, so the stream holds the complete document.
                byte[] bytes = memoryStream.ToArray();

                return new ExportReportData
                {
                    FileName = fileName + ".pdf",
                    Bytes = bytes
                };
            }
        }

        /// <summary>
        /// Writes the detail header lines, the optional resource table and the totals to the
        /// document, in the same order as the HTML detail export.
        /// </summary>
        private static void PrepareOverusageDetailsPdfReport(
            IElementListener pdfDoc,
            Font defaultFont,
            Font titleFont,
            OverusageDetailsReportUi report,
            IStringLocalizer loc)
        {
            if (report != null)
            {
                pdfDoc.Add(new Paragraph(new Phrase($"{loc["lblTargetServer"]} {report.ServerName ?? (string)loc["Unknown"]}", defaultFont)));
                pdfDoc.Add(new Paragraph(new Phrase($"{loc["lblCreated"]} {report.CreationDate}", defaultFont)));
                pdfDoc.Add(new Paragraph(new Phrase($"{loc["lblStatus"]} {report.StatusName}", defaultFont)));
                pdfDoc.Add(new Paragraph(new Phrase($"{loc["lblUser"]} {report.UserEmail}", defaultFont)));

                if (report.Resources != null)
                {
                    // Two columns, filled left to right, so each resource adds exactly two cells
                    // and one row.
                    PdfPTable table = new(2);
                    table.SpacingBefore = 10;

                    // A separate bold font is created for the header, so the shared default font
                    // keeps its own style.
                    Font tableHeaderFont = FontFactory.GetFont(defaultFont.Familyname, defaultFont.Size, defaultFont.Color);
                    tableHeaderFont.SetStyle(Font.BOLD);

                    table.AddCell(new Phrase(loc["ResourceGroupName"], tableHeaderFont));
                    table.AddCell(new Phrase(loc["DiskspaceColumn"], tableHeaderFont));

                    foreach (ResourceOverusageRowUi row in report.Resources)
                    {
                        // iTextSharp phrases are given "" in place of a null group name.
                        table.AddCell(new Phrase(row.ResourceGroupName ?? "", defaultFont));
                        table.AddCell(new Phrase($"{row.Used}", defaultFont));
                    }

                    // The table is built first but added after its title paragraph, so the title
                    // appears above it.
                    pdfDoc.Add(new Paragraph(new Phrase(loc["pnlOverusageByResourcesTitle"], titleFont)));
                    pdfDoc.Add(table);
                }

                pdfDoc.Add(new Paragraph(new Phrase($"{loc["lblAllocated"]} {report.Allocated} {loc["lblMB"]}", defaultFont)));
                pdfDoc.Add(new Paragraph(new Phrase($"{loc["lblUsed"]} {report.Used} {loc["lblMB"]}", defaultFont)));
                pdfDoc.Add(new Paragraph(new Phrase($"{loc["lblOverusage"]} {report.Overusage} {loc["lblMB"]}", defaultFont)));
            }
        }

        /// <summary>
        /// Writes the disk space section, then the bandwidth section with its date range, each
        /// followed by its table. Nothing is written for a null report.
        /// </summary>
        private void PrepareOverusageSummaryPdfReport(
            OverusageSummaryReportUi report,
            DateTime startDate,
            DateTime endDate,
            IElementListener pdfDoc,
            Font defaultFont,
            Font titleFont)
        {
            if (report != null)
            {
                pdfDoc.Add(new Paragraph(new Phrase(LocalizationHelper.Localize<ReportsController>(this, "pnlDiskspaceOverusageReportTitle"), titleFont)));
                pdfDoc.Add(GetOverusageSummaryPdfTable(report.DiskspaceOverusageRows, defaultFont));

                pdfDoc.Add(new Paragraph(new Phrase(LocalizationHelper.Localize<ReportsController>(this, "pnlBandwidthOverusageReportTitle"), titleFont)));
                // The date range uses the current culture's long date format, as in the HTML
                // export.
                pdfDoc.Add(new Paragraph(new Phrase(startDate.ToLongDateString() + " - " + endDate.ToLongDateString(), defaultFont)));
                pdfDoc.Add(GetOverusageSummaryPdfTable(report.BandwidthOverusageRows, defaultFont));
            }
        }

        /// <summary>
        /// Five columns, and each data row adds exactly five cells, so rows stay aligned with the
        /// headers.
        /// </summary>
        private PdfPTable GetOverusageSummaryPdfTable(OverusageRowUi[] rows, Font defaultFont)
        {
            PdfPTable table = new(5);
            table.SpacingBefore = 10;

            // The lambda sets the style on the passed-in font object itself before each cell. The
            // caller's font is therefore left in whichever style the last call chose.
            Func<bool, string, PdfPCell> createHeaderCell = (bool isBold, string text) =>
            {
                defaultFont.SetStyle(isBold ? Font.BOLD : Font.NORMAL);
                return new PdfPCell(new Phrase(text, defaultFont));
            };

            table.AddCell(createHeaderCell(true, (string)_locOverusageRow["HostingSpaceName"]));
            table.AddCell(createHeaderCell(true, (string)_locOverusageRow["Status"]));
            table.AddCell(createHeaderCell(true, (string)_locOverusageRow["Overusage"]));
            table.AddCell(createHeaderCell(true, (string)_locOverusageRow["Allocated"]));
            table.AddCell(createHeaderCell(true, (string)_locOverusageRow["UserName"]));

            if (rows != null)
            {
                // Both fonts are created once before the loop, and only their color is reassigned
                // for each row.
                Font greenTextFont = FontFactory.GetFont(defaultFont.Familyname, defaultFont.Size);
                Font orangeTextFont = FontFactory.GetFont(defaultFont.Familyname, defaultFont.Size);

                foreach (OverusageRowUi row in rows)
                {
                    table.AddCell(createHeaderCell(false, row.HostingSpaceFullTreeName + " \\ " + row.HostingSpaceName));

                    // Black unless the status text parses to Active, in which case green is used.
                    greenTextFont.Color = IsActiveStatus(row.Status) ? BaseColor.Green : BaseColor.Black;
                    PdfPCell cellGreen = new(new Phrase(row.Status ?? "", greenTextFont));
                    table.AddCell(cellGreen);

                    orangeTextFont.Color = BaseColor.Orange;
                    PdfPCell cellOrange = new(new Phrase(row.Overusage ?? "", orangeTextFont));
                    table.AddCell(cellOrange);

                    // The cell shows allocated and used as "allocated / used", matching the HTML
                    // table.
                    table.AddCell(createHeaderCell(false, $"{row.Allocated} / {row.Used}"));
                    table.AddCell(createHeaderCell(false, row.UserName ?? ""));
                }
            }

            return table;
        }

        #endregion OverusageSummaryReport
    }
}
