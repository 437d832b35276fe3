using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// Paid time off requests of the peers. A user sees and cancels its own; the policy's PTO authorizers (and the
/// check-in administrators) see everyone's and decide them. A cancelled request is kept as rejected, its reason noted.
/// </summary>
public class PtoService : IPtoService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public PtoService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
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
        _db.PtoRequests.Add(new PtoRequestsEntity
        {
            UserId = userId,
            DateFrom = request.DateFrom,
            DateTo = request.DateTo,
            Reason = request.Reason,
            OnCallSwapArrangement = request.OnCallSwapArrangement,
            Status = (int)PtoRequestStatus.Pending,
            CreatedDate = now,
            UpdatedDate = now
        });
        await _db.SaveChangesAsync();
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
        result.IsSuccess = result.ErrorCodes.Count == 0;
        return result;
    }

    public async Task DeclinePtoRequests(int[] requestIds)
    {
        CheckAuthorizer();
        var ids = (requestIds ?? []).ToList();
        var now = DateTime.Now;
        foreach (var request in _db.PtoRequests.Where(r => ids.Contains(r.Id)).ToList())
        {
            request.Status = (int)PtoRequestStatus.Rejected;
            request.ApprovedBy = _security.UserId;
            request.ApprovedDate = now;
            request.UpdatedDate = now;
        }
        await _db.SaveChangesAsync();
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
        foreach (var request in query.ToList())
        {
            request.Status = (int)PtoRequestStatus.Rejected;
            request.UpdatedDate = now;
            var note = "Cancelled" + (string.IsNullOrWhiteSpace(reason) ? "." : ": " + reason.Trim());
            request.Reason = Truncate(string.IsNullOrWhiteSpace(request.Reason) ? note : request.Reason + " | " + note, 1000);
        }
        await _db.SaveChangesAsync();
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
