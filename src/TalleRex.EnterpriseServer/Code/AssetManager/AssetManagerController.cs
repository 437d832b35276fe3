using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Access;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Code.Log;

namespace TalleRex.EnterpriseServer.Code.AssetManager;

/// <summary>
/// The asset manager. Sections, categories, types and their property definitions are one catalogue for the whole
/// panel, so only an administrator changes them; assets belong to a customer (UserId) and are reached as its other
/// documentation is. Every change of an asset keeps the earlier state as a predecessor and writes the asset's log.
/// </summary>
public class AssetManagerController : IAssetManagerController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public AssetManagerController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    // ---- sections ----

    public async Task<int> AddSection(AssetManagerSection section)
    {
        ArgumentNullException.ThrowIfNull(section);
        RequireAdmin();
        var entity = new AssetManagerSectionsEntity { Name = RequireText(section.Name, "Name"), Description = section.Description ?? "", IsActive = section.IsActive };
        _db.AssetManagerSections.Add(entity);
        await _db.SaveChangesAsync();
        return entity.Id;
    }

    public async Task UpdateSection(AssetManagerSection section)
    {
        ArgumentNullException.ThrowIfNull(section);
        RequireAdmin();
        var entity = await _db.AssetManagerSections.FirstOrDefaultAsync(s => s.Id == section.Id) ?? throw new KeyNotFoundException($"Section {section.Id} does not exist.");
        entity.Name = RequireText(section.Name, "Name");
        entity.Description = section.Description ?? "";
        entity.IsActive = section.IsActive;
        await _db.SaveChangesAsync();
    }

    /// <summary>
    /// A section that still holds categories is refused: deleting it would orphan their types and assets.
    /// </summary>
    public async Task DeleteSection(int id)
    {
        RequireAdmin();
        if (await _db.AssetManagerCategories.AnyAsync(c => c.SectionId == id))
            throw new InvalidOperationException("The section still holds categories.");
        await _db.AssetManagerSections.Where(s => s.Id == id).ExecuteDeleteAsync();
    }

    public async Task<AssetManagerSection[]> GetSections() =>
        (await _db.AssetManagerSections.AsNoTracking().OrderBy(s => s.Name).ToListAsync()).Select(ToModel).ToArray();

    public async Task<AssetManagerSectionForTable[]> GetSectionsForTable()
    {
        var visible = VisibleAssets();
        return await _db.AssetManagerSections.AsNoTracking().OrderBy(s => s.Name)
            .Select(s => new AssetManagerSectionForTable
            {
                Id = s.Id,
                Name = s.Name,
                Description = s.Description,
                AssetsCount = visible.Count(a => a.AssetType.Category.SectionId == s.Id),
            }).ToArrayAsync();
    }

    public async Task<AssetManagerSection> GetSection(int id) =>
        ToModel(await _db.AssetManagerSections.AsNoTracking().FirstOrDefaultAsync(s => s.Id == id) ?? throw new KeyNotFoundException($"Section {id} does not exist."));

    public async Task<List<AssetManagerTinySection>> GetTinyAssetsSections()
    {
        var sections = await _db.AssetManagerSections.AsNoTracking().Where(s => s.IsActive).OrderBy(s => s.Name).ToListAsync();
        var categories = await _db.AssetManagerCategories.AsNoTracking().Where(c => c.IsActive).OrderBy(c => c.Name).ToListAsync();
        var types = await _db.AssetManagerAssetTypes.AsNoTracking().OrderBy(t => t.Name).ToListAsync();
        return sections.Select(s => new AssetManagerTinySection
        {
            Id = s.Id,
            Name = s.Name,
            Categories = categories.Where(c => c.SectionId == s.Id).Select(c => new AssetManagerTinyCategory
            {
                Id = c.Id,
                Name = c.Name,
                Types = types.Where(t => t.CategoryId == c.Id).Select(t => new AssetManagerTinyType { Id = t.Id, Name = t.Name }).ToList(),
            }).ToList(),
        }).ToList();
    }

    // ---- categories ----

    public async Task<int> AddCategory(AssetManagerCategory category)
    {
        ArgumentNullException.ThrowIfNull(category);
        RequireAdmin();
        await RequireSection(category.SectionId);
        var entity = new AssetManagerCategoriesEntity
        {
            Name = RequireText(category.Name, "Name"),
            SectionId = category.SectionId,
            IsActive = category.IsActive,
            RequireDocumentationUpload = category.RequireDocumentationUpload,
        };
        _db.AssetManagerCategories.Add(entity);
        await _db.SaveChangesAsync();
        return entity.Id;
    }

    public async Task UpdateCategory(AssetManagerCategory category)
    {
        ArgumentNullException.ThrowIfNull(category);
        RequireAdmin();
        await RequireSection(category.SectionId);
        var entity = await _db.AssetManagerCategories.FirstOrDefaultAsync(c => c.Id == category.Id) ?? throw new KeyNotFoundException($"Category {category.Id} does not exist.");
        entity.Name = RequireText(category.Name, "Name");
        entity.SectionId = category.SectionId;
        entity.IsActive = category.IsActive;
        entity.RequireDocumentationUpload = category.RequireDocumentationUpload;
        await _db.SaveChangesAsync();
    }

    public async Task DeleteCategory(int id)
    {
        RequireAdmin();
        if (await _db.AssetManagerAssetTypes.AnyAsync(t => t.CategoryId == id))
            throw new InvalidOperationException("The category still holds asset types.");
        await _db.AssetManagerCategories.Where(c => c.Id == id).ExecuteDeleteAsync();
    }

    public async Task<AssetManagerCategory[]> GetCategories() =>
        (await _db.AssetManagerCategories.AsNoTracking().Include(c => c.Section).OrderBy(c => c.Name).ToListAsync()).Select(ToModel).ToArray();

    public async Task<AssetManagerCategoryForTable[]> GetCategoriesForTable(int? sectionId)
    {
        var visible = VisibleAssets();
        return await _db.AssetManagerCategories.AsNoTracking()
            .Where(c => sectionId == null || c.SectionId == sectionId)
            .OrderBy(c => c.Name)
            .Select(c => new AssetManagerCategoryForTable
            {
                Id = c.Id,
                Name = c.Name,
                SectionName = c.Section.Name,
                AssetsCount = visible.Count(a => a.AssetType.CategoryId == c.Id),
            }).ToArrayAsync();
    }

    public async Task<AssetManagerCategory> GetCategory(int id) =>
        ToModel(await _db.AssetManagerCategories.AsNoTracking().Include(c => c.Section).FirstOrDefaultAsync(c => c.Id == id)
                ?? throw new KeyNotFoundException($"Category {id} does not exist."));

    // ---- types ----

    public async Task<AssetManagerAssetType[]> GetAssetTypes()
    {
        var types = await TypesQuery().OrderBy(t => t.Name).ToListAsync();
        var usage = PropertyUsage(types.SelectMany(t => t.AssetManagerAssetTypeProperties).Select(p => p.Id).ToList());
        return types.Select(t => ToModel(t, usage)).ToArray();
    }

    public async Task<AssetManagerAssetTypeForTable[]> GetAssetTypesForTable(int? categoryId)
    {
        var visible = VisibleAssets();
        return await _db.AssetManagerAssetTypes.AsNoTracking()
            .Where(t => categoryId == null || t.CategoryId == categoryId)
            .OrderBy(t => t.Name)
            .Select(t => new AssetManagerAssetTypeForTable
            {
                Id = t.Id,
                Name = t.Name,
                CategoryName = t.Category.Name,
                AssetsCount = visible.Count(a => a.AssetTypeId == t.Id),
            }).ToArrayAsync();
    }

    public async Task<AssetManagerAssetType> GetAssetType(int id)
    {
        var type = await TypesQuery().FirstOrDefaultAsync(t => t.Id == id) ?? throw new KeyNotFoundException($"Asset type {id} does not exist.");
        return ToModel(type, PropertyUsage(type.AssetManagerAssetTypeProperties.Select(p => p.Id).ToList()));
    }

    public async Task<AssetManagerAssetTypeProperty> GetAssetTypeProperty(int id)
    {
        var property = await _db.AssetManagerAssetTypeProperties.AsNoTracking().FirstOrDefaultAsync(p => p.Id == id)
                       ?? throw new KeyNotFoundException($"Asset type property {id} does not exist.");
        return ToModel(property, PropertyUsage([id]));
    }

    public async Task<int> AddAssetType(AssetManagerAssetType asset)
    {
        ArgumentNullException.ThrowIfNull(asset);
        RequireAdmin();
        if (!await _db.AssetManagerCategories.AnyAsync(c => c.Id == asset.CategoryId))
            throw new ArgumentException($"Category {asset.CategoryId} does not exist.", nameof(asset));
        var entity = new AssetManagerAssetTypesEntity
        {
            Name = RequireText(asset.Name, "Name"),
            CategoryId = asset.CategoryId,
            RequireDocumentationUpload = asset.RequireDocumentationUpload,
        };
        var order = 0;
        foreach (var property in asset.Properties ?? [])
            entity.AssetManagerAssetTypeProperties.Add(ToEntity(property, new AssetManagerAssetTypePropertiesEntity(), order++));
        _db.AssetManagerAssetTypes.Add(entity);
        await _db.SaveChangesAsync();
        return entity.Id;
    }

    /// <summary>
    /// The properties are matched by id: new ones are added, missing ones dropped with the values assets held for them.
    /// </summary>
    public async Task UpdateAssetType(AssetManagerAssetType asset)
    {
        ArgumentNullException.ThrowIfNull(asset);
        RequireAdmin();
        var entity = await _db.AssetManagerAssetTypes.Include(t => t.AssetManagerAssetTypeProperties).FirstOrDefaultAsync(t => t.Id == asset.Id)
                     ?? throw new KeyNotFoundException($"Asset type {asset.Id} does not exist.");
        if (!await _db.AssetManagerCategories.AnyAsync(c => c.Id == asset.CategoryId))
            throw new ArgumentException($"Category {asset.CategoryId} does not exist.", nameof(asset));
        entity.Name = RequireText(asset.Name, "Name");
        entity.CategoryId = asset.CategoryId;
        entity.RequireDocumentationUpload = asset.RequireDocumentationUpload;

        var given = (asset.Properties ?? []).Where(p => p != null).ToList();
        var keep = given.Where(p => p.Id > 0).Select(p => p.Id).ToHashSet();
        var dropped = entity.AssetManagerAssetTypeProperties.Where(p => !keep.Contains(p.Id)).ToList();
        var droppedIds = dropped.Select(p => p.Id).ToList();
        await using var transaction = await _db.Database.BeginTransactionAsync();
        await _db.AssetManagerAssetProperties.Where(v => droppedIds.Contains(v.PropertyId)).ExecuteDeleteAsync();
        await _db.AssetManagerDeviceMappingProperty.Where(m => droppedIds.Contains(m.AssetTypePropertyId)).ExecuteDeleteAsync();
        _db.AssetManagerAssetTypeProperties.RemoveRange(dropped);
        var order = 0;
        foreach (var property in given)
        {
            var row = property.Id > 0 ? entity.AssetManagerAssetTypeProperties.FirstOrDefault(p => p.Id == property.Id) : null;
            if (row == null)
                entity.AssetManagerAssetTypeProperties.Add(ToEntity(property, new AssetManagerAssetTypePropertiesEntity(), order++));
            else
                ToEntity(property, row, order++);
        }
        await _db.SaveChangesAsync();
        await transaction.CommitAsync();
    }

    public async Task DeleteAssetType(int id)
    {
        RequireAdmin();
        if (await _db.AssetManagerAssets.AnyAsync(a => a.AssetTypeId == id))
            throw new InvalidOperationException("Assets of this type exist.");
        await using var transaction = await _db.Database.BeginTransactionAsync();
        var mappings = _db.AssetManagerDeviceMapping.Where(m => m.AssetTypeId == id).Select(m => m.Id);
        await _db.AssetManagerDeviceMappingProperty.Where(p => mappings.Contains(p.MappingId)).ExecuteDeleteAsync();
        await _db.AssetManagerDeviceMapping.Where(m => m.AssetTypeId == id).ExecuteDeleteAsync();
        await _db.AssetManagerAssetTypeProperties.Where(p => p.AssetTypeId == id).ExecuteDeleteAsync();
        await _db.AssetManagerAssetTypes.Where(t => t.Id == id).ExecuteDeleteAsync();
        await transaction.CommitAsync();
    }

    /// <summary>
    /// Renames a drop-down choice: the item at its place in the list, and the value of every asset that had chosen it.
    /// </summary>
    public async Task RenamePropertyMetaData(List<RenamePropertyMetaData> data)
    {
        RequireAdmin();
        foreach (var rename in (data ?? []).Where(r => r != null && r.NewValue != r.OldValue))
        {
            var property = await _db.AssetManagerAssetTypeProperties.FirstOrDefaultAsync(p => p.Id == rename.PropertyId)
                           ?? throw new KeyNotFoundException($"Asset type property {rename.PropertyId} does not exist.");
            var newValue = RequireText(rename.NewValue, "NewValue");
            var dropDown = ReadMeta<DropDownMetaData>(property.MetaData) ?? new DropDownMetaData();
            var items = dropDown.Items.ToList();
            var at = rename.Order >= 0 && rename.Order < items.Count && items[rename.Order] == rename.OldValue ? rename.Order : items.IndexOf(rename.OldValue);
            if (at < 0)
                continue;
            items[at] = newValue;
            dropDown.Items = items.ToArray();
            property.MetaData = JsonSerializer.Serialize(dropDown);
            await _db.AssetManagerAssetProperties.Where(v => v.PropertyId == property.Id && v.Value == rename.OldValue)
                .ExecuteUpdateAsync(s => s.SetProperty(v => v.Value, newValue));
        }
        await _db.SaveChangesAsync();
    }

    // ---- assets ----

    public async Task<AssetManagerAsset[]> GetAssets(int userId, bool? isActive, bool fillUserAccess)
    {
        _security.CheckUserAccess(_db, userId);
        var rows = await AssetsQuery().Where(a => a.UserId == userId && (isActive == null || (a.IsActive ?? true) == isActive)).OrderBy(a => a.Name).ToListAsync();
        return ToModels(rows, fillUserAccess);
    }

    public Task<int> GetActiveAssetsCountByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.AssetManagerAssets.CountAsync(a => a.UserId == userId && (a.IsActive ?? true));
    }

    /// <summary>
    /// The assets associated with an organization user (the Users tag that the asset page sets, or an OrgUser tag).
    /// </summary>
    public async Task<TinyAssetManagerAsset[]> GetAllTinyAssetsByUserTagTypeId(int orgUserId)
    {
        var rows = await _db.AssetManagerAssets.AsNoTracking()
            .Where(a => UserTagged(orgUserId).Contains(a.Id))
            .OrderBy(a => a.Name)
            .ToListAsync();
        return rows.Where(a => _security.CanAccessUser(_db, a.UserId)).Select(a => new TinyAssetManagerAsset { Id = a.Id, Name = a.Name }).ToArray();
    }

    public async Task<AssetManagerAsset[]> GetAssetsWithTags(int userId, bool? isActive, TagTypeFilter[] filterByTags, AssetFilter assetTypesFilter, bool fillUserAccess)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = _db.AssetManagerAssets.Where(a => a.UserId == userId).Select(a => a.Id);
        var tags = (filterByTags ?? []).Where(t => t != null).Select(t => new TaggedItem { TagType = (TagType)t.TagType, TagTypeId = t.TagTypeId })
            .Concat((assetTypesFilter?.FilterByTags ?? []).Where(t => t != null).Select(t => new TaggedItem { TagType = t.Label, TagTypeId = t.Key }));
        ids = TaggedItemsController.WithAllTags(_db, ids, LinkedItemType.AssetManager, tags);
        var query = AssetsQuery().Where(a => ids.Contains(a.Id) && (isActive == null || (a.IsActive ?? true) == isActive));
        if (assetTypesFilter?.SelectedTypeId > 0)
            query = query.Where(a => a.AssetTypeId == assetTypesFilter.SelectedTypeId);
        if (assetTypesFilter?.SelectedCategoryId > 0)
            query = query.Where(a => a.AssetType.CategoryId == assetTypesFilter.SelectedCategoryId);
        if (assetTypesFilter?.SelectedSectionId > 0)
            query = query.Where(a => a.AssetType.Category.SectionId == assetTypesFilter.SelectedSectionId);
        return ToModels(await query.OrderBy(a => a.Name).ToListAsync(), fillUserAccess);
    }

    public async Task<AssetManagerAsset> GetAsset(int id) => ToModels([await LoadAsset(id, tracking: false)], true).Single();

    public async Task<AssetManagerAsset> GetAssetByQrCodeSerialNumber(string qrCodeSerialNumber)
    {
        var serial = RequireText(qrCodeSerialNumber, "QrCodeSerialNumber");
        var id = await _db.AssetManagerAssets.Where(a => a.QrCodeSerialNumber == serial).Select(a => (int?)a.Id).FirstOrDefaultAsync()
                 ?? throw new KeyNotFoundException($"No asset has the serial number {serial}.");
        return await GetAsset(id);
    }

    public async Task<int> AddAsset(AssetManagerAsset asset)
    {
        ArgumentNullException.ThrowIfNull(asset);
        _security.CheckUserAccess(_db, asset.UserId);
        var type = await LoadType(asset.AssetTypeId);
        CheckRequired(type, asset.Properties);
        await CheckSerialFree(asset.QrCodeSerialNumber, 0);
        var entity = new AssetManagerAssetsEntity
        {
            UserId = asset.UserId,
            AssetTypeId = type.Id,
            Name = RequireText(asset.Name, "Name"),
            IsActive = true,
            IsPrivate = asset.IsPrivate,
            DispositionStatus = (int)asset.DispositionStatus,
            DispositionSubStatus = (int)asset.DispositionSubStatus,
            DispositionNotes = asset.DispositionNotes ?? "",
            QrCodeSerialNumber = asset.QrCodeSerialNumber?.Trim() ?? "",
        };
        await using var transaction = await _db.Database.BeginTransactionAsync();
        _db.AssetManagerAssets.Add(entity);
        await _db.SaveChangesAsync();
        SetValues(entity.Id, type, asset.Properties, []);
        ReplaceTags(entity.UserId, entity.Id, asset.Tags);
        if (asset.IsPrivate)
            AccessItemsController.ReplaceGrants(_db, LinkedItemType.AssetManager, entity.Id, asset.AccessItems ?? [], _security.UserId);
        Log(entity.Id, "Asset created");
        await _db.SaveChangesAsync();
        await transaction.CommitAsync();
        return entity.Id;
    }

    public async Task UpdateAsset(AssetManagerAsset asset)
    {
        ArgumentNullException.ThrowIfNull(asset);
        var entity = await LoadAsset(asset.Id, tracking: true);
        CheckRead(entity);
        var type = await LoadType(asset.AssetTypeId ?? entity.AssetTypeId);
        CheckRequired(type, asset.Properties);
        await CheckSerialFree(asset.QrCodeSerialNumber, entity.Id);
        await using var transaction = await _db.Database.BeginTransactionAsync();
        KeepPredecessor(entity);
        var changes = new List<string>();
        if (entity.Name != asset.Name) changes.Add($"name '{entity.Name}' to '{asset.Name}'");
        if (entity.AssetTypeId != type.Id) changes.Add($"type to '{type.Name}'");
        entity.Name = RequireText(asset.Name, "Name");
        entity.AssetTypeId = type.Id;
        entity.IsActive = asset.IsActive;
        entity.IsPrivate = asset.IsPrivate;
        entity.DispositionStatus = (int)asset.DispositionStatus;
        entity.DispositionSubStatus = (int)asset.DispositionSubStatus;
        entity.DispositionNotes = asset.DispositionNotes ?? "";
        entity.QrCodeSerialNumber = asset.QrCodeSerialNumber?.Trim() ?? "";
        changes.AddRange(SetValues(entity.Id, type, asset.Properties, entity.AssetManagerAssetProperties.ToList()));
        if (asset.Tags != null)
            ReplaceTags(entity.UserId, entity.Id, asset.Tags);
        Log(entity.Id, changes.Count == 0 ? "Asset updated" : "Asset updated: " + string.Join("; ", changes));
        await _db.SaveChangesAsync();
        await transaction.CommitAsync();
    }

    public async Task DeleteAsset(int id)
    {
        await LoadAsset(id, tracking: false);
        await using var transaction = await _db.Database.BeginTransactionAsync();
        await RemoveAsset(_db, id);
        await transaction.CommitAsync();
    }

    public AssetManagerAssetPredecessor[] GetAssetPredecessors(int assetId)
    {
        var asset = LoadAsset(assetId, tracking: false).GetAwaiter().GetResult();
        var rows = _db.AssetManagerAssetPredecessors.AsNoTracking().Include(p => p.AssetManagerAssetPredecessorProperties)
            .Where(p => p.AssetId == assetId).OrderByDescending(p => p.CreatedAt).ThenByDescending(p => p.Id).ToList();
        return rows.Select(p => ToPredecessor(p, asset)).ToArray();
    }

    public AssetManagerAssetPredecessor GetAssetPredecessor(int predecessorId)
    {
        var row = _db.AssetManagerAssetPredecessors.AsNoTracking().Include(p => p.AssetManagerAssetPredecessorProperties).FirstOrDefault(p => p.Id == predecessorId)
                  ?? throw new KeyNotFoundException($"Asset version {predecessorId} does not exist.");
        var asset = LoadAsset(row.AssetId, tracking: false).GetAwaiter().GetResult();
        return ToPredecessor(row, asset);
    }

    /// <summary>
    /// Puts an earlier version back; the state it replaces becomes a predecessor in turn, so the step can be undone.
    /// </summary>
    public async Task ReplaceCurrentAssetWithPredecessor(int predecessorId)
    {
        var predecessor = await _db.AssetManagerAssetPredecessors.AsNoTracking().Include(p => p.AssetManagerAssetPredecessorProperties).FirstOrDefaultAsync(p => p.Id == predecessorId)
                          ?? throw new KeyNotFoundException($"Asset version {predecessorId} does not exist.");
        var entity = await LoadAsset(predecessor.AssetId, tracking: true);
        CheckRead(entity);
        var type = await LoadType(predecessor.AssetTypeId);
        await using var transaction = await _db.Database.BeginTransactionAsync();
        KeepPredecessor(entity);
        entity.Name = predecessor.Name;
        entity.AssetTypeId = predecessor.AssetTypeId;
        entity.IsActive = predecessor.IsActive;
        entity.IsPrivate = predecessor.IsPrivate;
        var values = predecessor.AssetManagerAssetPredecessorProperties
            .Select(p => new AssetManagerAssetProperty { PropertyId = p.PropertyId, Value = p.Value }).ToList();
        SetValues(entity.Id, type, values, entity.AssetManagerAssetProperties.ToList());
        Log(entity.Id, $"Asset restored to the version of {predecessor.CreatedAt:u}");
        await _db.SaveChangesAsync();
        await transaction.CommitAsync();
    }

    /// <summary>
    /// An organization user is deleted: the assets collected from the user go back unissued, the others stay
    /// uncollected, and none stays associated with the user.
    /// </summary>
    public async Task UpdateDeletedUserAssets(int orgUserId, int[] collectedAssets)
    {
        var collected = (collectedAssets ?? []).ToHashSet();
        var assets = await _db.AssetManagerAssets.Where(a => UserTagged(orgUserId).Contains(a.Id)).ToListAsync();
        foreach (var asset in assets)
        {
            _security.CheckUserAccess(_db, asset.UserId);
            var status = collected.Contains(asset.Id) ? AssetDispositionStatus.Unissued : AssetDispositionStatus.Uncollected;
            asset.DispositionStatus = (int)status;
            Log(asset.Id, $"The associated user was deleted; asset {status}");
        }
        var ids = assets.Select(a => a.Id).ToList();
        await _db.TaggedItems.Where(t => t.LinkedItemType == (int)LinkedItemType.AssetManager && ids.Contains(t.LinkedItemId)
                                         && (t.TagType == (int)TagType.Users || t.TagType == (int)TagType.OrgUser) && t.TagTypeId == orgUserId)
            .ExecuteDeleteAsync();
        await _db.SaveChangesAsync();
    }

    public void SetInactiveAsset(int assetId, AssetDispositionStatus status)
    {
        var entity = LoadAsset(assetId, tracking: true).GetAwaiter().GetResult();
        entity.IsActive = false;
        entity.DispositionStatus = (int)status;
        Log(assetId, $"Asset set inactive ({status})");
        _db.SaveChanges();
    }

    public AssetManagerAsset[] GetAssetsBySectionId(int userId, int sectionId) => AssetsOf(userId, a => a.AssetType.Category.SectionId == sectionId);

    public AssetManagerAsset[] GetAssetsByCategoryId(int userId, int categoryId) => AssetsOf(userId, a => a.AssetType.CategoryId == categoryId);

    public AssetManagerAsset[] GetAssetsByTypeId(int userId, int typeId) => AssetsOf(userId, a => a.AssetTypeId == typeId);

    // ---- usage ----

    public AssetUsage[] GetAssetUsageByProperty(int propertyId) =>
        Usage(_db.AssetManagerAssets.Where(a => a.AssetManagerAssetProperties.Any(v => v.PropertyId == propertyId && v.Value != null && v.Value != "")));

    public AssetUsage[] GetAssetUsageByCategory(int categoryId) => Usage(_db.AssetManagerAssets.Where(a => a.AssetType.CategoryId == categoryId));

    public AssetUsage[] GetAssetUsageBySection(int sectionId) => Usage(_db.AssetManagerAssets.Where(a => a.AssetType.Category.SectionId == sectionId));

    public AssetUsage[] GetAssetUsageByType(int assetTypeId) => Usage(_db.AssetManagerAssets.Where(a => a.AssetTypeId == assetTypeId));

    public byte[] GetAssetUsageExcel(string caption, AssetUsage[] assets) =>
        AuditLogController.Xlsx(string.IsNullOrWhiteSpace(caption) ? "Asset usage" : caption[..Math.Min(caption.Length, 31)],
            ["Customer", "Asset"],
            (assets ?? []).Where(a => a != null).Select(a => new object[] { a.CustomerName ?? "", a.AssetName ?? "" }));

    /// <summary>
    /// The page sends the scanned code as a data URL or Base64 of its text, or a picture of the code, which ZXing reads
    /// (decoded to pixels by SkiaSharp); a picture with no code answers empty, which the page reports as unreadable.
    /// </summary>
    public string DecodeAssetQrCode(string image64)
    {
        var text = (image64 ?? "").Trim();
        var comma = text.IndexOf(',');
        var picture = false;
        if (text.StartsWith("data:", StringComparison.OrdinalIgnoreCase) && comma > 0)
        {
            var header = text[..comma];
            text = text[(comma + 1)..];
            if (!header.Contains(";base64", StringComparison.OrdinalIgnoreCase))
                return Uri.UnescapeDataString(text);
            picture = !header.StartsWith("data:text/", StringComparison.OrdinalIgnoreCase);
        }
        var bytes = Convert.FromBase64String(text);
        var decoded = global::System.Text.Encoding.UTF8.GetString(bytes);
        if (picture || decoded.Any(c => char.IsControl(c) && c != '\r' && c != '\n' && c != '\t'))
            return ReadQrCode(bytes);
        return decoded.Trim();
    }

    private static string ReadQrCode(byte[] picture)
    {
        using var bitmap = SkiaSharp.SKBitmap.Decode(picture);
        if (bitmap == null)
            return "";
        using var rgba = bitmap.Copy(SkiaSharp.SKColorType.Rgba8888);
        var source = new ZXing.RGBLuminanceSource(rgba.Bytes, rgba.Width, rgba.Height, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32);
        var reader = new ZXing.BarcodeReaderGeneric { Options = { PossibleFormats = [ZXing.BarcodeFormat.QR_CODE], TryHarder = true } };
        return reader.Decode(source)?.Text ?? "";
    }

    // ---- device mapping ----

    public AssetManagerDeviceMapping GetAssetManagerDeviceMapping(DeviceType deviceType)
    {
        var mapping = _db.AssetManagerDeviceMapping.AsNoTracking()
            .Include(m => m.AssetManagerDeviceMappingProperty).ThenInclude(p => p.AssetTypeProperty)
            .FirstOrDefault(m => m.DeviceType == (int)deviceType);
        if (mapping == null)
            return new AssetManagerDeviceMapping { DeviceType = deviceType, AssetManagerDeviceMappingProperty = [] };
        return new AssetManagerDeviceMapping
        {
            Id = mapping.Id,
            AssetTypeId = mapping.AssetTypeId,
            DeviceType = deviceType,
            AssetManagerDeviceMappingProperty = mapping.AssetManagerDeviceMappingProperty.OrderBy(p => p.Id).Select(p => new AssetManagerDeviceMappingProperty
            {
                Id = p.Id,
                MappingId = p.MappingId,
                AssetTypePropertyId = p.AssetTypePropertyId,
                DeviceInfoProperty = p.DeviceInfoProperty,
                AssetTypeProperty = p.AssetTypeProperty == null ? null! : ToModel(p.AssetTypeProperty, new Dictionary<int, int>()),
            }).ToList(),
        };
    }

    /// <summary>
    /// One mapping a kind of device; saving replaces its lines. A mapping with no asset type removes it.
    /// </summary>
    public void SetAssetManagerDeviceMapping(AssetManagerDeviceMapping mapping)
    {
        ArgumentNullException.ThrowIfNull(mapping);
        RequireAdmin();
        using var transaction = _db.Database.BeginTransaction();
        var existing = _db.AssetManagerDeviceMapping.Where(m => m.DeviceType == (int)mapping.DeviceType).Select(m => m.Id);
        _db.AssetManagerDeviceMappingProperty.Where(p => existing.Contains(p.MappingId)).ExecuteDelete();
        _db.AssetManagerDeviceMapping.Where(m => m.DeviceType == (int)mapping.DeviceType).ExecuteDelete();
        if (mapping.AssetTypeId > 0)
        {
            var typeId = mapping.AssetTypeId.Value;
            var properties = _db.AssetManagerAssetTypeProperties.Where(p => p.AssetTypeId == typeId).Select(p => p.Id).ToHashSet();
            if (!_db.AssetManagerAssetTypes.Any(t => t.Id == typeId))
                throw new ArgumentException($"Asset type {typeId} does not exist.", nameof(mapping));
            var entity = new AssetManagerDeviceMappingEntity { AssetTypeId = typeId, DeviceType = (int)mapping.DeviceType };
            foreach (var line in (mapping.AssetManagerDeviceMappingProperty ?? []).Where(l => l != null && !string.IsNullOrWhiteSpace(l.DeviceInfoProperty)))
            {
                if (!properties.Contains(line.AssetTypePropertyId))
                    throw new ArgumentException($"Property {line.AssetTypePropertyId} is not of asset type {typeId}.", nameof(mapping));
                entity.AssetManagerDeviceMappingProperty.Add(new AssetManagerDeviceMappingPropertyEntity { AssetTypePropertyId = line.AssetTypePropertyId, DeviceInfoProperty = line.DeviceInfoProperty });
            }
            _db.AssetManagerDeviceMapping.Add(entity);
            _db.SaveChanges();
        }
        transaction.Commit();
    }

    public DeviceType? GetAssetManagerDeviceMappingDeviceType(int assetTypeId) =>
        _db.AssetManagerDeviceMapping.Where(m => m.AssetTypeId == assetTypeId).OrderBy(m => m.Id).Select(m => (DeviceType?)m.DeviceType).FirstOrDefault();

    // ---- shared with the archive and the log ----

    /// <summary>
    /// The asset when the signed-in user reaches its customer; else refused.
    /// </summary>
    internal static async Task<AssetManagerAssetsEntity> LoadAsset(EnterpriseServerContext db, SecurityContext security, int id, bool tracking)
    {
        var query = db.AssetManagerAssets.Include(a => a.AssetManagerAssetProperties).Include(a => a.AssetType).ThenInclude(t => t.Category).ThenInclude(c => c.Section).AsQueryable();
        var entity = await (tracking ? query : query.AsNoTracking()).FirstOrDefaultAsync(a => a.Id == id) ?? throw new KeyNotFoundException($"Asset {id} does not exist.");
        security.CheckUserAccess(db, entity.UserId);
        return entity;
    }

    /// <summary>
    /// Removes an asset with everything that hangs on it (values, versions, tags, grants, log); devices keep their
    /// record and lose the link.
    /// </summary>
    internal static async Task RemoveAsset(EnterpriseServerContext db, int id)
    {
        var predecessors = db.AssetManagerAssetPredecessors.Where(p => p.AssetId == id).Select(p => p.Id);
        await db.AssetManagerAssetPredecessorProperties.Where(p => predecessors.Contains(p.AssetId)).ExecuteDeleteAsync();
        await db.AssetManagerAssetPredecessors.Where(p => p.AssetId == id).ExecuteDeleteAsync();
        await db.AssetManagerAssetProperties.Where(v => v.AssetId == id).ExecuteDeleteAsync();
        await db.AssetsLog.Where(l => l.AssetId == id).ExecuteDeleteAsync();
        await db.Device.Where(d => d.AssetId == id).ExecuteUpdateAsync(s => s.SetProperty(d => d.AssetId, (int?)null));
        TaggedItemsController.DeleteAllFor(db, LinkedItemType.AssetManager, TagType.Asset, id);
        await db.AccessItems.Where(a => a.LinkedItemType == (int)LinkedItemType.AssetManager && a.LinkedItemId == id).ExecuteDeleteAsync();
        await db.AssetManagerAssets.Where(a => a.Id == id).ExecuteDeleteAsync();
    }

    internal static AssetManagerAssetTypeProperty ToModel(AssetManagerAssetTypePropertiesEntity p, IReadOnlyDictionary<int, int> usage) => new()
    {
        Id = p.Id,
        AssetTypeId = p.AssetTypeId,
        Name = p.Name,
        Type = (AssetManagerDataType)p.Type,
        Tooltip = p.Tooltip,
        IsRequired = p.IsRequired,
        Order = p.Order,
        UsageCount = usage.GetValueOrDefault(p.Id),
        DropDownMetaData = (AssetManagerDataType)p.Type == AssetManagerDataType.DropDown ? ReadMeta<DropDownMetaData>(p.MetaData) ?? new DropDownMetaData() : null,
        MultiSelectListMetaData = (AssetManagerDataType)p.Type == AssetManagerDataType.MultiSelectList ? ReadMeta<MultiSelectListMetaData>(p.MetaData) ?? new MultiSelectListMetaData() : null,
    };

    internal static T? ReadMeta<T>(string? json) where T : class
    {
        if (string.IsNullOrWhiteSpace(json))
            return null;
        try
        {
            return JsonSerializer.Deserialize<T>(json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    internal static void Log(EnterpriseServerContext db, SecurityContext security, int assetId, string comment) =>
        db.AssetsLog.Add(new AssetsLogEntity { AssetId = assetId, UserId = security.UserId > 0 ? security.UserId : null, Comment = comment, ModifiedDate = DateTime.UtcNow });

    // ---- private ----

    private Task<AssetManagerAssetsEntity> LoadAsset(int id, bool tracking) => LoadAsset(_db, _security, id, tracking);

    private void Log(int assetId, string comment) => Log(_db, _security, assetId, comment);

    private void RequireAdmin()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes the asset catalogue.");
    }

    private static string RequireText(string? value, string field) =>
        string.IsNullOrWhiteSpace(value) ? throw new ArgumentException($"The {field} field is required.", field) : value.Trim();

    private async Task RequireSection(int sectionId)
    {
        if (!await _db.AssetManagerSections.AnyAsync(s => s.Id == sectionId))
            throw new ArgumentException($"Section {sectionId} does not exist.", nameof(sectionId));
    }

    private async Task<AssetManagerAssetTypesEntity> LoadType(int? id) =>
        await _db.AssetManagerAssetTypes.AsNoTracking().Include(t => t.AssetManagerAssetTypeProperties).FirstOrDefaultAsync(t => t.Id == id)
        ?? throw new ArgumentException($"Asset type {id} does not exist.", "AssetTypeId");

    private async Task CheckSerialFree(string? serial, int assetId)
    {
        if (!string.IsNullOrWhiteSpace(serial) && await _db.AssetManagerAssets.AnyAsync(a => a.QrCodeSerialNumber == serial.Trim() && a.Id != assetId))
            throw new ArgumentException($"Another asset has the serial number {serial.Trim()}.", "QrCodeSerialNumber");
    }

    /// <summary>
    /// A required property left empty is refused before anything is written.
    /// </summary>
    private static void CheckRequired(AssetManagerAssetTypesEntity type, IEnumerable<AssetManagerAssetProperty>? values)
    {
        var given = (values ?? []).Where(v => v != null).GroupBy(v => v.PropertyId).ToDictionary(g => g.Key, g => g.Last().Value);
        var missing = type.AssetManagerAssetTypeProperties.OrderBy(p => p.Order).FirstOrDefault(p => p.IsRequired && string.IsNullOrWhiteSpace(given.GetValueOrDefault(p.Id)));
        if (missing != null)
            throw new ArgumentException($"The {missing.Name} field is required.", missing.Name);
    }

    private IQueryable<AssetManagerAssetTypesEntity> TypesQuery() =>
        _db.AssetManagerAssetTypes.AsNoTracking().Include(t => t.AssetManagerAssetTypeProperties).Include(t => t.Category).ThenInclude(c => c.Section);

    private IQueryable<AssetManagerAssetsEntity> AssetsQuery() =>
        _db.AssetManagerAssets.AsNoTracking().Include(a => a.AssetManagerAssetProperties).Include(a => a.AssetType).ThenInclude(t => t.Category).ThenInclude(c => c.Section);

    /// <summary>
    /// The assets the signed-in user reaches, for the counts of the catalogue tables.
    /// </summary>
    private IQueryable<AssetManagerAssetsEntity> VisibleAssets()
    {
        if (_security.IsAdministrator)
            return _db.AssetManagerAssets;
        var users = AuditLogController.UserTree(_db, _security.EffectiveUserId > 0 ? _security.EffectiveUserId : _security.UserId).ToList();
        return _db.AssetManagerAssets.Where(a => users.Contains(a.UserId));
    }

    private IQueryable<int> UserTagged(int orgUserId) =>
        _db.TaggedItems.Where(t => t.LinkedItemType == (int)LinkedItemType.AssetManager && (t.TagType == (int)TagType.Users || t.TagType == (int)TagType.OrgUser) && t.TagTypeId == orgUserId)
            .Select(t => t.LinkedItemId);

    private Dictionary<int, int> PropertyUsage(List<int> propertyIds) =>
        _db.AssetManagerAssetProperties.Where(v => propertyIds.Contains(v.PropertyId) && v.Value != null && v.Value != "")
            .GroupBy(v => v.PropertyId).Select(g => new { g.Key, Count = g.Count() }).ToDictionary(g => g.Key, g => g.Count);

    private AssetManagerAsset[] AssetsOf(int userId, global::System.Linq.Expressions.Expression<Func<AssetManagerAssetsEntity, bool>> filter)
    {
        _security.CheckUserAccess(_db, userId);
        return ToModels(AssetsQuery().Where(a => a.UserId == userId).Where(filter).OrderBy(a => a.Name).ToList(), true);
    }

    private AssetUsage[] Usage(IQueryable<AssetManagerAssetsEntity> query)
    {
        var rows = query.OrderBy(a => a.Name).Select(a => new { a.Id, a.Name, a.UserId, a.User.Username }).ToList();
        return rows.Select(r => new AssetUsage { AssetId = r.Id, AssetName = r.Name, UserId = r.UserId, CustomerName = r.Username, HasAccess = _security.CanAccessUser(_db, r.UserId) })
            .ToArray();
    }

    /// <summary>
    /// Writes the values the page sends for the type's properties (a value of another type's property is ignored);
    /// gives the changes for the log.
    /// </summary>
    private List<string> SetValues(int assetId, AssetManagerAssetTypesEntity type, IEnumerable<AssetManagerAssetProperty>? values, List<AssetManagerAssetPropertiesEntity> current)
    {
        var given = (values ?? []).Where(v => v != null).GroupBy(v => v.PropertyId).ToDictionary(g => g.Key, g => g.Last().Value);
        var changes = new List<string>();
        foreach (var property in type.AssetManagerAssetTypeProperties.OrderBy(p => p.Order))
        {
            var value = given.GetValueOrDefault(property.Id);
            var row = current.FirstOrDefault(v => v.PropertyId == property.Id);
            if (row == null)
            {
                if (string.IsNullOrEmpty(value))
                    continue;
                _db.AssetManagerAssetProperties.Add(new AssetManagerAssetPropertiesEntity { AssetId = assetId, PropertyId = property.Id, Value = value });
                changes.Add($"{property.Name} set");
            }
            else if (row.Value != value)
            {
                row.Value = value ?? "";
                changes.Add($"{property.Name} changed");
            }
        }
        var typeProperties = type.AssetManagerAssetTypeProperties.Select(p => p.Id).ToHashSet();
        _db.AssetManagerAssetProperties.RemoveRange(current.Where(v => !typeProperties.Contains(v.PropertyId)));
        return changes;
    }

    private void ReplaceTags(int userId, int assetId, ConfirmModelTag[]? tags) =>
        TaggedItemsController.ReplaceTags(_db, userId, LinkedItemType.AssetManager, assetId,
            (tags ?? []).Where(t => t != null).Select(t => new TagItemModel { Id = t.Key, TagType = t.Label, TagTypeInt = (int)t.Label, Text = t.Value ?? "" }));

    private void KeepPredecessor(AssetManagerAssetsEntity entity)
    {
        var predecessor = new AssetManagerAssetPredecessorsEntity
        {
            AssetId = entity.Id,
            AssetTypeId = entity.AssetTypeId,
            UserId = entity.UserId,
            Name = entity.Name,
            IsActive = entity.IsActive ?? true,
            IsPrivate = entity.IsPrivate,
            CreatedAt = DateTime.UtcNow,
        };
        foreach (var value in entity.AssetManagerAssetProperties)
            predecessor.AssetManagerAssetPredecessorProperties.Add(new AssetManagerAssetPredecessorPropertiesEntity { PropertyId = value.PropertyId, Value = value.Value });
        _db.AssetManagerAssetPredecessors.Add(predecessor);
    }

    private void CheckRead(AssetManagerAssetsEntity entity)
    {
        if (!CanRead(entity))
            throw new UnauthorizedAccessException($"Asset {entity.Id} requires authorization.");
    }

    private bool CanRead(AssetManagerAssetsEntity entity) =>
        PasswordsController.CanReadItem(_db, _security, LinkedItemType.AssetManager, entity.Id, entity.IsPrivate, entity.UserId);

    private AssetManagerAsset[] ToModels(List<AssetManagerAssetsEntity> rows, bool fillUserAccess)
    {
        var ids = rows.Select(r => r.Id).ToList();
        var tags = TaggedItemsController.TagModels(_db, LinkedItemType.AssetManager, ids);
        var devices = _db.Device.AsNoTracking().Where(d => d.AssetId != null && ids.Contains(d.AssetId.Value)).ToList();
        var documents = _db.TaggedItems.AsNoTracking()
            .Where(t => (t.LinkedItemType == (int)LinkedItemType.Documents || t.LinkedItemType == (int)LinkedItemType.TeamsChannelDriveItem)
                        && t.TagType == (int)TagType.Asset && ids.Contains(t.TagTypeId))
            .GroupBy(t => t.TagTypeId).Select(g => new { g.Key, Count = g.Count() }).ToDictionary(g => g.Key, g => g.Count);
        var grants = _db.AccessItems.AsNoTracking().Where(a => a.LinkedItemType == (int)LinkedItemType.AssetManager && ids.Contains(a.LinkedItemId)).ToList();
        return rows.Select(r =>
        {
            var readable = CanRead(r);
            return new AssetManagerAsset
            {
                Id = r.Id,
                UserId = r.UserId,
                AssetTypeId = r.AssetTypeId,
                Name = r.Name,
                IsActive = r.IsActive ?? true,
                IsPrivate = r.IsPrivate,
                IsAuthorizationRequired = r.IsPrivate,
                DispositionStatus = (AssetDispositionStatus)(r.DispositionStatus ?? 0),
                DispositionSubStatus = (AssetDispositionSubStatus)(r.DispositionSubStatus ?? 0),
                DispositionNotes = r.DispositionNotes,
                QrCodeSerialNumber = r.QrCodeSerialNumber,
                Access = fillUserAccess ? AccessItemsController.AccessOf(_db, _security, LinkedItemType.AssetManager, r.Id, readable) : AccessStatus.Granted,
                AssetType = r.AssetType == null ? null! : ToModel(r.AssetType, new Dictionary<int, int>()),
                Properties = readable
                    ? r.AssetManagerAssetProperties.Select(v => new AssetManagerAssetProperty
                    {
                        Id = v.Id,
                        AssetId = v.AssetId,
                        PropertyId = v.PropertyId,
                        Value = v.Value,
                        ValueType = (AssetManagerDataType)(r.AssetType?.AssetManagerAssetTypeProperties.FirstOrDefault(p => p.Id == v.PropertyId)?.Type ?? 0),
                    }).ToList()
                    : [],
                Tags = (tags.GetValueOrDefault(r.Id) ?? []).Select(t => new ConfirmModelTag { Key = t.Id, Label = t.TagType, Value = t.Text }).ToArray(),
                DocumentsCount = documents.GetValueOrDefault(r.Id),
                Device = devices.Where(d => d.AssetId == r.Id).Select(d => new DeviceInfo
                {
                    ID = d.ID,
                    Name = d.Name,
                    Guid = d.Guid,
                    ItemID = d.ItemID ?? 0,
                    DeviceType = (DeviceType)d.DeviceType,
                    LastHeartbeat = d.LastHeartbeat,
                    Deleted = d.Deleted,
                    IoTName = d.IoTName,
                }).ToArray(),
                AccessItems = grants.Where(g => g.LinkedItemId == r.Id).Select(AccessItemsController.ToModel).ToArray(),
            };
        }).ToArray();
    }

    private AssetManagerAssetPredecessor ToPredecessor(AssetManagerAssetPredecessorsEntity p, AssetManagerAssetsEntity asset)
    {
        var readable = CanRead(asset);
        var type = _db.AssetManagerAssetTypes.AsNoTracking().Include(t => t.AssetManagerAssetTypeProperties).Include(t => t.Category).ThenInclude(c => c.Section)
            .FirstOrDefault(t => t.Id == p.AssetTypeId);
        return new AssetManagerAssetPredecessor
        {
            Id = p.Id,
            ReplaceId = p.AssetId,
            UserId = p.UserId,
            AssetTypeId = p.AssetTypeId,
            Name = p.Name,
            IsActive = p.IsActive,
            IsPrivate = p.IsPrivate,
            IsAuthorizationRequired = p.IsPrivate,
            CreatedAt = p.CreatedAt,
            Access = readable ? AccessStatus.Granted : AccessStatus.Denied,
            AssetType = type == null ? null! : ToModel(type, new Dictionary<int, int>()),
            QrCodeSerialNumber = asset.QrCodeSerialNumber,
            Properties = readable
                ? p.AssetManagerAssetPredecessorProperties.Select(v => new AssetManagerAssetProperty
                {
                    Id = v.Id,
                    AssetId = p.AssetId,
                    PropertyId = v.PropertyId,
                    Value = v.Value,
                    ValueType = (AssetManagerDataType)(type?.AssetManagerAssetTypeProperties.FirstOrDefault(t => t.Id == v.PropertyId)?.Type ?? 0),
                }).ToList()
                : [],
            Tags = [],
            Device = [],
            AccessItems = [],
        };
    }

    private static AssetManagerSection ToModel(AssetManagerSectionsEntity s) =>
        new() { Id = s.Id, Name = s.Name, Description = s.Description, IsActive = s.IsActive };

    private static AssetManagerCategory ToModel(AssetManagerCategoriesEntity c) => new()
    {
        Id = c.Id,
        Name = c.Name,
        SectionId = c.SectionId,
        IsActive = c.IsActive,
        RequireDocumentationUpload = c.RequireDocumentationUpload,
        Section = c.Section == null ? null! : ToModel(c.Section),
    };

    private static AssetManagerAssetType ToModel(AssetManagerAssetTypesEntity t, IReadOnlyDictionary<int, int> usage) => new()
    {
        Id = t.Id,
        Name = t.Name,
        CategoryId = t.CategoryId,
        RequireDocumentationUpload = t.RequireDocumentationUpload,
        Category = t.Category == null ? null! : ToModel(t.Category),
        Properties = t.AssetManagerAssetTypeProperties.OrderBy(p => p.Order).ThenBy(p => p.Id).Select(p => ToModel(p, usage)).ToList(),
    };

    private static AssetManagerAssetTypePropertiesEntity ToEntity(AssetManagerAssetTypeProperty p, AssetManagerAssetTypePropertiesEntity row, int order)
    {
        row.Name = RequireText(p.Name, "Name");
        row.Type = (int)p.Type;
        row.Tooltip = p.Tooltip ?? "";
        row.IsRequired = p.IsRequired;
        row.Order = order;
        row.MetaData = p.Type switch
        {
            AssetManagerDataType.DropDown => JsonSerializer.Serialize(p.DropDownMetaData ?? new DropDownMetaData()),
            AssetManagerDataType.MultiSelectList => JsonSerializer.Serialize(p.MultiSelectListMetaData ?? new MultiSelectListMetaData()),
            _ => "",
        };
        return row;
    }
}
