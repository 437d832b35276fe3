/*
 * Client-side counterpart of IStorageSpacesController: each method posts its arguments to the
 * matching route under Settings/StorageSpaces and returns what the inherited Post yields as the
 * declared type. Storage spaces are fetched, listed by page, saved and deleted here. Folder and
 * drive-letter lookups take a service id plus a path string. Every operation also has an overload
 * that forwards an optional cancellation token and timeout unchanged, and no state is kept between
 * calls.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

#nullable enable
public class StorageSpacesProxy : ProxyBase<IStorageSpacesController>, IStorageSpacesController
{
    public StorageSpacesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The id is posted as a bare value, not wrapped in an object.
    /// </summary>
    public async Task<StorageSpaceUi> GetStorageSpaceById(int id)
    {
        return await base.Post<StorageSpaceUi>("Settings/StorageSpaces/GetStorageSpaceById", id);
    }

    public async Task<StorageSpaceUi> GetStorageSpaceById(int id, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<StorageSpaceUi>("Settings/StorageSpaces/GetStorageSpaceById", id, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the filter unchanged and gets back one page of StorageSpaceUi rows.
    /// </summary>
    public async Task<TablePagedDataUi<StorageSpaceUi>> GetStorageSpacePaged(StorageSpacesTableFilter filter)
    {
        return await base.Post<TablePagedDataUi<StorageSpaceUi>>("Settings/StorageSpaces/GetStorageSpacePaged", filter);
    }

    public async Task<TablePagedDataUi<StorageSpaceUi>> GetStorageSpacePaged(StorageSpacesTableFilter filter, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<TablePagedDataUi<StorageSpaceUi>>("Settings/StorageSpaces/GetStorageSpacePaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// serviceId and path are packed into an anonymous object whose property names mirror the
    /// parameter names; the folder list comes back as an IList.
    /// </summary>
    public async Task<IList<FolderNode>> GetStorageFolders(int serviceId, string path)
    {
        return await this.Post<IList<FolderNode>>("Settings/StorageSpaces/GetStorageFolders", new { serviceId, path });
    }

    public async Task<IList<FolderNode>> GetStorageFolders(int serviceId, string path, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<IList<FolderNode>>("Settings/StorageSpaces/GetStorageFolders", new { serviceId, path }, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses fullPath rather than path as the payload member name, so the two folder calls send
    /// differently shaped bodies even though both return FolderNode lists.
    /// </summary>
    public async Task<IList<FolderNode>> GetDriveLetters(int serviceId, string fullPath)
    {
        return await this.Post<IList<FolderNode>>("Settings/StorageSpaces/GetDriveLetters", new { serviceId, fullPath });
    }

    public async Task<IList<FolderNode>> GetDriveLetters(int serviceId, string fullPath, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<IList<FolderNode>>("Settings/StorageSpaces/GetDriveLetters", new { serviceId, fullPath }, cancellationToken, timeout);
    }

    /// <summary>
    /// The request carries no arguments; its body is an empty anonymous object.
    /// </summary>
    public async Task<IEnumerable<ServiceInfoUi>> GetStorageSpaceServicesByGroupId()
    {
        return await this.Post<IEnumerable<ServiceInfoUi>>("Settings/StorageSpaces/GetStorageSpaceServicesByGroupId", new { });
    }

    public async Task<IEnumerable<ServiceInfoUi>> GetStorageSpaceServicesByGroupId(Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<IEnumerable<ServiceInfoUi>>("Settings/StorageSpaces/GetStorageSpaceServicesByGroupId", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the delete call, saving yields an int from the route, which is passed back unchanged
    /// to the caller.
    /// </summary>
    public async Task<int> SaveStorageSpace(StorageSpaceUi model)
    {
        return await this.Post<int>("Settings/StorageSpaces/SaveStorageSpace", model);
    }

    public async Task<int> SaveStorageSpace(StorageSpaceUi model, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<int>("Settings/StorageSpaces/SaveStorageSpace", model, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the id as a bare value and awaits completion without a result.
    /// </summary>
    public async Task DeleteStorageSpace(int id)
    {
        await this.Post("Settings/StorageSpaces/DeleteStorageSpace", id);
    }

    public async Task DeleteStorageSpace(int id, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/StorageSpaces/DeleteStorageSpace", id, cancellationToken, timeout);
    }
}
