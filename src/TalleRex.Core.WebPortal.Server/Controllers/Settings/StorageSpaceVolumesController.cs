/*
 * Forwards administrator requests about storage volumes to the ElraLia proxy and turns its results
 * into UI objects through WebMapper. Every operation that changes data checks the returned result.
 * On failure it throws an ApiException carrying the first error code, or a fixed fallback text
 * when there is none. Reads of a single volume make a second call, through the Servers proxy, to
 * add the service name. Saving first loads the stored volume, so that only a changed name or
 * changed sizes lead to calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// Administrator API for storage volumes: paging, create, rename and resize, delete, import, and
/// tier, direct and parity reports.
/// </summary>
[ApiController]
[Authorize]
[Route("api/Settings/[controller]/[action]")]
public sealed class StorageSpaceVolumesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IProxyProvider proxyProvider)
    : ControllerBaseExt(proxies, authorizedUser), IStorageSpaceVolumesController
{
    /// <summary>
    /// Fallback message for a failed result whose ErrorCodes list is empty.
    /// </summary>
    private const string _somethingWentWrongText = "Something went wrong.";
    /// <summary>
    /// Every call in this controller goes through this provider, not the proxies instance handed to
    /// the base class.
    /// </summary>
    private readonly IProxyProvider _proxyProvider = proxyProvider;

    public async Task<StorageVolumeUi> GetStorageVolumeById(int id)
    {
        var volume = await _proxyProvider.ElraLia.GetStorageVolumeByIdAsync(id);

        // The mapped volume has no service name, so GetServiceName fills it from the volume's
        // ServiceId, which costs one more server call.
        var result = WebMapper.ToStorageVolumeUi(volume);
        // Throws NullReferenceException if no volume has this id, since both the volume and the
        // mapped result are dereferenced.
        result!.ServiceName = await GetServiceName(volume!.ServiceId);

        return result;
    }

    public async Task<TablePagedDataUi<StorageVolumeUi>>
        GetStorageVolumePaged(StorageVolumesTableFilter filter)
    {
        if (filter == null) throw new ArgumentNullException(nameof(filter));

        // A null FilterColumn or OrderBy falls back to "Name". The first row to fetch is derived
        // from the filter by TablePagedFilterHelper.StartRow.
        var storageVolumesPaged = await _proxyProvider.ElraLia.GetStorageVolumesPagedAsync(
                filter.FilterColumn ?? "Name",
                filter.FilterValue,
                filter.OrderBy ?? "Name",
                TablePagedFilterHelper.StartRow(filter),
                filter.PageSize,
                true
            );

        // Only the rows of the requested page are mapped. Total below is the server's full record
        // count, so it can exceed the length of Data.
        var volumes = storageVolumesPaged.Volumes.ToArray(WebMapper.ToStorageVolumeUi);

        return new TablePagedDataUi<StorageVolumeUi>
        {
            Data = volumes,
            Total = storageVolumesPaged.RecordsCount
        };
    }

    public async Task<VolumeUi[]> GetStorageVolumeForImport(int serviceId)
    {
         var volumes = await _proxyProvider.ElraLia.GetStorageVolumeForImportAsync(serviceId);
         // The FileSystemLabel of each returned volume is the value that ImportStorageVolumes
         // later sends back to the server.
         return volumes.ToArray(WebMapper.ToVolumeUi);
    }

    public async Task<ServiceInfoUi[]> GetStorageVolumesSupportedServices()
    {
        var services = await _proxyProvider.ElraLia.GetStorageVolumesSupportedServicesAsync();
        return services.ToArray(WebMapper.ToServiceInfoUi);
    }

    public async Task<StorageSpaceDirectInfoUi> GetStorageSpaceDirectInfo(int serviceId)
    {
        var info = await _proxyProvider.ElraLia.GetStorageSpaceDirectInfoAsync(serviceId);
        return WebMapper.ToStorageSpaceDirectInfoUi(info);
    }

    public async Task<StorageTiersInfoUi> GetStorageTiersInfo(int serviceId)
    {
        var info = await _proxyProvider.ElraLia.GetStorageTiersInfoAsync(serviceId);
        return WebMapper.ToStorageTiersInfoUi(info);
    }

    public async Task<bool> IsParityResiliencySupported(int serviceId)
    {
        // The server's answer is returned unchanged.
        var isSupported = await _proxyProvider.ElraLia.IsParityResiliencySupportedAsync(serviceId);
        return isSupported;
    }

    public async Task SaveStorageVolume(StorageVolumeUi storageVolume)
    {
        if (storageVolume == null) throw new ArgumentNullException(nameof(storageVolume));

        // The stored copy is the baseline for the comparisons below. If neither the name nor
        // either size differs, no further call is made and the method returns without error.
        var volume = await _proxyProvider.ElraLia.GetStorageVolumeByIdAsync(storageVolume.Id);
        if (volume == null)
        {
            // The message passed as the parameter name becomes the parameter name of the
            // exception.
            throw new ArgumentNullException($"Can't find the volume by id {storageVolume.Id}.");
        }

        // Rename runs before resize; if resize then fails, the new name has already been applied
        // and is not rolled back.
        if (volume.Name != storageVolume.Name)
        {
            // The volume is renamed by the stored Id, with the new name taken from the request.
            var renameResult = await _proxyProvider.ElraLia.RenameStorageVolumeAsync(volume.Id, storageVolume.Name);
            if (!renameResult.IsSuccess)
            {
                throw new ApiException(renameResult.ErrorCodes.FirstOrDefault() ?? _somethingWentWrongText);
            }
        }

        // A change to either size sends both sizes in one resize call, performance first and
        // capacity second.
        if (volume.SizeBytesCapacity != storageVolume.SizeBytesCapacity ||
            volume.SizeBytesPerformance != storageVolume.SizeBytesPerformance)
        {
            // For example, if only the performance size changes from 100 to 200 bytes, the call
            // still sends the unchanged capacity size alongside 200.
            var resizeResult = await _proxyProvider.ElraLia.ResizeStorageVolumeAsync(volume.Id, storageVolume.SizeBytesPerformance, storageVolume.SizeBytesCapacity);

            if (!resizeResult.IsSuccess)
            {
                throw new ApiException(resizeResult.ErrorCodes.FirstOrDefault() ?? _somethingWentWrongText);
            }
        }
    }

    public async Task CreateStorageVolume(StorageVolumeUi storageVolume)
    {
        if (storageVolume == null) throw new ArgumentNullException(nameof(storageVolume));

        // Only the name, service, file system and the two sizes are copied from the request. Its
        // Id and any other fields are not sent. FileSystem is converted to the provider's enum by
        // MapEnum.
        var volume = new TalleRex.EnterpriseServer.Base.StorageSpaces.StorageVolume
        {
            Name = storageVolume.Name,
            ServiceId = storageVolume.ServiceId,
            FileSystem = WebMapper.MapEnum<TalleRex.Providers.Base.HostedSolution.ElraLia.S2D.VolumeFileSystem>(storageVolume.FileSystem),
            SizeBytesCapacity = storageVolume.SizeBytesCapacity,
            SizeBytesPerformance = storageVolume.SizeBytesPerformance,
        };

        var result = await _proxyProvider.ElraLia.CreateStorageVolumeAsync(volume);
        if (!result.IsSuccess)
        {
            throw new ApiException(result.ErrorCodes.FirstOrDefault() ?? _somethingWentWrongText);
        }
    }

    public async Task DeleteStorageVolume(int id)
    {
        // Deletion is identified by id alone. A failed result becomes an ApiException with the
        // same fallback text.
        var result = await _proxyProvider.ElraLia.RemoveStorageVolumeAsync(id);

        if (!result.IsSuccess)
        {
            throw new ApiException(result.ErrorCodes.FirstOrDefault() ?? _somethingWentWrongText);
        }
    }

    public async Task ImportStorageVolumes(int serviceId, VolumeUi[] volumes)
    {
        // Volumes are matched for import only by FileSystemLabel; a null array throws here before
        // any server call.
        var volumeLabels = volumes.Select(x => x.FileSystemLabel).ToArray();

        // The labels are sent in the same order as the volumes array.
        var result = await _proxyProvider.ElraLia.ImportStorageVolumesAsync(serviceId, volumeLabels);

        if (!result.IsSuccess)
        {
            throw new ApiException(result.ErrorCodes.FirstOrDefault() ?? _somethingWentWrongText);
        }
    }

    private async Task<string> GetServiceName(int serviceId)
    {
        var service = await _proxyProvider.Servers.GetServiceInfoAsync(serviceId);
        // A missing service, or one without a name, gives an empty string rather than null.
        return service?.ServiceName ?? string.Empty;
    }
}
