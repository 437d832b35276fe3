namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
    using TalleRex.Core.WebPortal.Dto.StorageSpace;

    /// <summary>
    /// Actions of the WebPortal server's StorageSpacesController, called by the client through its proxy.
    /// </summary>
    public interface IStorageSpacesController
    {
        Task<StorageSpaceUi> GetStorageSpaceById(int id);

        Task<TablePagedDataUi<StorageSpaceUi>> GetStorageSpacePaged(StorageSpacesTableFilter filter);

        Task<IList<FolderNode>> GetStorageFolders(int serviceId, string path);

        Task<IList<FolderNode>> GetDriveLetters(int serviceId, string fullPath);

        Task<IEnumerable<ServiceInfoUi>> GetStorageSpaceServicesByGroupId();

        Task<int> SaveStorageSpace(StorageSpaceUi model);

        Task DeleteStorageSpace(int id);
    }
}
