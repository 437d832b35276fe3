using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.ObjectAuditLog;

/// <summary>
/// The change history of one object (an organization user: ObjectId is its account id), newest first. Each entry
/// may hold the object's content after the change; its details compare it with the entry it follows (PrevId).
/// </summary>
public class ObjectAuditLogController : IObjectAuditLogController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public ObjectAuditLogController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public ObjectAuditLogDetailed GetObjectAuditLogDetailed(long id)
    {
        RequireSignedIn();
        var entry = _db.ObjectAuditLog.AsNoTracking().FirstOrDefault(e => e.Id == id);
        if (entry == null)
            return null;
        CheckObject((ObjectAuditLogObjectType)entry.ObjectTypeId, entry.ObjectId, null);
        var prev = entry.PrevId == null ? null
            : _db.ObjectAuditLog.AsNoTracking().Where(e => e.Id == entry.PrevId).Select(e => e.Content).FirstOrDefault();
        return new ObjectAuditLogDetailed
        {
            PrevContent = prev,
            Content = entry.Content,
            Message = entry.Message,
            CreateDateUtc = DateTime.SpecifyKind(entry.CreateDateUtc, DateTimeKind.Utc),
            ActorId = entry.ActorId,
            ActorName = ActorNames([entry.ActorId]).GetValueOrDefault(entry.ActorId),
            IsScheduler = entry.IsScheduler
        };
    }

    public ObjectAuditLogGridRow[] GetObjectAuditLogGridRows(ObjectAuditLogObjectType objectType, string objectId, int itemId)
    {
        return ToRows(Entries(objectType, objectId, itemId).ToList());
    }

    public PagedData<ObjectAuditLogGridRow> GetObjectAuditLogGridRowsPaged(ObjectAuditLogObjectType objectType, string objectId, int itemId, int page, int pageSize)
    {
        var query = Entries(objectType, objectId, itemId);
        var total = query.Count();
        if (pageSize > 0)
            query = query.Skip((int)Math.Min(int.MaxValue, (long)Math.Max(0, page) * pageSize)).Take(pageSize);
        return new PagedData<ObjectAuditLogGridRow> { Data = ToRows(query.ToList()).ToList(), Total = total };
    }

    private IQueryable<ObjectAuditLogEntity> Entries(ObjectAuditLogObjectType objectType, string objectId, int itemId)
    {
        RequireSignedIn();
        CheckObject(objectType, objectId, itemId);
        return _db.ObjectAuditLog.AsNoTracking()
            .Where(e => e.ObjectTypeId == (int)objectType && e.ObjectId == objectId)
            .OrderByDescending(e => e.CreateDateUtc).ThenByDescending(e => e.Id);
    }

    private ObjectAuditLogGridRow[] ToRows(List<ObjectAuditLogEntity> entries)
    {
        var names = ActorNames(entries.Select(e => e.ActorId).Distinct().ToList());
        return entries.Select(e => new ObjectAuditLogGridRow
        {
            Id = e.Id,
            ActorId = e.ActorId,
            ActorName = names.GetValueOrDefault(e.ActorId),
            Message = e.Message,
            CreateDateUtc = DateTime.SpecifyKind(e.CreateDateUtc, DateTimeKind.Utc),
            HasDetails = !string.IsNullOrEmpty(e.Content),
            IsScheduler = e.IsScheduler
        }).ToArray();
    }

    private Dictionary<int, string> ActorNames(ICollection<int> actorIds)
    {
        return _db.Users.AsNoTracking().Where(u => actorIds.Contains(u.UserID))
            .Select(u => new { u.UserID, u.Username }).ToList()
            .ToDictionary(u => u.UserID, u => u.Username ?? string.Empty);
    }

    private void RequireSignedIn()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("The object audit log is read by a signed-in user.");
    }

    /// <summary>
    /// An organization user's history is read through its organization: the account must belong to the item the
    /// caller names, so an id of another organization's account is refused.
    /// </summary>
    private void CheckObject(ObjectAuditLogObjectType objectType, string objectId, int? itemId)
    {
        if (objectType != ObjectAuditLogObjectType.OrganizationUser || !int.TryParse(objectId, out var accountId))
            return;
        var accountItem = _db.ExchangeAccounts.AsNoTracking().Where(a => a.AccountID == accountId).Select(a => (int?)a.ItemID).FirstOrDefault();
        if (accountItem != null && itemId is > 0 && accountItem != itemId)
            throw new UnauthorizedAccessException($"Account {objectId} is not a user of organization {itemId}.");
    }
}
