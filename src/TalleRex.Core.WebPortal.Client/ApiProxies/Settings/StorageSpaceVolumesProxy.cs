/*
 * Client-side implementation of IStorageSpaceVolumesController that turns each interface call into
 * a POST to a route under Settings/StorageSpaceVolumes and returns whatever the inherited Post
 * yields as the declared type. Every method comes in two overloads: a short one, and one that also
 * takes an optional cancellation token and timeout and forwards both unchanged. A request body is
 * one of four things: a bare id, a filter or volume object, an empty anonymous object when there
 * is no argument, or an anonymous object that groups several arguments. The class keeps no state
 * of its own beyond what its constructor hands to the base.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

#nullable enable
/// <summary>
/// Implements the controller interface itself, so code typed against IStorageSpaceVolumesController
/// can be given this proxy in place of the server controller.
/// </summary>
public class StorageSpaceVolumesProxy : ProxyBase<IStorageSpaceVolumesController>, IStorageSpaceVolumesController
{
    /// <summary>
    /// Passes the HTTP client factory and navigation manager straight to ProxyBase, which decides
    /// how they are used.
    /// </summary>
    public StorageSpaceVolumesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The id is sent as the whole request body rather than inside an object, so the receiving
    /// action gets a bare int, not a named field.
    /// </summary>
    public async Task<StorageVolumeUi> GetStorageVolumeById(int id)
    {
        return await base.Post<StorageVolumeUi>("Settings/StorageSpaceVolumes/GetStorageVolumeById", id);
    }

    /// <summary>
    /// Uses the same route as the overload above; a null token or timeout is passed through as
    /// null, and ProxyBase decides what that means.
    /// </summary>
    public async Task<StorageVolumeUi> GetStorageVolumeById(int id, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<StorageVolumeUi>("Settings/StorageSpaceVolumes/GetStorageVolumeById", id, cancellationToken, timeout);
    }

    /// <summary>
    /// The filter object is posted as is, and the paged wrapper comes back typed to StorageVolumeUi
    /// rows.
    /// </summary>
    public async Task<TablePagedDataUi<StorageVolumeUi>> GetStorageVolumePaged(StorageVolumesTableFilter filter)
    {
        return await base.Post<TablePagedDataUi<StorageVolumeUi>>("Settings/StorageSpaceVolumes/GetStorageVolumePaged", filter);
    }

    public async Task<TablePagedDataUi<StorageVolumeUi>> GetStorageVolumePaged(StorageVolumesTableFilter filter, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<TablePagedDataUi<StorageVolumeUi>>("Settings/StorageSpaceVolumes/GetStorageVolumePaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Yields the same VolumeUi type that ImportStorageVolumes later sends together with a service
    /// id.
    /// </summary>
    public async Task<VolumeUi[]> GetStorageVolumeForImport(int serviceId)
    {
        return await base.Post<VolumeUi[]>("Settings/StorageSpaceVolumes/GetStorageVolumeForImport", serviceId);
    }

    public async Task<VolumeUi[]> GetStorageVolumeForImport(int serviceId, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<VolumeUi[]>("Settings/StorageSpaceVolumes/GetStorageVolumeForImport", serviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// No arguments are needed, but an empty anonymous object is still posted, so the call has a
    /// body.
    /// </summary>
    public async Task<ServiceInfoUi[]> GetStorageVolumesSupportedServices()
    {
        return await base.Post<ServiceInfoUi[]>("Settings/StorageSpaceVolumes/GetStorageVolumesSupportedServices", new { });
    }

    public async Task<ServiceInfoUi[]> GetStorageVolumesSupportedServices(Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<ServiceInfoUi[]>("Settings/StorageSpaceVolumes/GetStorageVolumesSupportedServices", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// The declared result may be null; the value is whatever Post&lt;StorageSpaceDirectInfoUi&gt;
    /// returns for this route.
    /// </summary>
    public async Task<StorageSpaceDirectInfoUi?> GetStorageSpaceDirectInfo(int serviceId)
    {
        return await base.Post<StorageSpaceDirectInfoUi>("Settings/StorageSpaceVolumes/GetStorageSpaceDirectInfo", serviceId);
    }

    public async Task<StorageSpaceDirectInfoUi?> GetStorageSpaceDirectInfo(int serviceId, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<StorageSpaceDirectInfoUi>("Settings/StorageSpaceVolumes/GetStorageSpaceDirectInfo", serviceId, cancellationToken, timeout);
    }

    public async Task<StorageTiersInfoUi> GetStorageTiersInfo(int serviceId)
    {
        return await base.Post<StorageTiersInfoUi>("Settings/StorageSpaceVolumes/GetStorageTiersInfo", serviceId);
    }

    public async Task<StorageTiersInfoUi> GetStorageTiersInfo(int serviceId, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<StorageTiersInfoUi>("Settings/StorageSpaceVolumes/GetStorageTiersInfo", serviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the service id as a bare value and returns only the bool answer for it.
    /// </summary>
    public async Task<bool> IsParityResiliencySupported(int serviceId)
    {
        return await base.Post<bool>("Settings/StorageSpaceVolumes/IsParityResiliencySupported", serviceId);
    }

    public async Task<bool> IsParityResiliencySupported(int serviceId, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await base.Post<bool>("Settings/StorageSpaceVolumes/IsParityResiliencySupported", serviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Save and create post the same StorageVolumeUi shape to different routes, so which method is
    /// called decides which server action handles it; neither returns a value.
    /// </summary>
    public async Task SaveStorageVolume(StorageVolumeUi storageVolume)
    {
        await this.Post("Settings/StorageSpaceVolumes/SaveStorageVolume", storageVolume);
    }

    public async Task SaveStorageVolume(StorageVolumeUi storageVolume, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/StorageSpaceVolumes/SaveStorageVolume", storageVolume, cancellationToken, timeout);
    }

    public async Task CreateStorageVolume(StorageVolumeUi storageVolume)
    {
        await this.Post("Settings/StorageSpaceVolumes/CreateStorageVolume", storageVolume);
    }

    public async Task CreateStorageVolume(StorageVolumeUi storageVolume, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/StorageSpaceVolumes/CreateStorageVolume", storageVolume, cancellationToken, timeout);
    }

    /// <summary>
    /// As in the lookup by id, the id travels as a bare body value and nothing is returned.
    /// </summary>
    public async Task DeleteStorageVolume(int id)
    {
        await this.Post("Settings/StorageSpaceVolumes/DeleteStorageVolume", id);
    }

    public async Task DeleteStorageVolume(int id, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/StorageSpaceVolumes/DeleteStorageVolume", id, cancellationToken, timeout);
    }

    /// <summary>
    /// serviceId and volumes become properties of an anonymous object whose member names come from
    /// the parameter names, so renaming either parameter changes the request payload.
    /// </summary>
    public async Task ImportStorageVolumes(int serviceId, VolumeUi[] volumes)
    {
        await this.Post("Settings/StorageSpaceVolumes/ImportStorageVolumes", new { serviceId, volumes });
    }

    public async Task ImportStorageVolumes(int serviceId, VolumeUi[] volumes, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/StorageSpaceVolumes/ImportStorageVolumes", new { serviceId, volumes }, cancellationToken, timeout);
    }
}
