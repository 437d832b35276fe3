using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// Approval requests of guarded e-mail actions (an action on a target of an organization): whoever runs the action
/// asks, an administrator approves or declines on the approvals page, and a request left pending past its expiry can
/// no longer be decided.
/// </summary>
public class EmailActionApprovalController : IEmailActionApprovalController
{
    /// <summary>How long a request stays open for a decision.</summary>
    internal static readonly TimeSpan RequestLifetime = TimeSpan.FromHours(24);

    private const string AuditSource = nameof(AuditLogSource.EnterpriseServer);

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _taskManager;

    public EmailActionApprovalController(EnterpriseServerContext db, SecurityContext security, ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _taskManager = taskManager;
    }

    /// <summary>
    /// Opens a pending request; one still pending for the same action on the same target is kept rather than doubled.
    /// </summary>
    public EmailActionApprovalRequestResult RequestEmailActionApproval(int itemId, string action, string target, string summary, int? ticketId)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Only a signed-in user may ask for an approval.");
        if (string.IsNullOrWhiteSpace(action) || string.IsNullOrWhiteSpace(target))
            throw new ArgumentException("An approval request needs an action and a target.");

        var now = DateTime.UtcNow;
        var targetHash = HashTarget(target);
        var open = _db.EmailActionApprovalRequest
            .Where(r => r.ItemId == itemId && r.Action == action && r.TargetHash == targetHash
                        && r.Status == (byte)EmailActionApprovalStatus.Pending && r.ExpiresAtUtc > now)
            .AsEnumerable()
            .FirstOrDefault(r => r.Target == target);
        if (open != null)
            return new EmailActionApprovalRequestResult();

        _db.EmailActionApprovalRequest.Add(new EmailActionApprovalRequestEntity
        {
            ItemId = itemId,
            Action = action,
            Target = target,
            TargetHash = targetHash,
            Summary = summary,
            Status = (byte)EmailActionApprovalStatus.Pending,
            RequestedBy = _security.UserName ?? _security.UserId.ToString(),
            RequestedByUserId = _security.UserId,
            CwTicketId = ticketId,
            CreatedDateUtc = now,
            UpdatedDateUtc = now,
            ExpiresAtUtc = now + RequestLifetime,
        });
        _db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "REQUEST_EMAIL_ACTION_APPROVAL", action, $"ItemId={itemId};Target={target}");
        return new EmailActionApprovalRequestResult();
    }

    public EmailActionApprovalInfo GetEmailActionApprovalStatus(int itemId, int approvalId)
    {
        var request = Find(approvalId);
        return request == null || request.ItemId != itemId ? null : ToInfo(request);
    }

    /// <summary>Administrators only: the approvals page lists every organization's requests.</summary>
    public IEnumerable<EmailActionApprovalInfo> GetEmailActionApprovals(int? itemId, bool includeDecided)
    {
        CheckAdministrator();
        ExpireOverdue();

        var requests = _db.EmailActionApprovalRequest.AsQueryable();
        if (itemId.HasValue)
            requests = requests.Where(r => r.ItemId == itemId.Value);
        if (!includeDecided)
            requests = requests.Where(r => r.Status == (byte)EmailActionApprovalStatus.Pending);

        return requests.OrderByDescending(r => r.CreatedDateUtc).AsEnumerable().Select(ToInfo).ToList();
    }

    public EmailActionApprovalInfo GetEmailActionApproval(int approvalId)
    {
        var request = Find(approvalId);
        return request == null ? null : ToInfo(request);
    }

    public EmailActionApprovalInfo ApproveEmailActionRequest(int approvalId, string comment) =>
        Decide(approvalId, EmailActionApprovalStatus.Approved, comment);

    public EmailActionApprovalInfo DeclineEmailActionRequest(int approvalId, string comment) =>
        Decide(approvalId, EmailActionApprovalStatus.Declined, comment);

    /// <summary>
    /// A request is decided once: Status is the row's concurrency token, so of two deciders at once the second fails.
    /// </summary>
    private EmailActionApprovalInfo Decide(int approvalId, EmailActionApprovalStatus decision, string comment)
    {
        CheckAdministrator();
        var request = _db.EmailActionApprovalRequest.FirstOrDefault(r => r.Id == approvalId)
            ?? throw new KeyNotFoundException($"Approval request {approvalId} was not found.");
        ExpireIfOverdue(request);
        if (request.Status != (byte)EmailActionApprovalStatus.Pending)
            throw new InvalidOperationException(
                $"Approval request {approvalId} is {(EmailActionApprovalStatus)request.Status} and can no longer be decided.");

        var now = DateTime.UtcNow;
        request.Status = (byte)decision;
        request.DecidedByUserId = _security.UserId;
        request.DecidedDateUtc = now;
        request.DecisionComment = comment;
        request.UpdatedDateUtc = now;
        try
        {
            _db.SaveChanges();
        }
        catch (DbUpdateConcurrencyException)
        {
            throw new InvalidOperationException($"Approval request {approvalId} was decided by someone else meanwhile.");
        }

        _taskManager.WriteInfo(AuditSource, decision == EmailActionApprovalStatus.Approved ? "APPROVE_EMAIL_ACTION" : "DECLINE_EMAIL_ACTION",
            request.Action, $"ItemId={request.ItemId};Target={request.Target};ApprovalId={approvalId}");
        return ToInfo(request);
    }

    /// <summary>The requester and administrators may read a request.</summary>
    private EmailActionApprovalRequestEntity Find(int approvalId)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Only a signed-in user may read an approval request.");

        var request = _db.EmailActionApprovalRequest.FirstOrDefault(r => r.Id == approvalId);
        if (request == null)
            return null;
        if (!_security.IsAdministrator && request.RequestedByUserId != _security.UserId)
            throw new UnauthorizedAccessException($"The signed-in user may not read approval request {approvalId}.");

        ExpireIfOverdue(request);
        return request;
    }

    private void ExpireIfOverdue(EmailActionApprovalRequestEntity request)
    {
        if (request.Status != (byte)EmailActionApprovalStatus.Pending || request.ExpiresAtUtc > DateTime.UtcNow)
            return;
        request.Status = (byte)EmailActionApprovalStatus.Expired;
        request.UpdatedDateUtc = DateTime.UtcNow;
        _db.SaveChanges();
    }

    private void ExpireOverdue()
    {
        var now = DateTime.UtcNow;
        _db.EmailActionApprovalRequest
            .Where(r => r.Status == (byte)EmailActionApprovalStatus.Pending && r.ExpiresAtUtc <= now)
            .ExecuteUpdate(s => s.SetProperty(r => r.Status, (byte)EmailActionApprovalStatus.Expired).SetProperty(r => r.UpdatedDateUtc, now));
    }

    private void CheckAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may list or decide e-mail action approvals.");
    }

    /// <summary>Hex SHA-256 of the target: the indexed stand-in for the unbounded Target column.</summary>
    internal static string HashTarget(string target) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(target)));

    private static EmailActionApprovalInfo ToInfo(EmailActionApprovalRequestEntity r) => new()
    {
        Id = r.Id,
        ItemId = r.ItemId,
        Action = r.Action,
        Target = r.Target,
        Summary = r.Summary,
        Status = (EmailActionApprovalStatus)r.Status,
        RequestedBy = r.RequestedBy,
        TicketId = r.CwTicketId,
        CreatedDateUtc = r.CreatedDateUtc,
        ExpiresAtUtc = r.ExpiresAtUtc,
        DecidedByUserId = r.DecidedByUserId,
        DecidedDateUtc = r.DecidedDateUtc,
        DecisionComment = r.DecisionComment,
    };
}
