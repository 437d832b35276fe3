using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Connectors;

/// <summary>
/// Savings and fixes read from what the last sync captured of each connection: seats paid for and not used, seats of
/// people the organization no longer has or never matched, storage and sign-on at risk, access groups out of step
/// with the seats. The types are the portal's ConnectorRecommendationTypeUi names.
/// </summary>
public class ConnectorRecommendationService : IConnectorRecommendationService
{
    /// <summary>A seat with no activity for this long is taken as unused.</summary>
    private static readonly TimeSpan UnusedAfter = TimeSpan.FromDays(90);

    /// <summary>The share of a storage allowance past which it counts as nearly full.</summary>
    private const double NearlyFull = 0.9;

    private static readonly string[] SuspendedStatuses = { "suspended", "deactivated", "disabled", "inactive", "blocked" };

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public ConnectorRecommendationService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public IList<ConnectorRecommendationInfo> GetRecommendations(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var accountIds = _db.ExchangeAccounts.Where(a => a.ItemID == orgItemId).Select(a => a.AccountID).ToHashSet();
        var result = new List<ConnectorRecommendationInfo>();
        foreach (var c in ConnectorStore.Connections(_db, orgItemId, enabledOnly: true))
        {
            var licenses = _db.ConnectorLicenses.Where(l => l.ConnectionId == c.Id).ToList();
            var seats = _db.ConnectorUserLicenses.Where(u => u.ConnectionId == c.Id).ToList();
            ConnectorRecommendationInfo New(string type, ConnectorLicenseEntity? license, int quantity, string detail) => new()
            {
                Type = type,
                ConnectionId = c.Id,
                ConnectorKey = c.ConnectorKey,
                ConnectionName = c.DisplayName,
                Sku = license?.Sku,
                LicenseName = license?.Name,
                Quantity = quantity,
                MonthlyCostRecoverable = quantity * (license?.UnitCostMonthly ?? 0m),
                Currency = license?.Currency ?? "USD",
                Detail = detail,
            };
            ConnectorRecommendationInfo ForSeat(string type, ConnectorUserLicenseEntity seat, string detail)
            {
                var r = New(type, licenses.FirstOrDefault(l => l.Sku == seat.Sku), 1, detail);
                r.Sku = seat.Sku;
                r.UserEmail = seat.Email;
                r.CynedexAccountId = seat.CynedexAccountId;
                return r;
            }

            foreach (var l in licenses.Where(l => l.Total > l.Assigned))
                result.Add(New("UnassignedSeats", l, l.Total!.Value - l.Assigned,
                    $"{l.Total.Value - l.Assigned} of {l.Total} seats are paid for and assigned to nobody."));

            foreach (var seat in seats)
            {
                if (seat.CynedexAccountId == null)
                    result.Add(ForSeat("LicenseOnUnmatchedUser", seat, $"{seat.Email} holds a seat but is no user of the organization."));
                else if (!accountIds.Contains(seat.CynedexAccountId.Value))
                    result.Add(ForSeat("LicenseOnDeletedUser", seat, $"{seat.Email} holds a seat but the user has been deleted."));
                else if (seat.Status != null && SuspendedStatuses.Contains(seat.Status.Trim().ToLowerInvariant()))
                    result.Add(ForSeat("LicenseOnSuspendedUser", seat, $"{seat.Email} holds a seat while suspended ({seat.Status})."));
                else if (seat.LastActivityDate is { } last && DateTime.UtcNow - last > UnusedAfter)
                    result.Add(ForSeat("UnusedSeat", seat, $"{seat.Email} has not used the seat since {last:yyyy-MM-dd}."));
            }

            var seatHolders = seats.Select(s => s.Email).ToHashSet(StringComparer.OrdinalIgnoreCase);
            foreach (var s in _db.ConnectorUserStorage.Where(s => s.ConnectionId == c.Id && s.TotalBytes > 0).ToList()
                .Where(s => !seatHolders.Contains(s.Email) || s.CynedexAccountId == null || !accountIds.Contains(s.CynedexAccountId.Value)))
            {
                var r = New("StorageOnInactiveUser", null, 1, $"{s.Email} keeps {s.TotalBytes} bytes with no active seat.");
                r.UserEmail = s.Email;
                r.CynedexAccountId = s.CynedexAccountId;
                result.Add(r);
            }

            foreach (var s in _db.ConnectorSharedStorage.Where(s => s.ConnectionId == c.Id && s.IsOrphaned).ToList())
                result.Add(New("OrphanedSharedStorage", null, 1, $"The shared area '{s.Name}' has no administrator or no active member left."));

            var position = _db.ConnectorStoragePosition.FirstOrDefault(p => p.ConnectionId == c.Id);
            if (position is { TotalBytes: > 0, UsedBytes: not null } && position.UsedBytes.Value / (double)position.TotalBytes.Value >= NearlyFull)
                result.Add(New("StorageAllowanceNearlyFull", null, 1,
                    $"{position.UsedBytes.Value * 100 / position.TotalBytes.Value}% of the storage allowance is used."));

            var sso = _db.ConnectorSsoState.FirstOrDefault(s => s.ConnectionId == c.Id);
            if (sso != null && sso.Health >= (int)ConnectorSsoHealth.Warning)
                result.Add(New("SsoUnhealthy", null, 1, $"Single sign-on is {(ConnectorSsoHealth)sso.Health}."
                    + (string.IsNullOrEmpty(sso.ErrorMessage) ? "" : " " + sso.ErrorMessage)));

            if (!string.IsNullOrEmpty(c.EntraAccessGroupId))
            {
                var state = _db.ConnectorAccessGroupState.FirstOrDefault(s => s.ConnectionId == c.Id);
                if (state != null && state.Status != (int)ConnectorAccessGroupStatus.Healthy)
                    result.Add(New("AccessGroupUnhealthy", null, 1,
                        $"The access group is {(ConnectorAccessGroupStatus)state.Status}." + (string.IsNullOrEmpty(state.Message) ? "" : " " + state.Message)));
                var members = _db.ConnectorAccessGroupMembers.Where(m => m.ConnectionId == c.Id).ToList();
                var seatAccounts = seats.Where(s => s.CynedexAccountId != null).Select(s => s.CynedexAccountId!.Value).ToHashSet();
                foreach (var m in members.Where(m => m.CynedexAccountId != null && !seatAccounts.Contains(m.CynedexAccountId.Value)))
                {
                    var r = New("AccessGroupMemberWithoutSeat", null, 1, $"{m.UserPrincipalName} is in the access group but holds no seat.");
                    r.UserEmail = m.UserPrincipalName;
                    r.CynedexAccountId = m.CynedexAccountId;
                    result.Add(r);
                }
                if (state != null)
                {
                    var memberAccounts = members.Where(m => m.CynedexAccountId != null).Select(m => m.CynedexAccountId!.Value).ToHashSet();
                    foreach (var seat in seats.Where(s => s.CynedexAccountId != null && !memberAccounts.Contains(s.CynedexAccountId.Value))
                        .GroupBy(s => s.CynedexAccountId).Select(g => g.First()))
                        result.Add(ForSeat("SeatHolderNotInAccessGroup", seat, $"{seat.Email} holds a seat but is not in the access group."));
                }
            }
        }
        return result.OrderByDescending(r => r.MonthlyCostRecoverable).ThenBy(r => r.ConnectionName).ToList();
    }
}
