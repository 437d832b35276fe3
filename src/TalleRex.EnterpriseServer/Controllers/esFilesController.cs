using TalleRex.EnterpriseServer.Code.Files;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esFiles: holds the service that esFiles hands it and passes each call on to the service that
/// does the work, with the arguments as given.
/// </summary>
public class esFilesController
{
    private readonly IFilesController _filesController;

    public esFilesController(IFilesController filesController)
    {
        _filesController = filesController;
    }

    public List<SystemFile> GetFiles(int packageId, string path, bool includeFiles) => _filesController.GetFiles(packageId, path, includeFiles);

    public List<SystemFile> GetFilesPaged(int packageId, string path, int startRow, int maximumRows) => _filesController.GetFilesPaged(packageId, path, startRow, maximumRows);

    public int GetFilesPagedCount(int packageId, string path) => _filesController.GetFilesPagedCount(packageId, path);

    public int GetFilesCountRecursive(int packageId) => _filesController.GetFilesCountRecursive(packageId);

    public List<SystemFileData> GetFilesByPaths(int packageId, string[] paths) => _filesController.GetFilesByPaths(packageId, paths);

    public byte[] GetFileBinaryContent(int packageId, string path) => _filesController.GetFileBinaryContent(packageId, path);

    public byte[] GetFileBinaryContentUsingEncoding(int packageId, string path, string encoding) => _filesController.GetFileBinaryContentUsingEncoding(packageId, path, encoding);

    public byte[] GetFileBinaryChunk(int packageId, string path, int offset, int length) => _filesController.GetFileBinaryChunk(packageId, path, offset, length);

    public int CreateFile(int packageId, string path) => _filesController.CreateFile(packageId, path);

    public int UpdateFileBinaryContent(int packageId, string path, byte[] content) => _filesController.UpdateFileBinaryContent(packageId, path, content);

    public int UpdateFileBinaryContentUsingEncoding(int packageId, string path, byte[] content, string encoding) => _filesController.UpdateFileBinaryContentUsingEncoding(packageId, path, content, encoding);

    public int AppendFileBinaryChunk(int packageId, string path, byte[] chunk) => _filesController.AppendFileBinaryChunk(packageId, path, chunk);

    public int CreateFolder(int packageId, string path) => _filesController.CreateFolder(packageId, path);

    public int CreateAccessDatabase(int packageId, string databasePath) => _filesController.CreateAccessDatabase(packageId, databasePath);

    public int DeleteFiles(int packageId, string[] files) => _filesController.DeleteFiles(packageId, files);

    public int RenameFile(int packageId, string oldPath, string newPath) => _filesController.RenameFile(packageId, oldPath, newPath);

    public int MoveFiles(int packageId, string[] files, string destFolder) => _filesController.MoveFiles(packageId, files, destFolder);

    public int CopyFiles(int packageId, string[] files, string destFolder) => _filesController.CopyFiles(packageId, files, destFolder);

    public int CleanDirectory(int packageId, string path, bool recursive) => _filesController.CleanDirectory(packageId, path, recursive);

    public void ZipFilesTask(int packageId, string[] files, string archivePath) => _filesController.ZipFilesTask(packageId, files, archivePath);

    public void UnzipFilesTask(int packageId, string[] files) => _filesController.UnzipFilesTask(packageId, files);

    public UserPermission[] GetFilePermissions(int packageId, string path) => _filesController.GetFilePermissions(packageId, path);

    public int SetFilePermissions(int packageId, string path, UserPermission[] users, bool resetChildPermissions) => _filesController.SetFilePermissions(packageId, path, users, resetChildPermissions);

    public int CalculatePackageDiskspace(int packageId) => _filesController.CalculatePackageDiskspace(packageId);

    public int ApplyEnableHardQuotaFeature(int packageId) => _filesController.ApplyEnableHardQuotaFeature(packageId);
}
