using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;

/// <summary>
/// Diagnostics for a ConnectWise ticket: the devices of the ticket's contact (those whose agent reports the contact's
/// organization account as a user, or that name the address as their primary user) that the caller reaches are each
/// asked for a diagnostic bundle of the level's profile, bound to the ticket, with the ticket's summary as the
/// complaint. A device that already has a pending bundle of the ticket is not asked again.
/// </summary>
public class TicketDeviceDiagnosticsService : ITicketDeviceDiagnosticsService
{
    private const string TaskSource = "BOT";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _taskManager;

    public TicketDeviceDiagnosticsService(EnterpriseServerContext db, SecurityContext security, ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _taskManager = taskManager;
    }

    /// <summary>
    /// The level is a depth (the scheduling groups store it as a number, 0 by default): 0 asks for nothing, then
    /// Triage, Standard, and Full from 3 up.
    /// </summary>
    internal static DiagnosticCollectionProfile? ProfileOf(TicketDiagnosticsLevel level) => (int)level switch
    {
        <= 0 => null,
        1 => DiagnosticCollectionProfile.Triage,
        2 => DiagnosticCollectionProfile.Standard,
        _ => DiagnosticCollectionProfile.Full,
    };

    /// <summary>Whether the caller reaches the organization item through the owner of its space.</summary>
    private bool CanAccessOrgItem(int? itemId)
    {
        if (_security.IsAdministrator)
            return true;
        if (itemId is not int id)
            return false;
        var owner = _db.ServiceItems.Where(i => i.ItemID == id).Join(_db.Packages, i => i.PackageID, p => (int?)p.PackageID, (i, p) => (int?)p.UserID).FirstOrDefault();
        return owner is int userId && _security.CanAccessUser(_db, userId);
    }

    public async Task<TicketDeviceDiagnosticsResult> RequestTicketDeviceDiagnostics(int ticketId, TicketDiagnosticsLevel level, string requestedBy)
    {
        if (ProfileOf(level) is not DiagnosticCollectionProfile profile)
            return new TicketDeviceDiagnosticsResult();

        var ticket = await ConnectWiseApi.Open(_db).Get<CwTicket>($"service/tickets/{ticketId}")
            ?? throw new InvalidOperationException($"Ticket {ticketId} is not found.");
        var email = (ticket.ContactEmailAddress ?? string.Empty).Trim().ToLowerInvariant();
        if (email.Length == 0)
            throw new InvalidOperationException($"Ticket {ticketId} has no contact e-mail address.");

        var accounts = _db.ExchangeAccounts.Where(a => a.PrimaryEmailAddress.ToLower() == email || a.UserPrincipalName.ToLower() == email
                || a.ExchangeAccountEmailAddresses.Any(e => e.EmailAddress.ToLower() == email))
            .Select(a => a.AccountID);
        var devices = (await _db.Device.Where(d => !d.Deleted && (d.PrimaryUserPrincipalName.ToLower() == email
                || d.DeviceUsers.Any(u => u.AccountID != null && accounts.Contains(u.AccountID.Value))))
            .ToListAsync()).Where(d => CanAccessOrgItem(d.ItemID)).ToList();

        var requested = 0;
        var complaint = (ticket.Summary ?? string.Empty).Trim();
        if (complaint.Length > 1000)
            complaint = complaint[..1000];
        var by = string.IsNullOrWhiteSpace(requestedBy) ? _security.UserName : requestedBy.Trim();
        foreach (var device in devices)
        {
            var pending = await _db.DeviceDiagnosticBundles.AnyAsync(b => b.DeviceId == device.ID && b.TicketId == ticketId && b.Status == (byte)DiagnosticBundleStatus.Pending);
            if (pending)
                continue;
            var bundle = WindowsAgentController.NewBundle(_db, device, profile, true, complaint, ticketId, $"Requested for ticket {ticketId}",
                _security.IsAuthenticated ? _security.UserId : null, by);
            bundle.TriggerSource = (byte)DiagnosticBundleTriggerSource.Automatic;
            await _db.SaveChangesAsync();
            WindowsAgentController.Queue(_db, device, "CollectDiagnosticsCommand", new { bundle.BundleGuid, Profile = profile });
            requested++;
        }
        _taskManager.WriteInfo(TaskSource, "REQUEST_TICKET_DIAGNOSTICS", ticketId.ToString(), $"Profile={profile}; Devices={requested} of {devices.Count}; By={by}");
        return new TicketDeviceDiagnosticsResult();
    }
}
