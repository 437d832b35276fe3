/*
 * Implements the storage space level controller interface on the client by sending each call as an
 * HTTP POST through ProxyBase. Every operation comes as a pair: a plain overload, and one that
 * also takes an optional cancellation token and timeout and passes both to Post. Both overloads of
 * a pair share one route, Settings/StorageSpaceLevels/ followed by the method name. The body is
 * the single argument, an empty object when there is none, or an anonymous object when there are
 * several.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Controllers.Settings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// The injected IHttpClientFactory and NavigationManager go straight to ProxyBase, typed by the
/// controller interface this class also implements, so callers can hold it as that interface.
/// </summary>
public class StorageSpaceLevelsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : ProxyBase<IStorageSpaceLevelsController>(httpClientFactory, navigationManager), IStorageSpaceLevelsController
{
    /// <summary>
    /// The method takes no arguments, so an empty object is posted as the body.
    /// </summary>
    public async Task<IEnumerable<StorageSpaceLevelUi>> GetStorageSpaceLevels()
    {
        return await Post<IEnumerable<StorageSpaceLevelUi>>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevels",
            new object());
    }

    /// <summary>
    /// Same route and body as above; a null token or timeout is passed to Post untouched.
    /// </summary>
    public async Task<IEnumerable<StorageSpaceLevelUi>> GetStorageSpaceLevels(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IEnumerable<StorageSpaceLevelUi>>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevels",
            new object(),
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// The filter is the whole request body, and one page of levels comes back wrapped in
    /// TablePagedDataUi.
    /// </summary>
    public async Task<TablePagedDataUi<StorageSpaceLevelUi>> GetStorageSpaceLevelPaged(StorageSpaceLevelsTableFilter filter)
    {
        return await Post<TablePagedDataUi<StorageSpaceLevelUi>>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevelPaged",
            filter);
    }

    public async Task<TablePagedDataUi<StorageSpaceLevelUi>> GetStorageSpaceLevelPaged(StorageSpaceLevelsTableFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<StorageSpaceLevelUi>>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevelPaged",
            filter,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// The bare id is the body, not a field of a wrapping object.
    /// </summary>
    public async Task<StorageSpaceLevelUi> GetStorageSpaceLevelById(int id)
    {
        return await Post<StorageSpaceLevelUi>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevelById",
            id);
    }

    public async Task<StorageSpaceLevelUi> GetStorageSpaceLevelById(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<StorageSpaceLevelUi>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevelById",
            id,
            cancellationToken,
            timeout);
    }

    public async Task<ResourceGroup[]> GetStorageSpaceLevelResourceGroups()
    {
        return await Post<ResourceGroup[]>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevelResourceGroups",
            new object());
    }

    public async Task<ResourceGroup[]> GetStorageSpaceLevelResourceGroups(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ResourceGroup[]>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevelResourceGroups",
            new object(),
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Unlike the parameterless route above, this one posts the level id as the body to fetch
    /// groups for that level.
    /// </summary>
    public async Task<ResourceGroup[]> GetStorageSpaceLevelResourceGroupsById(int levelId)
    {
        return await Post<ResourceGroup[]>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevelResourceGroupsById",
            levelId);
    }

    public async Task<ResourceGroup[]> GetStorageSpaceLevelResourceGroupsById(int levelId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ResourceGroup[]>(
            "Settings/StorageSpaceLevels/GetStorageSpaceLevelResourceGroupsById",
            levelId,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Uses the non-generic Post, so no response value is read.
    /// </summary>
    public async Task DeleteStorageSpaceLevel(int storageSpaceLevelId)
    {
        await Post(
            "Settings/StorageSpaceLevels/DeleteStorageSpaceLevel",
            storageSpaceLevelId);
    }

    public async Task DeleteStorageSpaceLevel(int storageSpaceLevelId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Settings/StorageSpaceLevels/DeleteStorageSpaceLevel",
            storageSpaceLevelId,
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Both arguments are bundled into one anonymous object whose member names, model and
    /// resourceGroups, set the payload shape; the int the server returns is handed back.
    /// </summary>
    public async Task<int> SaveStorageSpaceLevel(StorageSpaceLevelUi model, ResourceGroup[] resourceGroups)
    {
        return await Post<int>(
            "Settings/StorageSpaceLevels/SaveStorageSpaceLevel",
            new 
            {
                model = model,
                resourceGroups = resourceGroups
            });
    }

    /// <summary>
    /// Carries the same anonymous body as the overload above, so any change to its members must be
    /// made in both.
    /// </summary>
    public async Task<int> SaveStorageSpaceLevel(StorageSpaceLevelUi model, ResourceGroup[] resourceGroups, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>(
            "Settings/StorageSpaceLevels/SaveStorageSpaceLevel",
            new 
            {
                model = model,
                resourceGroups = resourceGroups
            },
            cancellationToken,
            timeout);
    }
}
