using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Documentation.Access;

/// <summary>
/// Grants on private documentation items and the requests for them. A grant is an AccessItems row of the item for a
/// user; a request is a grant row in RequestPending with its DocumentationAccessRequests record, which an authorizer
/// of the item's customer (the customer's authorizer policy, else the account above it) approves or rejects. A user
/// confirms a request with a code sent by e-mail (SMS has no sender here and goes to e-mail too) or with the
/// authenticator app.
/// </summary>
public class AccessItemsController : IAccessItemsController
{
    /// <summary>GeneralAccessTokens.TokenType of a code that confirms an access request.</summary>
    private const int RequestCodeTokenType = 101;
    private const int RequestCodeMinutes = 10;
    private const int ErrorAccessDenied = -55;

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly System.ISystemController _system;

    public AccessItemsController(EnterpriseServerContext db, SecurityContext security, System.ISystemController system)
    {
        _db = db;
        _security = security;
        _system = system;
    }

    internal sealed record ItemInfo(int OwnerId, string Name, bool IsPrivate, int CreatedBy);

    public List<AccessItem> GetAccessItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, int linkedItemTypeInt)
    {
        CheckItem((LinkedItemType)linkedItemTypeInt, linkedItemId);
        var rows = _db.AccessItems.AsNoTracking().Where(a => a.LinkedItemType == linkedItemTypeInt && a.LinkedItemId == linkedItemId).OrderBy(a => a.ID).ToList();
        var ids = rows.Select(r => r.AccessUserId).Distinct().ToList();
        var names = _db.Users.AsNoTracking().Where(u => ids.Contains(u.UserID)).ToDictionary(u => u.UserID, u => FullName(u));
        return rows.Select(r =>
        {
            var model = ToModel(r);
            model.AccessUserFullName = names.GetValueOrDefault(r.AccessUserId) ?? "";
            return model;
        }).ToList();
    }

    public void DeleteAccessItem(int id)
    {
        var row = _db.AccessItems.FirstOrDefault(a => a.ID == id) ?? throw new KeyNotFoundException($"Access item {id} does not exist.");
        CheckItem((LinkedItemType)row.LinkedItemType, row.LinkedItemId);
        _db.AccessItems.Remove(row);
        _db.SaveChanges();
    }

    public void DeleteAccessItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, LinkedItemType linkedItemType)
    {
        CheckItem(linkedItemType, linkedItemId);
        _db.AccessItems.Where(a => a.LinkedItemType == (int)linkedItemType && a.LinkedItemId == linkedItemId).ExecuteDelete();
    }

    /// <summary>
    /// The edit pages send the item's whole list of authorized users; requests and the grants they gave stay.
    /// </summary>
    public void UpdateAccessItems(LinkedItemType linkedItemType, int linkedItemId, AccessItem[] items)
    {
        CheckItem(linkedItemType, linkedItemId);
        ReplaceGrants(_db, linkedItemType, linkedItemId, items ?? [], _security.UserId);
        _db.SaveChanges();
    }

    public void AddAccessItem(AccessStatus accessStatus, AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string comment, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours)
    {
        CheckItem(linkedItemType, linkedItemId);
        foreach (var user in (accessUsers ?? []).Where(u => u != null).DistinctBy(u => u.AccessUserId))
            _db.AccessItems.Add(NewRow(linkedItemType, linkedItemId, user.AccessUserId, accessStatus, createdDate, updatedDate, comment, setAccessAvailable, viewAvailableHours));
        _db.SaveChanges();
    }

    public void AddOrUpdateAccessItem(AccessStatus accessStatus, AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string comment, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours)
    {
        CheckItem(linkedItemType, linkedItemId);
        foreach (var user in (accessUsers ?? []).Where(u => u != null).DistinctBy(u => u.AccessUserId))
        {
            var row = _db.AccessItems.Where(a => a.LinkedItemType == (int)linkedItemType && a.LinkedItemId == linkedItemId && a.AccessUserId == user.AccessUserId)
                .OrderByDescending(a => a.ID).FirstOrDefault();
            if (row == null)
            {
                _db.AccessItems.Add(NewRow(linkedItemType, linkedItemId, user.AccessUserId, accessStatus, createdDate, updatedDate, comment, setAccessAvailable, viewAvailableHours));
                continue;
            }
            row.AccessStatus = (int)accessStatus;
            row.Comment = comment;
            row.UpdatedDate = PasswordsController.ValidDate(updatedDate);
            row.UpdatedBy = _security.UserId;
            row.SettedAccessAvailable = setAccessAvailable;
            row.ViewAvaialbleHours = viewAvailableHours;
            row.ExpirationDate = null;
        }
        _db.SaveChanges();
    }

    public void DeleteAccessItemByUserId(AccessItemModel[] accessUsers, LinkedItemType linkedItemType, int linkedItemId)
    {
        CheckItem(linkedItemType, linkedItemId);
        var users = (accessUsers ?? []).Where(u => u != null).Select(u => u.AccessUserId).ToList();
        _db.AccessItems.Where(a => a.LinkedItemType == (int)linkedItemType && a.LinkedItemId == linkedItemId && users.Contains(a.AccessUserId)).ExecuteDelete();
    }

    /// <summary>
    /// Records the signed-in user's request after checking its code, and mails the item's authorizers the page that
    /// answers it. Gives the request's grant row id, or a negative code when the code is wrong or expired.
    /// </summary>
    public async Task<int> RequestAccess(DocRequestAccessForItemData requestData)
    {
        ArgumentNullException.ThrowIfNull(requestData);
        if (!_security.IsAuthenticated)
            return ErrorAccessDenied;
        if (!VerifyRequestCode(requestData.ConfirmationRequestToken, requestData.ConfirmationRequestPincode))
            return ErrorAccessDenied;
        var item = CheckItem(requestData.LinkedItemType, requestData.ItemId);
        var id = OpenRequest(requestData.LinkedItemType, requestData.ItemId, item, requestData.Comment, requestData.UserIPAddress, requestData.ConfirmPageUrl);
        await _db.GeneralAccessTokens.Where(t => t.AccessTokenGuid == requestData.ConfirmationRequestToken && t.TokenType == RequestCodeTokenType).ExecuteDeleteAsync();
        return id;
    }

    public void AlbumRequestAccess(int albumId, string confirmPageUrl)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to request access.");
        var item = CheckItem(LinkedItemType.GalleryAlbum, albumId);
        OpenRequest(LinkedItemType.GalleryAlbum, albumId, item, null, null, confirmPageUrl);
    }

    public DocAccessRequestState GetAccessRequestState(int linkedItemId, int requestAccessUserId, LinkedItemType linkedItemType)
    {
        var request = LatestRequest(linkedItemType, linkedItemId, requestAccessUserId);
        if (request == null)
            return DocAccessRequestState.Invalid;
        if (request.Status == (int)AccessStatus.Granted)
            return DocAccessRequestState.AccessGranted;
        if (request.Status != (int)AccessStatus.RequestPending)
            return DocAccessRequestState.Invalid;
        return request.ExpiresDateUtc < DateTime.UtcNow ? DocAccessRequestState.Expired : DocAccessRequestState.Valid;
    }

    /// <summary>
    /// What the approver's page shows of a request; the item's secret itself is never part of it.
    /// </summary>
    public Task<ConfirmModel> GetInfoForConfirmation(int linkedItemId, int requestAccessUserId, LinkedItemType linkedItemType)
    {
        var item = CheckItem(linkedItemType, linkedItemId);
        var request = LatestRequest(linkedItemType, linkedItemId, requestAccessUserId)
                      ?? throw new KeyNotFoundException("No access request of this user for this item exists.");
        var tags = TaggedItemsController.TagModels(_db, linkedItemType, [linkedItemId]).GetValueOrDefault(linkedItemId) ?? [];
        return Task.FromResult(new ConfirmModel
        {
            ID = request.AccessItemId ?? request.Id,
            IsExpired = request.Status == (int)AccessStatus.RequestPending && request.ExpiresDateUtc < DateTime.UtcNow,
            AccessRequestUser = request.RequesterUsername,
            TypeOfViewItem = linkedItemType.ToString(),
            ItemOwner = request.OwnerUsername,
            ItemValue = item.Name,
            Password = "",
            Tags = tags.Select(t => new ConfirmModelTag { Key = t.Id, Label = t.TagType, Value = t.Text }).ToList(),
            Comment = request.Reason,
            IPAddress = request.IPAddress,
            ReviewedAt = request.ReviewedDateUtc,
            ReviewedBy = request.ReviewedByUsername,
            ReviewedResult = request.ReviewedBy == null ? null : request.Status == (int)AccessStatus.Granted,
        });
    }

    public void ConfirmRequest(int linkedItemId, int requestAccessUserId, ConfirmAccessRequestItem confirmAccessRequestItem, LinkedItemType linkedItemType, string comment, string viewItemUrl, DateTime updatedDate, DateTime? setAccessAvailable, int? viewAvailableHours, bool addToLog)
    {
        var item = CheckItem(linkedItemType, linkedItemId);
        if (!_security.IsAdministrator && !GetAuthorizers(item.OwnerId).Contains(_security.UserId))
            throw new UnauthorizedAccessException("Only an authorizer of the customer answers its access requests.");
        var state = GetAccessRequestState(linkedItemId, requestAccessUserId, linkedItemType);
        if (state != DocAccessRequestState.Valid)
            throw new InvalidOperationException($"The access request is {state}.");

        var approved = confirmAccessRequestItem == ConfirmAccessRequestItem.Approve;
        var now = DateTime.UtcNow;
        var request = _db.DocumentationAccessRequests.Where(r => r.LinkedItemType == (int)linkedItemType && r.LinkedItemId == linkedItemId && r.RequesterUserId == requestAccessUserId)
            .OrderByDescending(r => r.Id).First();
        var reviewer = _db.Users.AsNoTracking().Where(u => u.UserID == _security.UserId).Select(u => u.Username).FirstOrDefault() ?? "";
        request.Status = (int)(approved ? AccessStatus.Granted : AccessStatus.Denied);
        request.ReviewedBy = _security.UserId;
        request.ReviewedByUsername = reviewer;
        request.ReviewedDateUtc = now;
        request.ReviewComment = comment ?? "";
        request.ViewHours = viewAvailableHours;
        var grant = request.AccessItemId == null ? null : _db.AccessItems.FirstOrDefault(a => a.ID == request.AccessItemId);
        if (grant != null)
        {
            grant.AccessStatus = request.Status;
            grant.UpdatedDate = PasswordsController.ValidDate(updatedDate);
            grant.UpdatedBy = _security.UserId;
            grant.SettedAccessAvailable = approved ? setAccessAvailable ?? now : null;
            grant.ViewAvaialbleHours = viewAvailableHours;
            grant.RequestReviewedBy = _security.UserId;
            grant.RequestReviewedResult = approved;
            grant.RequestReviewedDateUtc = now;
            grant.Comment = comment;
        }
        if (addToLog)
            WriteItemLog(linkedItemType, linkedItemId, $"Access request of {request.RequesterUsername} {(approved ? "approved" : "rejected")} by {reviewer}");
        _db.SaveChanges();

        var email = _db.Users.AsNoTracking().Where(u => u.UserID == requestAccessUserId).Select(u => u.Email).FirstOrDefault();
        if (!string.IsNullOrWhiteSpace(email))
            MailTemplateLetters.Send(_db, _system, requestAccessUserId, "ApprovedRequestForItemViewLetter", email, new Dictionary<string, string?>
            {
                ["ItemType"] = linkedItemType.ToString(), ["ItemName"] = item.Name, ["Result"] = approved ? "approved" : "rejected", ["ReviewedBy"] = reviewer,
                ["Comment"] = comment, ["Link"] = approved ? viewItemUrl : "",
            }, $"Access request {(approved ? "approved" : "rejected")}",
                $"Your request to view {linkedItemType} \"{item.Name}\" was {(approved ? "approved" : "rejected")} by {reviewer}."
                + (string.IsNullOrWhiteSpace(comment) ? "" : $"\r\nComment: {comment}")
                + (approved && !string.IsNullOrWhiteSpace(viewItemUrl) ? $"\r\n{viewItemUrl}" : ""), false);
    }

    /// <summary>
    /// The open requests, not expired, that the signed-in user may answer.
    /// </summary>
    public int GetPendingAccessRequestsCount()
    {
        if (!_security.IsAuthenticated)
            return 0;
        var now = DateTime.UtcNow;
        var open = _db.DocumentationAccessRequests.AsNoTracking()
            .Where(r => r.Status == (int)AccessStatus.RequestPending && (r.ExpiresDateUtc == null || r.ExpiresDateUtc > now))
            .Select(r => r.OwnerUserId ?? 0).ToList();
        if (_security.IsAdministrator)
            return open.Count;
        var authorizers = new Dictionary<int, bool>();
        return open.Count(owner => authorizers.TryGetValue(owner, out var yes) ? yes : authorizers[owner] = GetAuthorizers(owner).Contains(_security.UserId));
    }

    public bool CanViewItem(TagType tagType, int tagTypeId, int linkedItemId, int viewAvailableHours, LinkedItemType linkedItemType, bool addToLog)
    {
        var item = Item(_db, linkedItemType, linkedItemId);
        if (item == null || !_security.CanAccessUser(_db, item.OwnerId))
            return false;
        var can = PasswordsController.CanReadItem(_db, _security, linkedItemType, linkedItemId, item.IsPrivate, item.CreatedBy);
        if (can && addToLog)
        {
            WriteItemLog(linkedItemType, linkedItemId, tagTypeId > 0 ? $"Viewed from {tagType} {tagTypeId}" : "Viewed");
            _db.SaveChanges();
        }
        return can;
    }

    public bool HasDocumentationAccess(LinkedItemType linkedItemType, int linkedItemId)
    {
        var item = Item(_db, linkedItemType, linkedItemId);
        return item != null && _security.CanAccessUser(_db, item.OwnerId)
                            && PasswordsController.CanReadItem(_db, _security, linkedItemType, linkedItemId, item.IsPrivate, item.CreatedBy);
    }

    /// <summary>
    /// The documentation authorizers: the peers that the customer's authorizer policy names (inherited from the accounts
    /// above it when it names none); with no policy, the account that owns the customer.
    /// </summary>
    public List<int> GetAuthorizers(int itemUserId) => Authorizers(_db, itemUserId, UserSettings.DOCUMENTATION_AUTHORIZER_PEER);

    /// <summary>The peers of the first of the policy's <paramref name="peerSettings"/> that names any; else the owner.</summary>
    internal static List<int> Authorizers(EnterpriseServerContext db, int itemUserId, params string[] peerSettings)
    {
        var settings = UserSettingsStore.Load(db, itemUserId, UserSettings.AUTHORIZER_POLICY);
        foreach (var setting in peerSettings)
        {
            var peers = PolicyPeers(settings, setting);
            if (peers.Count > 0)
                return peers;
        }
        var owner = db.Users.Where(u => u.UserID == itemUserId).Select(u => u.OwnerID).FirstOrDefault();
        return owner.HasValue ? [owner.Value] : [];
    }

    /// <summary>The peers that a setting of the authorizer policy names (their ids, comma-separated).</summary>
    internal static List<int> PolicyPeers(UserSettings? settings, string setting) =>
        (settings?[setting] ?? "")
            .Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
            .Select(p => int.TryParse(p, out var id) ? id : 0).Where(id => id > 0).Distinct().ToList();

    public int SendRequestItemAccessCreationConfirmEmail(Guid accessTokenGuid) => SendRequestCode(_db, _security, _system, accessTokenGuid, "DocRequestItemAccessPinLetter");

    public int SendRequestItemAccessCreationConfirmSms(Guid accessTokenGuid) => SendRequestCode(_db, _security, _system, accessTokenGuid, "DocRequestItemAccessPinLetter");

    // ---- shared with the other documentation services ----

    /// <summary>
    /// The owner, name and privacy of an item of any documentation kind; null when it does not exist.
    /// </summary>
    internal static ItemInfo? Item(EnterpriseServerContext db, LinkedItemType kind, int id) => kind switch
    {
        LinkedItemType.Password => db.Passwords.Where(p => p.ID == id).Select(p => new ItemInfo(p.UserId, p.Description, p.IsPrivate, p.CreatedBy)).FirstOrDefault(),
        LinkedItemType.Note => db.Notes.Where(n => n.ID == id).Select(n => new ItemInfo(n.UserId, n.Note.Length > 60 ? n.Note.Substring(0, 60) : n.Note, n.IsPrivate, n.CreatedBy)).FirstOrDefault(),
        LinkedItemType.Certificate => db.Certificates.Where(c => c.ID == id).Select(c => new ItemInfo(c.UserId, c.Description, c.IsPrivate, c.CreatedBy)).FirstOrDefault(),
        LinkedItemType.AssetManager => db.AssetManagerAssets.Where(a => a.Id == id).Select(a => new ItemInfo(a.UserId, a.Name, a.IsPrivate, a.UserId)).FirstOrDefault(),
        LinkedItemType.Album or LinkedItemType.GalleryAlbum => db.GalleryAlbum.Where(a => a.Id == id).Select(a => new ItemInfo(a.UserId, a.Name, a.IsPrivate, a.CreatedBy)).FirstOrDefault(),
        LinkedItemType.Documents => db.Documents.Where(d => d.Id == id).Select(d => new ItemInfo(d.UserId, d.DriveItemId, d.IsPrivate, d.CreatedBy)).FirstOrDefault(),
        _ => null,
    };

    /// <summary>
    /// The signed-in user's access to an item as the lists show it: readable, asked for, or not.
    /// </summary>
    internal static AccessStatus AccessOf(EnterpriseServerContext db, SecurityContext security, LinkedItemType kind, int id, bool readable)
    {
        if (readable)
            return AccessStatus.Granted;
        var me = security.UserId;
        return db.AccessItems.Any(a => a.LinkedItemType == (int)kind && a.LinkedItemId == id && a.AccessUserId == me && a.AccessStatus == (int)AccessStatus.RequestPending)
            ? AccessStatus.RequestPending
            : AccessStatus.Denied;
    }

    /// <summary>
    /// Replaces the item's list of authorized users; the rows of requests (pending, and granted by an authorizer) stay.
    /// </summary>
    internal static void ReplaceGrants(EnterpriseServerContext db, LinkedItemType kind, int itemId, IEnumerable<AccessItem> items, int updatedBy)
    {
        db.AccessItems.RemoveRange(db.AccessItems.Where(a => a.LinkedItemType == (int)kind && a.LinkedItemId == itemId
                                                             && a.AccessStatus != (int)AccessStatus.Pending && a.AccessStatus != (int)AccessStatus.RequestPending
                                                             && a.AccessStatus != (int)AccessStatus.Granted));
        foreach (var item in items.Where(i => i != null && i.AccessUserId > 0).DistinctBy(i => i.AccessUserId))
            db.AccessItems.Add(new AccessItemsEntity
            {
                LinkedItemType = (int)kind,
                LinkedItemId = itemId,
                AccessUserId = item.AccessUserId,
                AccessStatus = (int)item.AccessStatus,
                CreatedDate = PasswordsController.ValidDate(item.CreatedDate),
                UpdatedDate = PasswordsController.ValidDate(item.UpdatedDate),
                UpdatedBy = item.UpdatedBy > 0 ? item.UpdatedBy : updatedBy,
                SettedAccessAvailable = item.SettedAccessAvailable,
                ViewAvaialbleHours = item.ViewAvaialbleHours,
            });
    }

    internal static AccessItem ToModel(AccessItemsEntity a)
    {
        var expires = a.ExpirationDate
                      ?? (a.SettedAccessAvailable.HasValue && a.ViewAvaialbleHours.HasValue ? a.SettedAccessAvailable.Value.AddHours(a.ViewAvaialbleHours.Value) : null);
        return new AccessItem
        {
            Id = a.ID,
            AccessUserId = a.AccessUserId,
            AccessStatus = (AccessStatus)a.AccessStatus,
            SettedAccessAvailable = a.SettedAccessAvailable,
            ViewAvaialbleHours = a.ViewAvaialbleHours,
            CreatedDate = a.CreatedDate,
            UpdatedDate = a.UpdatedDate ?? a.CreatedDate,
            UpdatedBy = a.UpdatedBy,
            StartDate = a.SettedAccessAvailable ?? a.CreatedDate,
            PasswordAccessExpiration = expires,
            IsExpired = expires.HasValue && expires.Value <= DateTime.UtcNow,
            PasswordId = a.LinkedItemType == (int)LinkedItemType.Password ? a.LinkedItemId : 0,
            AccessUserFullName = "",
        };
    }

    // ---- private ----

    /// <summary>
    /// The item, when it exists and the signed-in user reaches its customer.
    /// </summary>
    private ItemInfo CheckItem(LinkedItemType kind, int id)
    {
        var item = Item(_db, kind, id) ?? throw new KeyNotFoundException($"{kind} {id} does not exist.");
        _security.CheckUserAccess(_db, item.OwnerId);
        return item;
    }

    private AccessItemsEntity NewRow(LinkedItemType kind, int itemId, int userId, AccessStatus status, DateTime created, DateTime updated, string? comment, DateTime? available, int? hours) => new()
    {
        LinkedItemType = (int)kind,
        LinkedItemId = itemId,
        AccessUserId = userId,
        AccessStatus = (int)status,
        CreatedDate = PasswordsController.ValidDate(created),
        UpdatedDate = PasswordsController.ValidDate(updated),
        UpdatedBy = _security.UserId,
        Comment = comment,
        SettedAccessAvailable = available,
        ViewAvaialbleHours = hours,
    };

    private DocumentationAccessRequestsEntity? LatestRequest(LinkedItemType kind, int id, int requester) =>
        _db.DocumentationAccessRequests.AsNoTracking()
            .Where(r => r.LinkedItemType == (int)kind && r.LinkedItemId == id && r.RequesterUserId == requester)
            .OrderByDescending(r => r.Id).FirstOrDefault();

    private int OpenRequest(LinkedItemType kind, int id, ItemInfo item, string? reason, string? ip, string? confirmPageUrl)
    {
        var now = DateTime.UtcNow;
        var policy = UserSettingsStore.Load(_db, item.OwnerId, UserSettings.AUTHORIZER_POLICY);
        var hours = int.TryParse(policy?[UserSettings.DOCUMENTATION_REQUEST_CONFIRMATION_LINK_EXPIRATION_IN_HOURS], out var h) ? h : UserSettings.AuthorizerPolicy_DocumentationRequestConfirmationLinkExpirationInHours_DefaultValue;
        DateTime? expires = hours > 0 ? now.AddHours(hours) : null;
        var names = _db.Users.AsNoTracking().Where(u => u.UserID == _security.UserId || u.UserID == item.OwnerId).ToDictionary(u => u.UserID, u => u.Username);

        using var transaction = _db.Database.BeginTransaction();
        _db.AccessItems.Where(a => a.LinkedItemType == (int)kind && a.LinkedItemId == id && a.AccessUserId == _security.UserId && a.AccessStatus == (int)AccessStatus.RequestPending).ExecuteDelete();
        _db.DocumentationAccessRequests.Where(r => r.LinkedItemType == (int)kind && r.LinkedItemId == id && r.RequesterUserId == _security.UserId && r.Status == (int)AccessStatus.RequestPending)
            .ExecuteUpdate(s => s.SetProperty(r => r.Status, (int)AccessStatus.Denied));
        var grant = NewRow(kind, id, _security.UserId, AccessStatus.RequestPending, now, now, reason, null, null);
        grant.IPAddress = ip;
        grant.RequestReason = reason;
        grant.RequestExpirationDateUtc = expires;
        _db.AccessItems.Add(grant);
        _db.SaveChanges();
        _db.DocumentationAccessRequests.Add(new DocumentationAccessRequestsEntity
        {
            LinkedItemType = (int)kind,
            LinkedItemId = id,
            AccessItemId = grant.ID,
            OwnerUserId = item.OwnerId,
            OwnerUsername = names.GetValueOrDefault(item.OwnerId) ?? "",
            ItemName = item.Name ?? "",
            RequesterUserId = _security.UserId,
            RequesterUsername = names.GetValueOrDefault(_security.UserId) ?? "",
            Reason = reason ?? "",
            IPAddress = ip ?? "",
            CreatedDateUtc = now,
            ExpiresDateUtc = expires,
            Status = (int)AccessStatus.RequestPending,
            ReviewedByUsername = "",
            ReviewComment = "",
        });
        WriteItemLog(kind, id, $"Access requested by {names.GetValueOrDefault(_security.UserId)}");
        _db.SaveChanges();
        transaction.Commit();

        var authorizers = GetAuthorizers(item.OwnerId);
        var emails = _db.Users.AsNoTracking().Where(u => authorizers.Contains(u.UserID) && u.Email != null && u.Email != "").Select(u => u.Email).ToList();
        if (emails.Count > 0)
            MailTemplateLetters.Send(_db, _system, item.OwnerId, "RequestForItemViewLetter", string.Join(";", emails), new Dictionary<string, string?>
            {
                ["RequestedBy"] = names.GetValueOrDefault(_security.UserId), ["ItemType"] = kind.ToString(), ["ItemName"] = item.Name, ["Reason"] = reason,
                ["Link"] = confirmPageUrl,
            }, "Documentation access request",
                $"{names.GetValueOrDefault(_security.UserId)} asks to view {kind} \"{item.Name}\"."
                + (string.IsNullOrWhiteSpace(reason) ? "" : $"\r\nReason: {reason}")
                + (string.IsNullOrWhiteSpace(confirmPageUrl) ? "" : $"\r\nAnswer the request: {confirmPageUrl}"), false);
        return grant.ID;
    }

    /// <summary>
    /// Mails the signed-in user a code for the token in the letter of <paramref name="template"/> (a documentation
    /// item's or a privileged access request's), which <see cref="VerifyRequestCode"/> checks.
    /// </summary>
    internal static int SendRequestCode(EnterpriseServerContext db, SecurityContext security, System.ISystemController system, Guid token, string template)
    {
        if (!security.IsAuthenticated || token == Guid.Empty)
            return ErrorAccessDenied;
        var email = db.Users.AsNoTracking().Where(u => u.UserID == security.UserId).Select(u => u.Email).FirstOrDefault();
        if (string.IsNullOrWhiteSpace(email))
            return ErrorAccessDenied;
        var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        var now = DateTime.UtcNow;
        db.GeneralAccessTokens.Where(t => t.TokenType == RequestCodeTokenType && t.ExpirationDate < now).ExecuteDelete();
        db.GeneralAccessTokens.Add(new GeneralAccessTokensEntity
        {
            AccessTokenGuid = token,
            TokenType = RequestCodeTokenType,
            CreatedDate = now,
            ExpirationDate = now.AddMinutes(RequestCodeMinutes),
            TokenData = $"{security.UserId}:{Sha256(code)}",
        });
        db.SaveChanges();
        var sent = MailTemplateLetters.Send(db, system, security.UserId, template, email,
            new Dictionary<string, string?> { ["Code"] = code, ["Minutes"] = RequestCodeMinutes.ToString(), ["Email"] = email },
            "Your access request code", $"Your code to confirm the access request is {code}. It is valid for {RequestCodeMinutes} minutes.", false);
        return sent < 0 ? sent : 0;
    }

    /// <summary>
    /// A code sent for the token to the signed-in user, in time; with no code sent, the user's authenticator app code.
    /// </summary>
    public bool VerifyRequestCode(Guid token, string? code)
    {
        if (string.IsNullOrWhiteSpace(code))
            return false;
        var row = _db.GeneralAccessTokens.AsNoTracking().FirstOrDefault(t => t.AccessTokenGuid == token && t.TokenType == RequestCodeTokenType);
        if (row != null)
        {
            var parts = (row.TokenData ?? "").Split(':');
            return row.ExpirationDate > DateTime.UtcNow && parts.Length == 2 && parts[0] == _security.UserId.ToString()
                   && CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(parts[1]), Encoding.ASCII.GetBytes(Sha256(code.Trim())));
        }
        var secret = _db.Users.AsNoTracking().Where(u => u.UserID == _security.UserId).Select(u => u.AuthenticatorOtpSecret).FirstOrDefault();
        return !string.IsNullOrEmpty(secret) && AuthOtpService.VerifyCode(secret, code.Trim());
    }

    private void WriteItemLog(LinkedItemType kind, int id, string comment)
    {
        var now = DateTime.UtcNow;
        switch (kind)
        {
            case LinkedItemType.Password:
                _db.PasswordsLog.Add(new PasswordsLogEntity { PasswordId = id, UserId = _security.UserId, CreatedDate = now, Comment = comment });
                break;
            case LinkedItemType.Note:
                _db.NotesLog.Add(new NotesLogEntity { NoteId = id, UserId = _security.UserId, CreatedDate = now, Comment = comment });
                break;
            case LinkedItemType.Certificate:
                _db.CertificatesLog.Add(new CertificatesLogEntity { CertificateId = id, UserId = _security.UserId, CreatedDate = now, Comment = comment });
                break;
            case LinkedItemType.AssetManager:
                AssetManager.AssetManagerController.Log(_db, _security, id, comment);
                break;
            case LinkedItemType.Documents:
                _db.DocumentsLog.Add(new DocumentsLogEntity { DocumentId = id, UserId = _security.UserId, CreatedDate = DateTimeOffset.UtcNow, Comment = comment });
                break;
        }
    }

    private static string Sha256(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));

    private static string FullName(UsersEntity u) =>
        string.IsNullOrWhiteSpace($"{u.FirstName} {u.LastName}") ? u.Username ?? "" : $"{u.FirstName} {u.LastName}".Trim();
}
