using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;

namespace TalleRex.EnterpriseServer.Code.Documentation.Certificate;

/// <summary>
/// The activity log that <see cref="CertificatesController"/> writes, read by whoever reaches the certificate's customer.
/// </summary>
public class CertificatesLogController : ICertificatesLogController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public CertificatesLogController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public CertificatesLogPaged GetCertificatesLogPaged(int certificateId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var ownerId = _db.Certificates.Where(c => c.ID == certificateId).Select(c => (int?)c.UserId).FirstOrDefault()
                      ?? throw new KeyNotFoundException($"Certificate {certificateId} does not exist.");
        _security.CheckUserAccess(_db, ownerId);

        var query = from log in _db.CertificatesLog.AsNoTracking()
                    where log.CertificateId == certificateId
                    join user in _db.Users on log.UserId equals user.UserID into users
                    from user in users.DefaultIfEmpty()
                    select new { log.ID, log.UserId, log.CreatedDate, log.Comment, UserName = user != null ? user.Username : null };
        query = PasswordsController.FilterAndSort(query, filterColumn, filterValue, sortColumn,
            (column, value, q) => column.Equals("UserName", StringComparison.OrdinalIgnoreCase)
                ? q.Where(l => l.UserName != null && l.UserName.Contains(value))
                : q.Where(l => l.Comment.Contains(value)),
            (column, descending, q) => column.Equals("Comment", StringComparison.OrdinalIgnoreCase)
                ? (descending ? q.OrderByDescending(l => l.Comment) : q.OrderBy(l => l.Comment))
                : column.Equals("CreatedDate", StringComparison.OrdinalIgnoreCase) && !descending
                    ? q.OrderBy(l => l.CreatedDate).ThenBy(l => l.ID)
                    : q.OrderByDescending(l => l.CreatedDate).ThenByDescending(l => l.ID));
        return new CertificatesLogPaged
        {
            Count = query.Count(),
            Items = PasswordsController.Window(query, startRow, maximumRows).AsEnumerable()
                .Select(l => new CertificatesLog { Id = l.ID, UserId = l.UserId, CreatedDate = l.CreatedDate, Comment = l.Comment, UserName = l.UserName! })
                .ToArray(),
        };
    }
}
