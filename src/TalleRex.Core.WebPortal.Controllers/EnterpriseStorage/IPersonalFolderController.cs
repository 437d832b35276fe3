namespace TalleRex.Core.WebPortal.Controllers.EnterpriseStorage
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

    /// <summary>
    /// Actions of the WebPortal server's PersonalFolderController, called by the client through its proxy.
    /// </summary>
    public interface IPersonalFolderController
    {
        Task SetFolderAsPersonal(int orgItemId, int accountId, PersonalFolderBindExistingModel model);

        Task<string[]> GetExistingFolders(int orgItemId);

        Task<PersonalFolderUi> GetPersonalFolder(int orgItemId, int accountId);

        Task AddPersonalFolder(int orgItemId, int packageId, int accountId, PersonalFolderCreationModel model);

        Task UpdatePersonalFolder(int orgItemId, int packageId, PersonalFolderUi model);

        Task MakeShared(int orgItemId, int packageId, int accountId);

        Task DeleteFolder(int orgItemId, int accountId, bool delete);

        Task FixFolderPermissions(int orgItemId, int accountId);

        Task<UserSharedFolders> GetSharedFolders(int orgItemId, int accountId);

        Task RemoveSharedFolderAccess(int orgItemId, int accountId, string folderName);

        Task AddSharedFolderAccess(int orgItemId, int accountId, string folderName, bool allowWrite);

        Task<TablePagedDataUi<PersonalFolderRow>> GetPersonalFolders(EnterpriseStorageFoldersFilter filter);

        Task<bool> IsPersonalFolderMissingInFileSystem(int accountId);
    }
}
