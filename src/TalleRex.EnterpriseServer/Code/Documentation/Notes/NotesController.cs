using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;

namespace TalleRex.EnterpriseServer.Code.Documentation.Notes;

/// <summary>
/// Notes of a customer's documentation, with their tags, grants and log. A private note's text is only given to who
/// may read it (its creator, an administrator, a granted user); others see the note listed without its text.
/// </summary>
public class NotesController : INotesController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public NotesController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public NotesPaged GetNotesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool fillUserAccess)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = TaggedItemsController.WithAllTags(_db, _db.Notes.Where(n => n.UserId == userId).Select(n => n.ID), LinkedItemType.Note, tags);
        return Page(_db.Notes.Where(n => ids.Contains(n.ID)), filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public Task<int> GetActiveNotesCountByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.Notes.CountAsync(n => n.UserId == userId);
    }

    public NotesPaged GetRelatedNotesByTagsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int tagType, int tagTypeId, int linkedItemId, int linkedItemType, bool fillUserAccess)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = TaggedItemsController.RelatedIds(_db, LinkedItemType.Note, TagType.Note, tagType, tagTypeId, linkedItemId, linkedItemType);
        return Page(_db.Notes.Where(n => n.UserId == userId && ids.Contains(n.ID)), filterColumn, filterValue, sortColumn, startRow, maximumRows);
    }

    public async Task<int> AddNote(AddNoteRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        _security.CheckUserAccess(_db, request.UserId);
        if (string.IsNullOrWhiteSpace(request.Note))
            throw new ArgumentException("The Note field is required.", nameof(request));

        var entity = new NotesEntity
        {
            UserId = request.UserId,
            Note = request.Note,
            IsPrivate = request.IsPrivate,
            CreatedDate = PasswordsController.ValidDate(request.CreatedDate),
            UpdatedDate = PasswordsController.ValidDate(request.UpdatedDate),
            CreatedBy = request.CreatedBy > 0 ? request.CreatedBy : _security.UserId,
            UpdatedBy = request.UpdatedBy > 0 ? request.UpdatedBy : _security.UserId,
            UseInAIDecisionMaking = request.UseInAIDecisionMaking,
        };
        await using var transaction = await _db.Database.BeginTransactionAsync();
        _db.Notes.Add(entity);
        await _db.SaveChangesAsync();

        TaggedItemsController.ReplaceTags(_db, request.UserId, LinkedItemType.Note, entity.ID, request.Tags);
        foreach (var grant in (request.AccessItems ?? []).Where(a => a != null))
            _db.AccessItems.Add(new AccessItemsEntity
            {
                LinkedItemType = (int)LinkedItemType.Note,
                LinkedItemId = entity.ID,
                AccessUserId = grant.AccessUserId,
                AccessStatus = (int)grant.AccessStatus,
                CreatedDate = PasswordsController.ValidDate(grant.CreatedDate),
                UpdatedDate = PasswordsController.ValidDate(grant.UpdatedDate),
                UpdatedBy = grant.UpdatedBy,
                SettedAccessAvailable = grant.SettedAccessAvailable,
                ViewAvaialbleHours = grant.ViewAvaialbleHours,
            });
        Log(entity.ID, "Note created");
        await _db.SaveChangesAsync();
        await transaction.CommitAsync();
        return entity.ID;
    }

    public void DeleteNote(int id)
    {
        Load(id);
        using var transaction = _db.Database.BeginTransaction();
        TaggedItemsController.DeleteAllFor(_db, LinkedItemType.Note, TagType.Note, id);
        _db.AccessItems.Where(a => a.LinkedItemType == (int)LinkedItemType.Note && a.LinkedItemId == id).ExecuteDelete();
        _db.NotesLog.Where(l => l.NoteId == id).ExecuteDelete();
        _db.Notes.Where(n => n.ID == id).ExecuteDelete();
        transaction.Commit();
    }

    public void UnlinkNoteFromItem(int noteId, int linkedItemId, TagType itemTagType, LinkedItemType itemLinkedType)
    {
        Load(noteId);
        TaggedItemsController.Unlink(_db, LinkedItemType.Note, TagType.Note, noteId, linkedItemId, itemTagType, itemLinkedType);
    }

    public Note GetNoteById(int id)
    {
        var entity = Load(id);
        var note = ToModels([entity]).Single();
        if (note.NoteText != null)
        {
            Log(id, "Note viewed");
            _db.SaveChanges();
        }
        return note;
    }

    public void UpdateNoteWithTags(int noteId, string note, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, bool useInAIDecisionMaking)
    {
        if (string.IsNullOrWhiteSpace(note))
            throw new ArgumentException("The Note field is required.", nameof(note));
        var entity = Load(noteId);
        CheckRead(entity);
        entity.Note = note;
        entity.IsPrivate = isPrivate;
        entity.UseInAIDecisionMaking = useInAIDecisionMaking;
        entity.UpdatedBy = updatedBy > 0 ? updatedBy : _security.UserId;
        entity.UpdatedDate = DateTime.UtcNow;
        TaggedItemsController.ReplaceTags(_db, entity.UserId, LinkedItemType.Note, noteId, selectedTags);
        Log(noteId, "Note updated");
        _db.SaveChanges();
    }

    public void SetRequiresAuthorization(List<int> ids, bool required)
    {
        foreach (var entity in _db.Notes.Where(n => ids.Contains(n.ID)).ToList())
        {
            _security.CheckUserAccess(_db, entity.UserId);
            CheckRead(entity);
            entity.IsPrivate = required;
            entity.UpdatedBy = _security.UserId;
            entity.UpdatedDate = DateTime.UtcNow;
        }
        _db.SaveChanges();
    }

    private NotesPaged Page(IQueryable<NotesEntity> query, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        query = PasswordsController.FilterAndSort(query, filterColumn, filterValue, sortColumn,
            (column, value, q) => q.Where(n => (!n.IsPrivate && n.Note.Contains(value))
                                              || _db.TaggedItems.Any(t => t.LinkedItemType == (int)LinkedItemType.Note && t.LinkedItemId == n.ID && t.TagTypeName.Contains(value))),
            (column, descending, q) => column.ToLowerInvariant() switch
            {
                "note" or "notetext" => descending ? q.OrderByDescending(n => n.Note) : q.OrderBy(n => n.Note),
                "updateddate" => descending ? q.OrderByDescending(n => n.UpdatedDate) : q.OrderBy(n => n.UpdatedDate),
                "id" => descending ? q.OrderByDescending(n => n.ID) : q.OrderBy(n => n.ID),
                _ => descending ? q.OrderBy(n => n.CreatedDate).ThenBy(n => n.ID) : q.OrderByDescending(n => n.CreatedDate).ThenByDescending(n => n.ID),
            });
        var count = query.Count();
        var rows = PasswordsController.Window(query, startRow, maximumRows).AsNoTracking().ToList();
        return new NotesPaged { Count = count, Items = ToModels(rows) };
    }

    private Note[] ToModels(List<NotesEntity> rows)
    {
        var ids = rows.Select(r => r.ID).ToList();
        var userIds = rows.SelectMany(r => new[] { r.CreatedBy, r.UpdatedBy }).Distinct().ToList();
        var names = _db.Users.AsNoTracking().Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID, u => u.Username);
        var tags = TaggedItemsController.TagModels(_db, LinkedItemType.Note, ids);
        return rows.Select(r => new Note
        {
            Id = r.ID,
            UserId = r.UserId,
            NoteText = PasswordsController.CanReadItem(_db, _security, LinkedItemType.Note, r.ID, r.IsPrivate, r.CreatedBy) ? r.Note : null,
            IsPrivate = r.IsPrivate,
            TagItemModels = tags.GetValueOrDefault(r.ID) ?? [],
            CreatedDate = r.CreatedDate,
            UpdatedDate = r.UpdatedDate,
            CreatedByUsername = names.GetValueOrDefault(r.CreatedBy),
            UpdatedByUsername = names.GetValueOrDefault(r.UpdatedBy),
            UseInAIDecisionMaking = r.UseInAIDecisionMaking,
        }).ToArray();
    }

    private NotesEntity Load(int id)
    {
        var entity = _db.Notes.FirstOrDefault(n => n.ID == id) ?? throw new KeyNotFoundException($"Note {id} does not exist.");
        _security.CheckUserAccess(_db, entity.UserId);
        return entity;
    }

    private void CheckRead(NotesEntity entity)
    {
        if (!PasswordsController.CanReadItem(_db, _security, LinkedItemType.Note, entity.ID, entity.IsPrivate, entity.CreatedBy))
            throw new UnauthorizedAccessException($"Note {entity.ID} requires authorization.");
    }

    private void Log(int noteId, string comment) =>
        _db.NotesLog.Add(new NotesLogEntity { NoteId = noteId, UserId = _security.UserId, CreatedDate = DateTime.UtcNow, Comment = comment });
}
