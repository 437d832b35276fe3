namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

    /// <summary>
    /// Actions of the WebPortal server's StorageSpaceVolumesController, called by the client through its proxy.
    /// </summary>
    public interface IStorageSpaceVolumesController
    {
        Task<StorageVolumeUi> GetStorageVolumeById(int id);

        Task<TablePagedDataUi<StorageVolumeUi>> GetStorageVolumePaged(StorageVolumesTableFilter filter);

        Task<VolumeUi[]> GetStorageVolumeForImport(int serviceId);

        Task<ServiceInfoUi[]> GetStorageVolumesSupportedServices();

        Task<StorageSpaceDirectInfoUi?> GetStorageSpaceDirectInfo(int serviceId);

        Task<StorageTiersInfoUi> GetStorageTiersInfo(int serviceId);

        Task<bool> IsParityResiliencySupported(int serviceId);

        Task SaveStorageVolume(StorageVolumeUi storageVolume);

        Task CreateStorageVolume(StorageVolumeUi storageVolume);

        Task DeleteStorageVolume(int id);

        Task ImportStorageVolumes(int serviceId, VolumeUi[] volumes);
    }
}
