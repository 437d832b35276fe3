using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;

namespace TalleRex.EnterpriseServer.Code.Documentation.Notes;

/// <summary>
/// The log that <see cref="NotesController"/> writes, read by whoever reaches the note's customer.
/// </summary>
public class NotesLogController : INotesLogController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public NotesLogController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public NotesLogPaged GetNotesLogPaged(int noteId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var ownerId = _db.Notes.Where(n => n.ID == noteId).Select(n => (int?)n.UserId).FirstOrDefault()
                      ?? throw new KeyNotFoundException($"Note {noteId} does not exist.");
        _security.CheckUserAccess(_db, ownerId);

        var query = from log in _db.NotesLog.AsNoTracking()
                    where log.NoteId == noteId
                    join user in _db.Users on log.UserId equals user.UserID into users
                    from user in users.DefaultIfEmpty()
                    select new { log.ID, log.CreatedDate, log.Comment, log.UserId, UserName = user != null ? user.Username : null };
        query = PasswordsController.FilterAndSort(query, filterColumn, filterValue, sortColumn,
            (column, value, q) => column.Equals("UserName", StringComparison.OrdinalIgnoreCase)
                ? q.Where(l => l.UserName != null && l.UserName.Contains(value))
                : q.Where(l => l.Comment.Contains(value)),
            (column, descending, q) => column.Equals("Comment", StringComparison.OrdinalIgnoreCase)
                ? (descending ? q.OrderByDescending(l => l.Comment) : q.OrderBy(l => l.Comment))
                : column.Equals("CreatedDate", StringComparison.OrdinalIgnoreCase) && !descending
                    ? q.OrderBy(l => l.CreatedDate).ThenBy(l => l.ID)
                    : q.OrderByDescending(l => l.CreatedDate).ThenByDescending(l => l.ID));
        return new NotesLogPaged
        {
            Count = query.Count(),
            Items = PasswordsController.Window(query, startRow, maximumRows).AsEnumerable()
                .Select(l => new NotesLog { Id = l.ID, CreatedDate = l.CreatedDate, Comment = l.Comment, UserId = l.UserId, UserName = l.UserName })
                .ToArray(),
        };
    }
}
