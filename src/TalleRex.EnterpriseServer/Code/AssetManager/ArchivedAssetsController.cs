using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.AssetManager;

/// <summary>
/// Archived assets: an asset taken out of use is copied whole (names of its section, category and type, its property
/// definitions with their values, its tags and its log) into the archive tables, which no longer depend on the
/// catalogue, and then removed from the live ones.
/// </summary>
public class ArchivedAssetsController : IArchivedAssetsController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public ArchivedAssetsController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public async Task MoveAssetToArchive(int assetId)
    {
        var asset = await AssetManagerController.LoadAsset(_db, _security, assetId, tracking: false);
        var type = asset.AssetType;
        var definitions = await _db.AssetManagerAssetTypeProperties.AsNoTracking().Where(p => p.AssetTypeId == asset.AssetTypeId).OrderBy(p => p.Order).ToListAsync();
        var tags = await _db.TaggedItems.AsNoTracking().Where(t => t.LinkedItemType == (int)LinkedItemType.AssetManager && t.LinkedItemId == assetId).ToListAsync();
        var logs = await (from log in _db.AssetsLog.AsNoTracking()
                          where log.AssetId == assetId
                          join user in _db.Users on log.UserId equals user.UserID into users
                          from user in users.DefaultIfEmpty()
                          orderby log.ModifiedDate
                          select new { log.UserId, log.Comment, log.ModifiedDate, Username = user != null ? user.Username : null }).ToListAsync();
        var me = await _db.Users.AsNoTracking().Where(u => u.UserID == _security.UserId).Select(u => u.Username).FirstOrDefaultAsync();

        var archived = new AssetManagerArchivedAssetsEntity
        {
            AssetSectionId = type.Category.SectionId,
            AssetSectionName = type.Category.Section?.Name ?? "",
            AssetCategoryId = type.CategoryId,
            AssetCategoryName = type.Category.Name,
            AssetTypeId = type.Id,
            AssetTypeName = type.Name,
            Name = asset.Name,
            DeletedOn = DateTime.UtcNow,
            DispositionStatus = asset.DispositionStatus ?? 0,
            DispositionSubStatus = asset.DispositionSubStatus,
            DispositionNotes = asset.DispositionNotes ?? "",
            UserId = asset.UserId,
        };
        foreach (var definition in definitions)
            archived.AssetManagerArchivedAssetProperties.Add(new AssetManagerArchivedAssetPropertiesEntity
            {
                AssetTypeId = definition.AssetTypeId,
                Name = definition.Name,
                Type = definition.Type,
                Order = definition.Order,
                MetaData = definition.MetaData ?? "",
                Value = asset.AssetManagerAssetProperties.FirstOrDefault(v => v.PropertyId == definition.Id)?.Value ?? "",
            });
        foreach (var tag in tags)
            archived.AssetManagerArchivedAssetTags.Add(new AssetManagerArchivedAssetTagsEntity { Name = tag.TagTypeName, Type = tag.TagType });
        foreach (var log in logs)
            archived.AssetManagerArchivedAssetLogs.Add(new AssetManagerArchivedAssetLogsEntity { UserId = log.UserId ?? 0, Username = log.Username ?? "", Comment = log.Comment, ModifiedDate = log.ModifiedDate });
        archived.AssetManagerArchivedAssetLogs.Add(new AssetManagerArchivedAssetLogsEntity { UserId = _security.UserId, Username = me ?? "", Comment = "Asset archived", ModifiedDate = DateTime.UtcNow });

        await using var transaction = await _db.Database.BeginTransactionAsync();
        _db.AssetManagerArchivedAssets.Add(archived);
        await _db.SaveChangesAsync();
        await AssetManagerController.RemoveAsset(_db, assetId);
        await transaction.CommitAsync();
    }

    public async Task DeleteArchivedAsset(int assetId)
    {
        await Load(assetId);
        await using var transaction = await _db.Database.BeginTransactionAsync();
        await _db.AssetManagerArchivedAssetLogs.Where(l => l.ArchivedAssetId == assetId).ExecuteDeleteAsync();
        await _db.AssetManagerArchivedAssetProperties.Where(p => p.ArchivedAssetId == assetId).ExecuteDeleteAsync();
        await _db.AssetManagerArchivedAssetTags.Where(t => t.ArchivedAssetId == assetId).ExecuteDeleteAsync();
        await _db.AssetManagerArchivedAssets.Where(a => a.Id == assetId).ExecuteDeleteAsync();
        await transaction.CommitAsync();
    }

    public async Task<ArchivedAssetInfo> GetArchivedAsset(int assetId)
    {
        var a = await Load(assetId);
        var properties = await _db.AssetManagerArchivedAssetProperties.AsNoTracking().Where(p => p.ArchivedAssetId == assetId).OrderBy(p => p.Order).ThenBy(p => p.Id).ToListAsync();
        var logs = await _db.AssetManagerArchivedAssetLogs.AsNoTracking().Where(l => l.ArchivedAssetId == assetId).OrderByDescending(l => l.ModifiedDate).ThenByDescending(l => l.Id).ToListAsync();
        return new ArchivedAssetInfo
        {
            Id = a.Id,
            AssetSectionId = a.AssetSectionId,
            AssetSectionName = a.AssetSectionName,
            AssetCategoryId = a.AssetCategoryId,
            AssetCategoryName = a.AssetCategoryName,
            AssetTypeId = a.AssetTypeId,
            AssetTypeName = a.AssetTypeName,
            Name = a.Name,
            DispositionStatus = (AssetDispositionStatus)a.DispositionStatus,
            DispositionSubStatus = (AssetDispositionSubStatus)(a.DispositionSubStatus ?? 0),
            DispositionNotes = a.DispositionNotes,
            Tags = (await Tags([assetId])).GetValueOrDefault(assetId) ?? [],
            ArchivedAssetLogs = logs.Select(l => new ArchivedAssetLogs { Id = l.Id, Comment = l.Comment, Username = l.Username, ModifiedDate = l.ModifiedDate }).ToList(),
            ArchivedAssetProperties = properties.Select(p => new ArchivedAssetProperties
            {
                Id = p.Id,
                AssetTypeId = p.AssetTypeId,
                Name = p.Name,
                Type = (AssetManagerDataType)p.Type,
                Order = p.Order,
                Value = p.Value,
                DropDownMetaData = (AssetManagerDataType)p.Type == AssetManagerDataType.DropDown ? AssetManagerController.ReadMeta<DropDownMetaData>(p.MetaData) : null,
                MultiSelectListMetaData = (AssetManagerDataType)p.Type == AssetManagerDataType.MultiSelectList ? AssetManagerController.ReadMeta<MultiSelectListMetaData>(p.MetaData) : null,
            }).ToList(),
        };
    }

    public async Task<List<ArchivedAssetShortInfo>> GetArchivedAssets(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var rows = await _db.AssetManagerArchivedAssets.AsNoTracking().Where(a => a.UserId == userId).OrderByDescending(a => a.DeletedOn).ThenBy(a => a.Name).ToListAsync();
        var tags = await Tags(rows.Select(r => r.Id).ToList());
        return rows.Select(a => new ArchivedAssetShortInfo
        {
            Id = a.Id,
            Name = a.Name,
            AssetTypeName = a.AssetTypeName,
            DispositionStatus = (AssetDispositionStatus)a.DispositionStatus,
            DispositionSubStatus = a.DispositionSubStatus == null ? null : (AssetDispositionSubStatus)a.DispositionSubStatus,
            Tags = tags.GetValueOrDefault(a.Id) ?? [],
        }).ToList();
    }

    private async Task<AssetManagerArchivedAssetsEntity> Load(int id)
    {
        var entity = await _db.AssetManagerArchivedAssets.AsNoTracking().FirstOrDefaultAsync(a => a.Id == id) ?? throw new KeyNotFoundException($"Archived asset {id} does not exist.");
        _security.CheckUserAccess(_db, entity.UserId);
        return entity;
    }

    private async Task<Dictionary<int, ArchivedAssetTags[]>> Tags(List<int> ids) =>
        (await _db.AssetManagerArchivedAssetTags.AsNoTracking().Where(t => ids.Contains(t.ArchivedAssetId)).OrderBy(t => t.Id).ToListAsync())
        .GroupBy(t => t.ArchivedAssetId)
        .ToDictionary(g => g.Key, g => g.Select(t => new ArchivedAssetTags { Id = t.Id, Name = t.Name, Type = (TagType)t.Type }).ToArray());
}
