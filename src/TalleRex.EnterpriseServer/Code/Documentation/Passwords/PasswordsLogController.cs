using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Documentation.Passwords
{
    /// <summary>
    /// The activity log that <see cref="PasswordsController"/> writes, read by whoever reaches the password's customer.
    /// </summary>
    public class PasswordsLogController : IPasswordsLogController
    {
        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;

        public PasswordsLogController(EnterpriseServerContext db, SecurityContext security)
        {
            _db = db;
            _security = security;
        }

        public PasswordsLogPaged GetPasswordsLogPaged(int passwordId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            var ownerId = _db.Passwords.Where(p => p.ID == passwordId).Select(p => (int?)p.UserId).FirstOrDefault()
                          ?? throw new KeyNotFoundException($"Password {passwordId} does not exist.");
            _security.CheckUserAccess(_db, ownerId);

            var query = from log in _db.PasswordsLog.AsNoTracking()
                        where log.PasswordId == passwordId
                        join user in _db.Users on log.UserId equals user.UserID into users
                        from user in users.DefaultIfEmpty()
                        select new { log.ID, log.CreatedDate, log.Comment, UserName = user != null ? user.Username : null };
            query = PasswordsController.FilterAndSort(query, filterColumn, filterValue, sortColumn,
                (column, value, q) => column.Equals("UserName", StringComparison.OrdinalIgnoreCase)
                    ? q.Where(l => l.UserName != null && l.UserName.Contains(value))
                    : q.Where(l => l.Comment.Contains(value)),
                (column, descending, q) => column.Equals("Comment", StringComparison.OrdinalIgnoreCase)
                    ? (descending ? q.OrderByDescending(l => l.Comment) : q.OrderBy(l => l.Comment))
                    : column.Equals("CreatedDate", StringComparison.OrdinalIgnoreCase) && !descending
                        ? q.OrderBy(l => l.CreatedDate).ThenBy(l => l.ID)
                        : q.OrderByDescending(l => l.CreatedDate).ThenByDescending(l => l.ID));
            return new PasswordsLogPaged
            {
                Count = query.Count(),
                Items = PasswordsController.Window(query, startRow, maximumRows).AsEnumerable()
                    .Select(l => new PasswordsLog { Id = l.ID, CreatedDate = l.CreatedDate, Comment = l.Comment, UserName = l.UserName })
                    .ToArray(),
            };
        }
    }
}
