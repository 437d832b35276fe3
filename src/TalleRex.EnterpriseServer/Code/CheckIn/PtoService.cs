using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// Paid time off requests of the peers. A user sees and cancels its own; the policy's PTO authorizers (and the
/// check-in administrators) see everyone's and decide them. A cancelled request is kept as rejected, its reason noted.
/// A new request is mailed to the PTO authorizers (PtoRequestApprovalNotification), a decision to its user
/// (PtoRequestApprovalNotificationForUser) and the authorizers (PtoRequestApprovalNotificationForAuthorizers), an approved
/// request cancelled to its user (ApprovedPtoDeletedNotification): the mail templates of the request's user's owners.
/// </summary>
public class PtoService : IPtoService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ISystemController _system;

    public PtoService(EnterpriseServerContext db, SecurityContext security, ISystemController system)
    {
        _db = db;
        _security = security;
        _system = system;
    }

    public async Task CreatePtoRequest(PtoRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in first.");
        var userId = request.UserId > 0 ? request.UserId : _security.UserId;
        if (userId != _security.UserId && !IsAuthorizer())
            throw new UnauthorizedAccessException("A time off request is made for oneself.");
        if (request.DateTo < request.DateFrom)
            throw new ArgumentException("The time off ends before it starts.");
        if (await HasPtoDateConflict(userId, request.DateFrom, request.DateTo))
            throw new InvalidOperationException("There is already a time off request for this time period.");
        var now = DateTime.Now;
        var row = _db.PtoRequests.Add(new PtoRequestsEntity
        {
            UserId = userId,
            DateFrom = request.DateFrom,
            DateTo = request.DateTo,
            Reason = request.Reason,
            OnCallSwapArrangement = request.OnCallSwapArrangement,
            Status = (int)PtoRequestStatus.Pending,
            CreatedDate = now,
            UpdatedDate = now
        }).Entity;
        await _db.SaveChangesAsync();
        Notify(row, "PtoRequestApprovalNotification", Authorizers(), "Time off request waiting for approval");
    }

    public async Task<PagedData<PtoRequest>> GetPtoRequests(DataQueryOptions queryOptions, int? userId = null)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in first.");
        if (userId == null && !IsAuthorizer())
            userId = _security.UserId;
        else if (userId != null && userId != _security.UserId && !IsAuthorizer())
            throw new UnauthorizedAccessException("Only a time off authorizer sees other users' requests.");

        var query = _db.PtoRequests.AsNoTracking().Include(r => r.User).Include(r => r.ApprovedByNavigation).AsQueryable();
        if (userId != null)
            query = query.Where(r => r.UserId == userId);
        var rows = (await query.OrderByDescending(r => r.CreatedDate).ToListAsync()).Select(ToModel).ToList();
        if (!string.IsNullOrWhiteSpace(queryOptions?.FilterValue))
        {
            var value = queryOptions.FilterValue;
            bool Has(string s) => s?.Contains(value, StringComparison.OrdinalIgnoreCase) == true;
            rows = rows.Where(r => (queryOptions.FilterColumn ?? string.Empty).ToLowerInvariant() switch
            {
                "status" => Has(r.Status.ToString()),
                "reason" => Has(r.Reason),
                _ => Has(r.UserFirstName) || Has(r.UserLastName) || Has(r.Reason) || Has(r.Status.ToString())
            }).ToList();
        }
        var size = queryOptions?.PageSize > 0 ? queryOptions.PageSize : Math.Max(rows.Count, 1);
        var index = Math.Max(0, queryOptions?.PageIndex ?? 0);
        return new PagedData<PtoRequest> { Total = rows.Count, Data = rows.Skip(index * size).Take(size).ToList() };
    }

    public async Task<ResultObject> ApprovePtoRequests(int[] requestIds)
    {
        CheckAuthorizer();
        var result = new ResultObject { IsSuccess = true };
        var ids = (requestIds ?? []).ToList();
        var requests = _db.PtoRequests.Where(r => ids.Contains(r.Id)).ToList();
        foreach (var missing in ids.Except(requests.Select(r => r.Id)))
            result.AddError($"PTO request {missing} does not exist.");
        var now = DateTime.Now;
        foreach (var request in requests)
        {
            if (request.Status == (int)PtoRequestStatus.Approved)
            {
                result.InfoMessages.Add($"PTO request {request.Id} was already approved.");
                continue;
            }
            // Two approved spans of one user may not overlap; the later one stays pending for the authorizer to fix.
            if (_db.PtoRequests.Any(o => o.UserId == request.UserId && o.Id != request.Id && o.Status == (int)PtoRequestStatus.Approved
                && o.DateFrom <= request.DateTo && o.DateTo >= request.DateFrom))
            {
                result.AddError($"PTO request {request.Id} overlaps an approved request of the same user.");
                continue;
            }
            request.Status = (int)PtoRequestStatus.Approved;
            request.ApprovedBy = _security.UserId;
            request.ApprovedDate = now;
            request.UpdatedDate = now;
        }
        await _db.SaveChangesAsync();
        NotifyDecided(requests.Where(r => r.Status == (int)PtoRequestStatus.Approved && r.ApprovedDate == now));
        result.IsSuccess = result.ErrorCodes.Count == 0;
        return result;
    }

    public async Task DeclinePtoRequests(int[] requestIds)
    {
        CheckAuthorizer();
        var ids = (requestIds ?? []).ToList();
        var now = DateTime.Now;
        var requests = _db.PtoRequests.Where(r => ids.Contains(r.Id)).ToList();
        foreach (var request in requests)
        {
            request.Status = (int)PtoRequestStatus.Rejected;
            request.ApprovedBy = _security.UserId;
            request.ApprovedDate = now;
            request.UpdatedDate = now;
        }
        await _db.SaveChangesAsync();
        NotifyDecided(requests);
    }

    public async Task CancelPtoRequests(int[] requestIds, int? userId, string reason)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in first.");
        // A null user is the authorizer's cancel of anyone's request; a user cancels only its own pending ones.
        if (userId == null)
            CheckAuthorizer();
        else if (userId != _security.UserId && !IsAuthorizer())
            throw new UnauthorizedAccessException("A user cancels only its own time off requests.");
        var ids = (requestIds ?? []).ToList();
        var query = _db.PtoRequests.Where(r => ids.Contains(r.Id));
        if (userId != null)
            query = query.Where(r => r.UserId == userId && r.Status == (int)PtoRequestStatus.Pending);
        var now = DateTime.Now;
        var cancelled = query.ToList();
        var approved = cancelled.Where(r => r.Status == (int)PtoRequestStatus.Approved).ToList();
        foreach (var request in cancelled)
        {
            request.Status = (int)PtoRequestStatus.Rejected;
            request.UpdatedDate = now;
            var note = "Cancelled" + (string.IsNullOrWhiteSpace(reason) ? "." : ": " + reason.Trim());
            request.Reason = Truncate(string.IsNullOrWhiteSpace(request.Reason) ? note : request.Reason + " | " + note, 1000);
        }
        await _db.SaveChangesAsync();
        foreach (var request in approved)
            Notify(request, "ApprovedPtoDeletedNotification", UserEmail(request), "Your approved time off was cancelled");
    }

    public Task<bool> HasPtoDateConflict(int userId, DateTime dateFrom, DateTime dateTo, int? excludeRequestId = null)
    {
        if (userId != _security.UserId && !IsAuthorizer())
            throw new UnauthorizedAccessException("Only a time off authorizer checks other users' requests.");
        var conflict = _db.PtoRequests.Any(r => r.UserId == userId && r.Status != (int)PtoRequestStatus.Rejected
            && (excludeRequestId == null || r.Id != excludeRequestId.Value)
            && r.DateFrom <= dateTo && r.DateTo >= dateFrom);
        return Task.FromResult(conflict);
    }

    private string Authorizers() => CheckInData.ListEmails(_db, _security, UserSettings.CHECK_IN_POLICY_PTO_AUTHORIZERS);

    private string? UserEmail(PtoRequestsEntity request) => _db.Users.Where(u => u.UserID == request.UserId).Select(u => u.Email).FirstOrDefault();

    private void NotifyDecided(IEnumerable<PtoRequestsEntity> requests)
    {
        foreach (var request in requests)
        {
            var word = request.Status == (int)PtoRequestStatus.Approved ? "approved" : "declined";
            Notify(request, "PtoRequestApprovalNotificationForUser", UserEmail(request), $"Your time off request was {word}");
            Notify(request, "PtoRequestApprovalNotificationForAuthorizers", Authorizers(), $"A time off request was {word}");
        }
    }

    /// <summary>
    /// The letter of the request from the mail template of the name that its user's owners set ([FullName], [DateFrom],
    /// [DateTo], [Reason], [OnCallSwapArrangement], [Status], [DecidedBy]), else the subject and the request as text;
    /// no address, no letter.
    /// </summary>
    private void Notify(PtoRequestsEntity request, string template, string? to, string subject)
    {
        if (string.IsNullOrWhiteSpace(to))
            return;
        var people = _db.Users.AsNoTracking().Where(u => u.UserID == request.UserId || u.UserID == request.ApprovedBy).ToList();
        var name = people.FirstOrDefault(u => u.UserID == request.UserId) is { } user ? CheckInData.FullName(user) : $"user {request.UserId}";
        var decidedBy = people.FirstOrDefault(u => u.UserID == request.ApprovedBy) is { } by ? CheckInData.FullName(by) : "";
        var values = new Dictionary<string, string?>
        {
            ["FullName"] = WebUtility.HtmlEncode(name), ["DateFrom"] = request.DateFrom.ToString("d"), ["DateTo"] = request.DateTo.ToString("d"),
            ["Reason"] = WebUtility.HtmlEncode(request.Reason ?? ""), ["OnCallSwapArrangement"] = WebUtility.HtmlEncode(request.OnCallSwapArrangement ?? ""),
            ["Status"] = ((PtoRequestStatus)request.Status).ToString(), ["DecidedBy"] = WebUtility.HtmlEncode(decidedBy),
        };
        MailTemplateLetters.Send(_db, _system, request.UserId, template, to, values, subject,
            $"{subject}: {name}, {request.DateFrom:d} - {request.DateTo:d} ({(PtoRequestStatus)request.Status}).\r\nReason: {request.Reason}", false);
    }

    private bool IsAuthorizer() => CheckInData.IsAuthorizer(_db, _security, UserSettings.CHECK_IN_POLICY_PTO_AUTHORIZERS);

    private void CheckAuthorizer()
    {
        if (!IsAuthorizer())
            throw new UnauthorizedAccessException("Only a time off authorizer decides time off requests.");
    }

    private static string Truncate(string value, int length) => value.Length <= length ? value : value[..length];

    private static PtoRequest ToModel(PtoRequestsEntity r) => new()
    {
        Id = r.Id,
        UserId = r.UserId,
        UserFirstName = r.User?.FirstName,
        UserLastName = r.User?.LastName,
        DateFrom = r.DateFrom,
        DateTo = r.DateTo,
        Reason = r.Reason,
        Status = (PtoRequestStatus)r.Status,
        CreatedDate = r.CreatedDate,
        UpdatedDate = r.UpdatedDate,
        ApprovedBy = r.ApprovedBy,
        ApprovedByFullName = r.ApprovedByNavigation == null ? null : CheckInData.FullName(r.ApprovedByNavigation),
        ApprovedDate = r.ApprovedDate,
        OnCallSwapArrangement = r.OnCallSwapArrangement
    };
}
