/*
 * Exposes asset manager operations as authenticated POST endpoints under
 * api/AssetManager/AssetManagerAssets/{action}. Each endpoint translates between UI objects and
 * backend models through WebMapper and forwards the call to the proxies held by the base class.
 * Asset records go through Proxies.AssetManager. Access restrictions and user or device
 * associations are stored separately, as access items and tagged items linked by asset id and
 * LinkedItemType.AssetManager. Adding an asset embeds its access items, updating replaces or
 * removes them after the asset itself is saved, and reading one asset reattaches only its
 * Denied-status entries.
 */
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using TalleRex.Core.WebPortal.Components.SimpleTable;

namespace TalleRex.Core.WebPortal.Server.Controllers.AssetManager;

[ApiController]
[Route("api/AssetManager/[controller]/[action]")]
[Authorize]
public class AssetManagerAssetsController : ControllerBaseExt, IAssetManagerAssetsController
{
    public AssetManagerAssetsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    /// <summary>
    /// Maps the UI asset to the backend model, attaches access entries, then makes a single add
    /// call whose int result is returned unchanged.
    /// </summary>
    [HttpPost]
    public async Task<int> AddAsset(AssetManagerAssetUi asset)
    {
        var user = await AuthorizedUser.GetUser();

        // One timestamp is taken so that every access item in this request gets identical created
        // and updated times.
        var now = DateTime.UtcNow;

        var model = WebMapper.ToAssetManagerAsset(asset);

        // Access items are attached only when authorization is required and at least one is
        // supplied; otherwise model.AccessItems stays as ToAssetManagerAsset produced it.
        if (asset.IsAuthorizationRequired && asset.AccessItems.Length > 0)
        {
            // Each entry starts as AccessStatus.Denied, its Period is converted to hours through
            // DocumetationHelper.Hours, and UpdatedBy takes the session user's Id.
            model.AccessItems = asset.AccessItems.Select(item => new AccessItem
            {
                AccessUserId = item.UserId,
                SettedAccessAvailable = item.StartDate,
                ViewAvaialbleHours = DocumetationHelper.Hours(item.Period),
                CreatedDate = now,
                UpdatedDate = now,
                UpdatedBy = user.Id,
                AccessStatus = AccessStatus.Denied
            }).ToArray();
        }

        var ret = await Proxies.AssetManager.AddAssetAsync(model);

        return ret;
    }

    [HttpPost]
    public Task DeleteAsset(int id)
    {
        return Proxies.AssetManager.DeleteAssetAsync(id);
    }

    [HttpPost]
    public async Task<AssetManagerAssetUi> GetAsset(int id)
    {
        // The access query is scoped to LinkedItemType.AssetManager, so entries for other item
        // types that share this id are not picked up.
        var items = Proxies.AccessItems.GetAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(id, (int)LinkedItemType.AssetManager);
        // Only entries in Denied status are kept, which is the status AddAsset and UpdateAsset
        // give every new entry.
        var accessItems = await items.Where(o => o.AccessStatus == AccessStatus.Denied);

        var item = await Proxies.AssetManager.GetAssetAsync(id);
        var asset = WebMapper.ToAssetManagerAssetUi(item);

        // The mapped asset's AccessItems are overwritten with the filtered list, replacing
        // anything the mapper set.
        asset.AccessItems = WebMapper.ToArray(accessItems, WebMapper.ToDocAccessItem);

        return asset;
    }

    [HttpPost]
    public async Task<AssetManagerAssetUi[]> GetAssets(int userId, AssetState state)
    {
        if (userId == 0) // no user given, so the user in session is used
            userId = (await AuthorizedUser.GetUser()).UserId;

        // Worked example: All gives null (no status filter), Active gives true, and any other
        // state gives false.
        bool? statusFilter = state == AssetState.All ? null : state == AssetState.Active;

        var data = await Proxies.AssetManager.GetAssetsAsync(userId, statusFilter, true);
        var assets = WebMapper.ToArray(data, WebMapper.ToAssetManagerAssetUi);

        return assets;
    }

    [HttpPost]
    public async Task<TinyAssetManagerAssetUi[]> GetAllTinyAssetsByUserTagTypeId(int userId)
    {
        var data = await Proxies.AssetManager.GetAllTinyAssetsByUserTagTypeIdAsync(userId);
        var assets = WebMapper.ToArray(data, WebMapper.ToTinyAssetManagerAssetUi);

        return assets;
    }

    /// <summary>
    /// Unlike GetAssets, a zero userId is passed through as it is rather than being replaced by the
    /// session user.
    /// </summary>
    [HttpPost]
    public async Task<AssetManagerAssetUi[]> GetAssetsWithTags(int userId, AssetState state, AssetFiltersUi assetFilters)
    {
        bool? statusFilter = state == AssetState.All ? null : state == AssetState.Active; // Getting the value of the enum type

        // Each tag in FilterByTags becomes a TagTypeFilter that pairs the tag's type, cast to int,
        // with its id; the other filter fields go through ToAssetFilter.
        var data = await Proxies.AssetManager.GetAssetsWithTagsAsync(
            userId, 
            statusFilter, 
            //Filter all with this ID
            assetFilters.FilterByTags.Select(tag => new TagTypeFilter {TagType = (int)tag.Type, TagTypeId = tag.Id}).ToArray(), 
            WebMapper.ToAssetFilter(assetFilters),
            true);

        var assets = WebMapper.ToArray(data, WebMapper.ToAssetManagerAssetUi);

        return assets;
    }

