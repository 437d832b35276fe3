using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.PublicLinks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Requests of a tenant's users to consent to an Azure application (AzureAppConsentApprovalRequest), decided by a user
/// who reaches the customer: in the panel, or anonymously through a public link of type ConsentApproval whose data names
/// the request. A decision is final and is written on the application's link to the organization.
/// </summary>
public class AzureAppConsentApprovalController : MicrosoftOnlineSatelliteBase, IAzureAppConsentApprovalController
{
    // The pages' codes: 1 pending, 2 approved, 3 declined, 4 expired.
    public const byte StatusPending = 1;
    public const byte StatusApproved = 2;
    public const byte StatusDenied = 3;

    private readonly Tasks.ITaskManager _taskManager;
    private readonly System.ISystemController _system;

    public AzureAppConsentApprovalController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, System.ISystemController system) : base(db, security, orgs)
    {
        _taskManager = taskManager;
        _system = system;
    }

    /// <summary>What a consent link carries.</summary>
    public sealed class LinkData
    {
        public int RequestId { get; set; }
        public int UserId { get; set; }
    }

    private int? CustomerOf(int itemId) =>
        (from i in Db.ServiceItems join p in Db.Packages on i.PackageID equals p.PackageID where i.ItemID == itemId select (int?)p.UserID).FirstOrDefault();

    private AzureAppConsentApprovalRequestInfo ToInfo(AzureAppConsentApprovalRequestEntity r) => new()
    {
        Id = r.Id,
        CustomerName = Db.ServiceItems.Where(i => i.ItemID == r.ItemId).Select(i => i.ItemName).FirstOrDefault()!,
        AppId = r.AppId,
        DisplayName = r.DisplayName!,
        RequestingUser = r.RequestingUser!,
        RequestedPermissions = r.RequestedPermissions!,
        Status = r.Status,
        CreatedDateUtc = r.CreatedDateUtc,
        DecidedByUserId = r.DecidedByUserId,
        DecidedByName = r.DecidedByUserId == null ? null! : Db.Users.Where(u => u.UserID == r.DecidedByUserId).Select(u => u.Username).FirstOrDefault()!,
        DecidedDateUtc = r.DecidedDateUtc,
        DecisionComment = r.DecisionComment!,
    };

    /// <summary>The live consent link of the code and the request it names; null when there is none.</summary>
    private (PublicLinksEntity Link, LinkData Data)? FindLink(string linkCode)
    {
        if (string.IsNullOrWhiteSpace(linkCode))
            return null;
        var code = linkCode.Trim();
        var hash = PublicLinks.PublicLinksController.HashLink(code);
        var link = Db.PublicLinks.Where(l => l.LinkHash == hash && l.LinkType == (int)PublicLinkType.ConsentApproval).AsEnumerable()
            .FirstOrDefault(l => l.Link == code || (l.Link ?? "").EndsWith("/" + code, StringComparison.Ordinal));
        if (link == null || link.ExpirationDate < DateTimeOffset.UtcNow)
            return null;
        var data = JsonSerializer.Deserialize<LinkData>(link.DataJson ?? "{}");
        return data == null || data.RequestId == 0 ? null : (link, data);
    }

    public Task<AzureAppConsentApprovalRequestInfo> GetConsentApprovalByLink(string linkCode, string ipAddress)
    {
        var found = FindLink(linkCode);
        var row = found == null ? null : Db.AzureAppConsentApprovalRequest.AsNoTracking().FirstOrDefault(r => r.Id == found.Value.Data.RequestId);
        return Task.FromResult(row == null ? null! : ToInfo(row));
    }

    /// <summary>The link's decision, by the user it was sent to; the answer is a message for the page.</summary>
    public string DecideConsentByLink(string linkCode, bool approve, string comment, string ipAddress)
    {
        var found = FindLink(linkCode);
        if (found == null)
            return "The link is not valid or has expired.";
        var (link, data) = found.Value;
        if (!CanDecide(data.RequestId, data.UserId))
            return "The link's user may not decide this request.";
        var outcome = Decide(data.RequestId, data.UserId, approve, $"{comment} (from {ipAddress})".Trim());
        if (outcome != null)
            return outcome;
        link.ExpirationDate = DateTimeOffset.UtcNow;
        Db.SaveChanges();
        return approve ? "The consent request is approved." : "The consent request is denied.";
    }

    public Task<PagedData<AzureAppConsentApprovalRequestInfo>> GetPendingConsentApprovalsPaged(int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
    {
        var rows = Db.AzureAppConsentApprovalRequest.AsNoTracking().Where(r => r.Status == StatusPending).ToList()
            .Where(r => CustomerOf(r.ItemId) is int owner && Security.CanAccessUser(Db, owner))
            .Select(ToInfo);
        if (!string.IsNullOrEmpty(searchInput))
            rows = rows.Where(r => (searchColumn ?? "") switch
            {
                nameof(AzureAppConsentApprovalRequestInfo.CustomerName) => Contains(r.CustomerName, searchInput),
                nameof(AzureAppConsentApprovalRequestInfo.RequestingUser) => Contains(r.RequestingUser, searchInput),
                nameof(AzureAppConsentApprovalRequestInfo.AppId) => Contains(r.AppId, searchInput),
                _ => Contains(r.DisplayName, searchInput) || Contains(r.CustomerName, searchInput) || Contains(r.RequestingUser, searchInput),
            });
        var desc = (orderBy ?? "").EndsWith(" DESC", StringComparison.OrdinalIgnoreCase);
        Func<AzureAppConsentApprovalRequestInfo, object?> key = (orderBy ?? "").Split(' ')[0] switch
        {
            nameof(AzureAppConsentApprovalRequestInfo.CustomerName) => r => r.CustomerName,
            nameof(AzureAppConsentApprovalRequestInfo.DisplayName) => r => r.DisplayName,
            nameof(AzureAppConsentApprovalRequestInfo.RequestingUser) => r => r.RequestingUser,
            _ => r => r.CreatedDateUtc,
        };
        var list = (desc ? rows.OrderByDescending(key) : rows.OrderBy(key)).ToList();
        return Task.FromResult(new PagedData<AzureAppConsentApprovalRequestInfo>
        {
            Total = list.Count,
            Data = Page(list, Math.Max(0, pageIndex) * Math.Max(0, pageSize), pageSize).ToList(),
        });
    }

    public Task<AzureAppConsentApprovalRequestInfo> GetConsentApproval(int id)
    {
        var row = Db.AzureAppConsentApprovalRequest.AsNoTracking().FirstOrDefault(r => r.Id == id);
        if (row == null)
            return Task.FromResult<AzureAppConsentApprovalRequestInfo>(null!);
        OrgItem(row.ItemId);
        return Task.FromResult(ToInfo(row));
    }

    /// <summary>A pending request, and a user above the organization's customer (or an administrator).</summary>
    public bool CanApproveConsent(int requestId, int userId)
    {
        var row = Db.AzureAppConsentApprovalRequest.AsNoTracking().FirstOrDefault(r => r.Id == requestId);
        return row != null && row.Status == StatusPending && CanDecide(requestId, userId);
    }

    private bool CanDecide(int requestId, int userId)
    {
        var itemId = Db.AzureAppConsentApprovalRequest.Where(r => r.Id == requestId).Select(r => (int?)r.ItemId).FirstOrDefault();
        var owner = itemId == null ? null : CustomerOf(itemId.Value);
        var user = Db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == userId);
        if (owner == null || user == null)
            return false;
        return user.RoleID == (int)Base.Users.UserRole.Administrator || Log.AuditLogController.UserTree(Db, userId).Contains(owner.Value);
    }

    public void ApproveConsent(int requestId, int decidingUserId, string comment) => DecideInPanel(requestId, decidingUserId, true, comment);

    public void DenyConsent(int requestId, int decidingUserId, string comment) => DecideInPanel(requestId, decidingUserId, false, comment);

    private void DecideInPanel(int requestId, int decidingUserId, bool approve, string comment)
    {
        Security.CheckUserAccess(Db, decidingUserId);
        if (!CanDecide(requestId, decidingUserId))
            throw new UnauthorizedAccessException($"User {decidingUserId} may not decide consent request {requestId}.");
        var outcome = Decide(requestId, decidingUserId, approve, comment);
        if (outcome != null)
            throw new InvalidOperationException(outcome);
    }

    /// <summary>Null when decided; else why not.</summary>
    private string? Decide(int requestId, int userId, bool approve, string? comment)
    {
        var row = Db.AzureAppConsentApprovalRequest.FirstOrDefault(r => r.Id == requestId);
        if (row == null)
            return "The consent request is not found.";
        if (row.Status != StatusPending)
            return "The consent request is decided already.";
        var now = DateTime.UtcNow;
        row.Status = approve ? StatusApproved : StatusDenied;
        row.DecidedByUserId = userId;
        row.DecidedDateUtc = now;
        row.DecisionComment = comment;
        row.UpdatedDateUtc = now;
        var link = row.ApplicationId == null ? null
            : Db.AzureApplicationTenantLink.FirstOrDefault(l => l.ApplicationId == row.ApplicationId && l.ItemId == row.ItemId);
        if (link != null)
        {
            link.LastConsentDecision = row.Status;
            link.LastConsentDecidedByUserId = userId;
            link.LastConsentDecidedDateUtc = now;
            link.LastConsentDecisionComment = comment;
            link.LastConsentRequestId = row.Id;
        }
        Db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, approve ? "APPROVE_APP_CONSENT" : "DENY_APP_CONSENT", row.DisplayName ?? row.AppId,
            $"RequestId: {requestId}, ItemId: {row.ItemId}, UserId: {userId}");
        // The users who asked for the consent (their user principal names) hear that it is approved, in the customer's template.
        var askers = (row.RequestingUser ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Where(u => u.Contains('@')).ToList();
        if (approve && askers.Count > 0)
        {
            var packageId = Db.ServiceItems.Where(i => i.ItemID == row.ItemId).Select(i => i.PackageID).FirstOrDefault();
            var customer = Db.Packages.Where(p => p.PackageID == packageId).Select(p => p.UserID).FirstOrDefault();
            Users.MailTemplateLetters.Send(Db, _system, customer, "AzureAppConsentApprovedLetter", string.Join(";", askers),
                new Dictionary<string, string?> { ["AppName"] = row.DisplayName, ["AppId"] = row.AppId, ["Comment"] = comment },
                $"The consent to {row.DisplayName ?? row.AppId} is approved",
                $"<p>The consent to {WebUtility.HtmlEncode(row.DisplayName ?? row.AppId)} that you asked for is approved.</p>", true);
        }
        return null;
    }
}
