namespace TalleRex.Core.WebPortal.Controllers.Web
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's FileManagerController, called by the client through its proxy.
    /// </summary>
    public interface IFileManagerController
    {
        Task<SystemFileUi[]> GetFiles(int packageId, string path);

        Task<SystemFileUi[]> GetFilesPaged(int packageId, string path, int startRows, int maxRows);

        Task<int> GetFilesPagedCount(int packageId, string path);

        Task CreateFile(int packageId, string path);

        Task CreateFileWithContent(int packageId, string path, string content);

        Task CreateFolder(int packageId, string path);

        Task CreateAccessDatabase(int packageId, string path);

        Task Delete(int packageId, string[] paths);

        Task Rename(int packageId, string oldPath, string newPath);

        Task Move(int packageId, string[] files, string path);

        Task Copy(int packageId, string file, string path);

        Task Zip(int packageId, string[] files, string path);

        Task Unzip(int packageId, string[] files);

        Task AppendFileBinaryChunk(int packageId, string path, byte[] chunk);

        Task<string> GetFileBinaryContentUsingEncoding(int packageId, string path, string encoding);

        Task<FileEditContentUi> GetFileContentForEdit(int packageId, string path);

        Task UpdateFileBinaryContentUsingEncoding(int packageId, string path, string content, string encoding);

        Task<UserPermissionUi[]> GetFilePermissions(int packageId, string path);

        Task SetPermissions(int packageId, string path, UserPermissionUi[] permissions, bool resetChildPermissions);

        Task<QuotaValueInfoUi> GetDiskSpaceQuota(int packageId);

        Task CalculateDiskSpace(int packageId);

        Task<bool> IsScheduleEnabled(int packageId, string name);

        Task ApplyEnableHardQuotaFeature(int packageId);
    }
}