    [HttpPost]
    public async Task UpdateAsset(AssetManagerAssetUi model)
    {
        // The asset is saved before access items are touched, so a failure in the access step
        // still leaves the asset update applied.
        ArgumentNullException.ThrowIfNull(model, nameof(model));

        await Proxies.AssetManager.UpdateAssetAsync(WebMapper.ToAssetManagerAsset(model));

        var user = await AuthorizedUser.GetUser();

        // user selected field to be kept secured, so we need to share the record
        if (model.IsAuthorizationRequired)
        {
            // The submitted list is sent as a whole, with every entry rebuilt as Denied.
            // DateTime.UtcNow is read separately for each field, so the times can differ slightly,
            // unlike AddAsset's single timestamp.
            await Proxies.AccessItems.UpdateAccessItemsAsync(
                LinkedItemType.AssetManager,
                model.Id,
                model.AccessItems.Select(item => new AccessItem
                {
                    AccessUserId = item.UserId,
                    SettedAccessAvailable = item.StartDate,
                    ViewAvaialbleHours = DocumetationHelper.Hours(item.Period),
                    CreatedDate = DateTime.UtcNow,
                    UpdatedDate = DateTime.UtcNow,
                    UpdatedBy = user.Id,
                    AccessStatus = AccessStatus.Denied
                }).ToArray());
        }
        else // in user doesn't need to keep field secured, we just need to remove permission to that entity
        {
            await Proxies.AccessItems.DeleteAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(model.Id, LinkedItemType.AssetManager);
        }
    }

    /// <summary>
    /// The four usage queries differ only in which proxy grouping they call; each maps its results
    /// through ToAssetUsageUi.
    /// </summary>
    [HttpPost]
    public async Task<AssetUsageUi[]> GetAssetUsageByProperty(int propertyId)
    {
        var data = await Proxies.AssetManager.GetAssetUsageByPropertyAsync(propertyId);
        return WebMapper.ToArray(data, WebMapper.ToAssetUsageUi);
    }

    [HttpPost]
    public async Task<AssetUsageUi[]> GetAssetUsageByCategory(int categoryId)
    {
        var data = await Proxies.AssetManager.GetAssetUsageByCategoryAsync(categoryId);
        return WebMapper.ToArray(data, WebMapper.ToAssetUsageUi);
    }

    [HttpPost]
    public async Task<AssetUsageUi[]> GetAssetUsageBySection(int categoryId)
    {
        var data = await Proxies.AssetManager.GetAssetUsageBySectionAsync(categoryId);
        return WebMapper.ToArray(data, WebMapper.ToAssetUsageUi);
    }

    [HttpPost]
    public async Task<AssetUsageUi[]> GetAssetUsageByType(int typeId)
    {
        var data = await Proxies.AssetManager.GetAssetUsageByTypeAsync(typeId);
        return WebMapper.ToArray(data, WebMapper.ToAssetUsageUi);
    }

    [HttpPost]
    public async Task<byte[]> GetAssetUsageExcel(string caption, AssetUsageUi[] assets)
    {
        // The client sends back the usage rows it holds; they are mapped to backend models, and
        // the bytes the proxy produces are returned unchanged.
        var data = await Proxies.AssetManager.GetAssetUsageExcelAsync(caption, WebMapper.ToArray(assets, WebMapper.ToAssetUsage));
        return data;
    }

    [HttpPost]
    public async Task<DocTag[]> GetUsers(int id)
    {
        // Users and devices come from the same tagged-item query per asset and are separated by
        // TagType. A null result becomes an empty array, so the mapper always receives an array.
        var items = await Proxies.TaggedItems.GetTaggedItemsByLinkedItemIdAndLinkedItemTypeAsync(id, LinkedItemType.AssetManager);
        var taggedItems = items?.Where(x => x.TagType == TagType.Users).ToArray() ?? new TaggedItem[0];

        return WebMapper.ToArray(taggedItems, WebMapper.ToDocTag);
    }

    [HttpPost]
    public async Task AssociateUser(int userId, int assetId, int accountId, string accountName)
    {
        // The IfNotExists call keeps repeated association requests from adding the same tag twice.
        // userId, the account, a UTC timestamp and accountName are passed along.
        await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(userId, TagType.Users, accountId, LinkedItemType.AssetManager, assetId, DateTime.UtcNow, accountName);
    }

    [HttpPost]
    public async Task DissociateUser(int assetId, int accountId)
    {
        // Deletion is keyed on TagType.Users, the account id and the asset id.
        await Proxies.TaggedItems.DeleteTaggedItemsAsync(TagType.Users, accountId, LinkedItemType.AssetManager, assetId);
    }

