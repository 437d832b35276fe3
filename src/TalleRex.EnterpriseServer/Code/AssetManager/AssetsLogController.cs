using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;

namespace TalleRex.EnterpriseServer.Code.AssetManager;

/// <summary>
/// The change log that <see cref="AssetManagerController"/> writes, read by whoever reaches the asset's customer.
/// </summary>
public class AssetsLogController : IAssetsLogController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public AssetsLogController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    /// <summary>
    /// The portal names the columns to search as a comma list ("UserName,Comment" when none is chosen).
    /// </summary>
    public AssetsLogPaged GetAssetsLogsPaged(int assetId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var ownerId = _db.AssetManagerAssets.Where(a => a.Id == assetId).Select(a => (int?)a.UserId).FirstOrDefault()
                      ?? throw new KeyNotFoundException($"Asset {assetId} does not exist.");
        _security.CheckUserAccess(_db, ownerId);

        var query = from log in _db.AssetsLog.AsNoTracking()
                    where log.AssetId == assetId
                    join user in _db.Users on log.UserId equals user.UserID into users
                    from user in users.DefaultIfEmpty()
                    select new { log.Id, log.AssetId, log.ModifiedDate, log.Comment, UserName = user != null ? user.Username : null };
        query = PasswordsController.FilterAndSort(query, filterColumn, filterValue, sortColumn,
            (column, value, q) =>
            {
                var columns = column.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
                var byUser = columns.Length == 0 || columns.Any(c => c.Equals("UserName", StringComparison.OrdinalIgnoreCase));
                var byComment = columns.Length == 0 || columns.Any(c => !c.Equals("UserName", StringComparison.OrdinalIgnoreCase));
                return q.Where(l => (byUser && l.UserName != null && l.UserName.Contains(value)) || (byComment && l.Comment.Contains(value)));
            },
            (column, descending, q) => column.ToLowerInvariant() switch
            {
                "comment" => descending ? q.OrderByDescending(l => l.Comment) : q.OrderBy(l => l.Comment),
                "username" => descending ? q.OrderByDescending(l => l.UserName) : q.OrderBy(l => l.UserName),
                "modifieddate" when !descending => q.OrderBy(l => l.ModifiedDate).ThenBy(l => l.Id),
                _ => q.OrderByDescending(l => l.ModifiedDate).ThenByDescending(l => l.Id),
            });
        return new AssetsLogPaged
        {
            Count = query.Count(),
            Items = PasswordsController.Window(query, startRow, maximumRows).AsEnumerable()
                .Select(l => new AssetsLog { Id = l.Id, AssetId = l.AssetId, ModifiedDate = l.ModifiedDate, Comment = l.Comment, UserName = l.UserName ?? "" })
                .ToArray(),
        };
    }
}
