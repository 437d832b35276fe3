/*
 * Exposes storage space level administration over HTTP to signed-in users. Each action calls the
 * ElraLia proxy, or the Servers proxy for the full resource group list, and maps the results to UI
 * types through WebMapper. The paged listing adds an in-use flag to each level by querying that
 * level's storage spaces. Saving merges the posted name and description into the stored level when
 * an id is given. It then sends the level with its resource groups and turns a failed result into
 * an ApiException.
 */
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// Every action is a POST routed as api/Settings/StorageSpaceLevels/{action name}.
/// </summary>
[ApiController]
[Authorize]
[Route("api/Settings/[controller]/[action]")]
public sealed class StorageSpaceLevelsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IProxyProvider proxyProvider) : ControllerBaseExt(proxies, authorizedUser), IStorageSpaceLevelsController
{
    private readonly IProxyProvider _proxyProvider = proxyProvider;

    [HttpPost]
    public async Task<IEnumerable<StorageSpaceLevelUi>> GetStorageSpaceLevels()
    {
        // Empty column, value and ordering with rows 0 to int.MaxValue request all levels as one
        // page.
        var levelsResult = await _proxyProvider.ElraLia.GetStorageSpaceLevelsPagedAsync(string.Empty,string.Empty,string.Empty,0,int.MaxValue);
        return WebMapper.ToList( levelsResult.Levels, WebMapper.ToStorageSpaceLevelUi);
    }
    [HttpPost]
    public async Task<TablePagedDataUi<StorageSpaceLevelUi>> GetStorageSpaceLevelPaged(StorageSpaceLevelsTableFilter filter)
    {
        ArgumentNullException.ThrowIfNull(filter);
        // A null filter column or ordering falls back to Name, while FilterValue is passed through
        // unchanged.
        var result = await _proxyProvider.ElraLia.GetStorageSpaceLevelsPagedAsync(
            filter.FilterColumn ?? nameof(StorageSpaceLevel.Name), filter.FilterValue, filter.OrderBy ?? nameof(StorageSpaceLevel.Name),
            filter.StartRow(), filter.PageSize);
        var storageSpaceLevels =  WebMapper.ToArray( result.Levels, WebMapper.ToStorageSpaceLevelUi);
        // This makes one extra proxy call per level on the page, so a page of 20 costs 21 calls. A
        // level is in use when at least one storage space is returned for its id.
        foreach (var level in storageSpaceLevels)
        {
            var storageSpaces = await _proxyProvider.ElraLia.GetStorageSpacesByLevelIdAsync(level.Id);
            level.IsInUse = storageSpaces.Any();
        }
        return new TablePagedDataUi<StorageSpaceLevelUi>()
        {
            Data = storageSpaceLevels,
            Total = result.RecordsCount
        };
    }
    [HttpPost]
    public async Task<StorageSpaceLevelUi> GetStorageSpaceLevelById(int id)
    {
        var level  = await _proxyProvider.ElraLia.GetStorageSpaceLevelByIdAsync(id);
        return WebMapper.ToStorageSpaceLevelUi(level);
    }
    [HttpPost]
    public async Task<ResourceGroup[]> GetStorageSpaceLevelResourceGroups()
    {
        var resourceGroups = await _proxyProvider.Servers.GetResourceGroupsAsync();
        return WebMapper.ToArray(resourceGroups, WebMapper.ToResourceGroup);
    }
    [HttpPost]
    public async Task<ResourceGroup[]> GetStorageSpaceLevelResourceGroupsById(int levelId)
    {
        var resourceGroups = await _proxyProvider.ElraLia.GetLevelResourceGroupsAsync(levelId);
        return WebMapper.ToArray(resourceGroups, WebMapper.ToResourceGroup);
    }
    [HttpPost]
    public async Task DeleteStorageSpaceLevel(int storageSpaceLevelId)
    {
        await _proxyProvider.ElraLia.RemoveStorageSpaceLevelAsync(storageSpaceLevelId);
    }
    [HttpPost]
    public async Task<int> SaveStorageSpaceLevel(StorageSpaceLevelUi model,[FromQuery]ResourceGroup[] resourceGroups)
    {
        ArgumentNullException.ThrowIfNull(model);
        var level = new StorageSpaceLevel();
        // A positive id loads the stored level, so any fields the model does not set keep their
        // saved values. An id of zero or below builds a new level instead.
        if (model.Id > 0)
        {
            level = await _proxyProvider.ElraLia.GetStorageSpaceLevelByIdAsync(model.Id);
        }
        var rgs = WebMapper.ToArray(resourceGroups, WebMapper.ToResourceGroupInfo);
        // The model's id is copied even for a new level, so a new level is sent with, for example,
        // id 0.
        level.Id = model.Id;
        level.Name = model.Name;
        level.Description = model.Description;
        var result = await _proxyProvider.ElraLia.SaveStorageSpaceLevelAsync(level, rgs);
        // A failure raises the first error code, or a generic message when there are no codes.
        if (!result.IsSuccess)
            throw new ApiException(result.ErrorCodes.FirstOrDefault() ?? "Something went wrong");
        return result.Value;
    }
}