    [HttpPost]
    public async Task<DocTag[]> GetDevices(int id)
    {
        var items = await Proxies.TaggedItems.GetTaggedItemsByLinkedItemIdAndLinkedItemTypeAsync(id, LinkedItemType.AssetManager);
        // Same query as GetUsers, but filtered to TagType.Devices.
        var taggedItems = items?.Where(x => x.TagType == TagType.Devices).ToArray() ?? new TaggedItem[0];

        return WebMapper.ToArray(taggedItems, WebMapper.ToDocTag);
    }

    [HttpPost]
    public async Task AssociateDevice(int userId, int assetId, int accountId, string accountName)
    {
        // Mirrors AssociateUser, using TagType.Devices.
        await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(userId, TagType.Devices, accountId, LinkedItemType.AssetManager, assetId, DateTime.UtcNow, accountName);
    }

    [HttpPost]
    public async Task DissociateDevice(int assetId, int accountId)
    {
        await Proxies.TaggedItems.DeleteTaggedItemsAsync(TagType.Devices, accountId, LinkedItemType.AssetManager, assetId);
    }

    [HttpPost]
    public async Task<AssetManagerAssetPredecessorRow[]> GetAssetPredecessors(int id)
    {
        // Predecessor rows are listed by asset id, while GetAssetPredecessor and
        // ReplaceCurrentAssetWithPredecessor take a predecessor id instead.
        var asset = await Proxies.AssetManager.GetAssetPredecessorsAsync(id);

        return WebMapper.ToArray(asset, WebMapper.ToAssetManagerAssetPredecessorRow);
    }

    [HttpPost]
    public async Task<AssetManagerAssetUi> GetAssetPredecessor(int predecessorId)
    {
        var asset = await Proxies.AssetManager.GetAssetPredecessorAsync(predecessorId);

        return WebMapper.ToAssetManagerAssetUi(asset);
    }

    [HttpPost]
    public Task ReplaceCurrentAssetWithPredecessor(int predecessorId)
    {
        return Proxies.AssetManager.ReplaceCurrentAssetWithPredecessorAsync(predecessorId);
    }

    [HttpPost]
    public async Task<AssetManagerAssetUi[]> FilterAssets(int userId, FilterAssetsModel model)
    {
        ArgumentNullException.ThrowIfNull(model, nameof(model));

        // Filters are checked in a fixed order and the first positive id wins: with TypeId 3 and
        // CategoryId 5, only the type query runs and CategoryId is ignored.
        if (model.TypeId > 0)
        {
            var types = await Proxies.AssetManager.GetAssetsByTypeIdAsync(userId, model.TypeId);
            var typeAssets = WebMapper.ToArray(types, WebMapper.ToAssetManagerAssetUi);

            return typeAssets;
        }

        if (model.CategoryId > 0)
        {
            var category = await Proxies.AssetManager.GetAssetsByCategoryIdAsync(userId, model.CategoryId);
            var categoryAssets = WebMapper.ToArray(category, WebMapper.ToAssetManagerAssetUi);

            return categoryAssets;
        }

        if (model.SectionId > 0)
        {
            var section = await Proxies.AssetManager.GetAssetsBySectionIdAsync(userId, model.SectionId);
            var sectionAssets = WebMapper.ToArray(section, WebMapper.ToAssetManagerAssetUi);

            return sectionAssets;
        }

        // With no positive filter id, the user's assets are fetched with a null status filter and
        // false as the last argument, where GetAssets passes true.
        var items = await Proxies.AssetManager.GetAssetsAsync(userId, null, false);
        var assets = WebMapper.ToArray(items, WebMapper.ToAssetManagerAssetUi);

        return assets;
    }

    [HttpPost]
    public async Task UpdateDeletedUserAssets(int userId, int[] collectedAssets)
    {
        await Proxies.AssetManager.UpdateDeletedUserAssetsAsync(userId, collectedAssets);
    }

    [HttpPost]
    public async Task SetInactiveAsset(int assetId, AssetDispositionStatusUi status)
    {
        // The UI disposition status is converted with ToAssetDispositionStatus before the asset is
        // set inactive.
        await Proxies.AssetManager.SetInactiveAssetAsync(assetId, WebMapper.ToAssetDispositionStatus(status));
    }

    [HttpPost]
    public async Task<AssetManagerAssetUi> GetAssetByQrCodeSerialNumber(string qrCodeSerialNumber)
    {
        var asset = await Proxies.AssetManager.GetAssetByQrCodeSerialNumberAsync(qrCodeSerialNumber);
        return WebMapper.ToAssetManagerAssetUi(asset);
    }

    [HttpPost]
    public async Task<string> DecodeAssetQrCode(string image64)
    {
        // The base64 image string goes to the proxy untouched, and the decoded string it returns
        // is passed straight back.
        var ret = await Proxies.AssetManager.DecodeAssetQrCodeAsync(image64);
        return ret;
    }
}
