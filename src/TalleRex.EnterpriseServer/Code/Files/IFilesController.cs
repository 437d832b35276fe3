using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Code.Files;

/// <summary>
/// Service that esFilesController passes its calls to; the Enterprise Server's business logic implements it.
/// Paths are relative to the package's home folder; the int results are 0 (or a count) on success and a negative
/// BusinessErrorCodes value on failure.
/// </summary>
public interface IFilesController
{
    List<SystemFile> GetFiles(int packageId, string path, bool includeFiles);

    List<SystemFile> GetFilesPaged(int packageId, string path, int startRow, int maximumRows);

    int GetFilesPagedCount(int packageId, string path);

    int GetFilesCountRecursive(int packageId);

    List<SystemFileData> GetFilesByPaths(int packageId, string[] paths);

    byte[] GetFileBinaryContent(int packageId, string path);

    byte[] GetFileBinaryContentUsingEncoding(int packageId, string path, string encoding);

    byte[] GetFileBinaryChunk(int packageId, string path, int offset, int length);

    int CreateFile(int packageId, string path);

    int UpdateFileBinaryContent(int packageId, string path, byte[] content);

    int UpdateFileBinaryContentUsingEncoding(int packageId, string path, byte[] content, string encoding);

    int AppendFileBinaryChunk(int packageId, string path, byte[] chunk);

    int CreateFolder(int packageId, string path);

    int CreateAccessDatabase(int packageId, string databasePath);

    int DeleteFiles(int packageId, string[] files);

    int RenameFile(int packageId, string oldPath, string newPath);

    int MoveFiles(int packageId, string[] files, string destFolder);

    int CopyFiles(int packageId, string[] files, string destFolder);

    int CleanDirectory(int packageId, string path, bool recursive);

    void ZipFilesTask(int packageId, string[] files, string archivePath);

    void UnzipFilesTask(int packageId, string[] files);

    UserPermission[] GetFilePermissions(int packageId, string path);

    int SetFilePermissions(int packageId, string path, UserPermission[] users, bool resetChildPermissions);

    int CalculatePackageDiskspace(int packageId);

    int ApplyEnableHardQuotaFeature(int packageId);
}
