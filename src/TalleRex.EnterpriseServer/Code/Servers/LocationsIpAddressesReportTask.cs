using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// The work of SCHEDULE_TASK_LOCATIONS_IP_ADDRESSES_REPORT (LocationsIpAddressesReport panel): with
/// SEND_LOCATION_REPORT, the external addresses of the locations of the organization ORGANIZATION_ITEM_ID (0: every
/// organization of the schedule's space and those below), each with the geolocation row that the panel keeps for it,
/// and with INCLUDE_ALL_IP_ADDRESSES also the addresses that the organization's devices report and no location
/// holds; sent in the LocationsIPAddressesReportLetter (each organization's workbook attached) to
/// EMAIL_ADDRESS_TO_NOTIFY or the schedule's notification groups. IP_BAN_SYNC has no IPBan server to reach (no part
/// holds its API), which the run logs as a warning. An organization that fails is a warning and the run goes on.
/// </summary>
public class LocationsIpAddressesReportTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_LOCATIONS_IP_ADDRESSES_REPORT";
    public static readonly string[] Parameters =
    [
        "EMAIL_ADDRESS_TO_NOTIFY", "INCLUDE_ALL_IP_ADDRESSES:Boolean=false", "ORGANIZATION_ITEM_ID:Integer=0", "IP_BAN_SYNC:Boolean=false", "SEND_LOCATION_REPORT:Boolean=false",
    ];

    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly IServerController _servers;
    private readonly IOrganizationController _orgs;
    private readonly IUserController _users;
    private readonly ISystemController _system;
    private readonly SecurityContext _security;

    public LocationsIpAddressesReportTask(EnterpriseServerContext db, ITaskManager tasks, IServerController servers, IOrganizationController orgs,
        IUserController users, ISystemController system, SecurityContext security)
    {
        _db = db;
        _tasks = tasks;
        _servers = servers;
        _orgs = orgs;
        _users = users;
        _system = system;
        _security = security;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var orgId = int.TryParse(schedule.Value("ORGANIZATION_ITEM_ID"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var o) ? o : 0;
        if (schedule.Flag("IP_BAN_SYNC"))
            _tasks.WriteWarning(Scheduler.Source, TaskId, "IP_BAN_SYNC", "The IP ban sync was not made: no IPBan server API is known to this Enterprise Server.", "IP_BAN_SYNC");
        if (!schedule.Flag("SEND_LOCATION_REPORT"))
            return Task.CompletedTask;

        var orgs = _orgs.GetOrganizations(schedule.PackageId, true).Where(x => orgId <= 0 || x.Id == orgId).OrderBy(x => x.Name).ToList();
        if (orgId > 0 && orgs.Count == 0)
        {
            _tasks.WriteWarning(Scheduler.Source, TaskId, $"{orgId}", $"Organization {orgId} is not found in the schedule's space.", $"ORGANIZATION_ITEM_ID={orgId}");
            return Task.CompletedTask;
        }
        var rows = new List<string>();
        var attachments = new List<EmailAttachment>();
        string Row(params string?[] cells) => "<tr>" + string.Concat(cells.Select(c => $"<td>{WebUtility.HtmlEncode(c ?? "")}</td>")) + "</tr>";
        foreach (var org in orgs)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var located = _servers.GetAllLocationsIPAddresses(org.PackageId, org.Id, IPAddressPool.EnterpriseServer, "", "", "", 0, int.MaxValue, false, 0, true).Items ?? [];
                rows.AddRange(located.OrderBy(a => a.LocationName).Select(a => Row(org.Name, a.LocationName, a.ExternalIP, a.InternalIP,
                    a.GeolocationData?.LocationCountry, a.GeolocationData?.LocationCity, a.GeolocationData?.Isp)));
                var unallocated = schedule.Flag("INCLUDE_ALL_IP_ADDRESSES") ? _servers.GetUnallocatedIPAddressesCommentsWithDevicesInfo(org.Id, true) : [];
                rows.AddRange(unallocated.Where(u => !u.IsDeleted).Select(u =>
                {
                    var geo = _servers.GetIpGeolocationDataFromDb(u.ExternalIP);
                    return Row(org.Name, "(no location: " + string.Join(", ", u.AssociatedDevices ?? []) + ")", u.ExternalIP, "", geo?.LocationCountry, geo?.LocationCity, geo?.Isp);
                }));
                attachments.Add(new EmailAttachment
                {
                    FileName = $"{org.Name} locations IP addresses.xlsx", Content = _servers.GenerateLocationsIPAddressesReportExcel(org.Id),
                    ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                });
                _tasks.WriteInfo(Scheduler.Source, TaskId, org.Name, $"{located.Length} location addresses, {unallocated.Count} others");
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _tasks.WriteWarning(Scheduler.Source, TaskId, org.Name, $"The addresses of {org.Name} were not read: {ex.Message}", $"ORGANIZATION_ITEM_ID={org.Id}");
            }
        }

        var table = rows.Count == 0 ? "<p>No addresses.</p>"
            : "<table border=\"1\" cellpadding=\"4\"><tr><th>Organization</th><th>Location</th><th>External IP</th><th>NAT IP</th><th>Country</th><th>City</th><th>ISP</th></tr>" + string.Concat(rows) + "</table>";
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, schedule.Value("EMAIL_ADDRESS_TO_NOTIFY"), "LocationsIPAddressesReportLetter", "Locations IP addresses report",
            table, new Dictionary<string, string> { ["Addresses"] = table }, attachments.ToArray());
        return Task.CompletedTask;
    }
}
