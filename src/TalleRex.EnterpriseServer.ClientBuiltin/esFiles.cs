using TalleRex.EnterpriseServer.Code.Files;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// API wrapper to work with the files and folders of packages. Each synchronous controller call runs on a
    /// thread-pool thread through Task.Run.
    /// </summary>
    public class esFiles
    {
        private readonly esFilesController _base;

        /// <summary>
        /// Initialize object
        /// </summary>
        /// <param name="filesController">Instance of IFilesController</param>
        public esFiles(IFilesController filesController)
        {
            // The controller is built once per wrapper instance, so every call on this object goes
            // through the same controller and the injected IFilesController.
            _base = new esFilesController(filesController);
        }

        public async Task<SystemFile[]> GetFilesAsync(int packageId, string path, bool includeFiles)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetFiles(packageId, path, includeFiles))).ToArray();
        }

        public async Task<SystemFile[]> GetFilesPagedAsync(int packageId, string path, int startRow, int maximumRows)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetFilesPaged(packageId, path, startRow, maximumRows))).ToArray();
        }

        public async Task<int> GetFilesPagedCountAsync(int packageId, string path)
        {
            return await Task.Run(() => _base.GetFilesPagedCount(packageId, path));
        }

        public async Task<int> GetFilesCountRecursiveAsync(int packageId)
        {
            return await Task.Run(() => _base.GetFilesCountRecursive(packageId));
        }

        public async Task<SystemFileData[]> GetFilesByPathsAsync(int packageId, string[] paths)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetFilesByPaths(packageId, paths))).ToArray();
        }

        public async Task<byte[]> GetFileBinaryContentAsync(int packageId, string path)
        {
            return await Task.Run(() => _base.GetFileBinaryContent(packageId, path));
        }

        public async Task<byte[]> GetFileBinaryContentUsingEncodingAsync(int packageId, string path, string encoding)
        {
            return await Task.Run(() => _base.GetFileBinaryContentUsingEncoding(packageId, path, encoding));
        }

        public async Task<byte[]> GetFileBinaryChunkAsync(int packageId, string path, int offset, int length)
        {
            return await Task.Run(() => _base.GetFileBinaryChunk(packageId, path, offset, length));
        }

        public async Task<int> CreateFileAsync(int packageId, string path)
        {
            return await Task.Run(() => _base.CreateFile(packageId, path));
        }

        public async Task<int> UpdateFileBinaryContentAsync(int packageId, string path, byte[] content)
        {
            return await Task.Run(() => _base.UpdateFileBinaryContent(packageId, path, content));
        }

        public async Task<int> UpdateFileBinaryContentUsingEncodingAsync(int packageId, string path, byte[] content, string encoding)
        {
            return await Task.Run(() => _base.UpdateFileBinaryContentUsingEncoding(packageId, path, content, encoding));
        }

        public async Task<int> AppendFileBinaryChunkAsync(int packageId, string path, byte[] chunk)
        {
            return await Task.Run(() => _base.AppendFileBinaryChunk(packageId, path, chunk));
        }

        public async Task<int> CreateFolderAsync(int packageId, string path)
        {
            return await Task.Run(() => _base.CreateFolder(packageId, path));
        }

        public async Task<int> CreateAccessDatabaseAsync(int packageId, string databasePath)
        {
            return await Task.Run(() => _base.CreateAccessDatabase(packageId, databasePath));
        }

        public async Task<int> DeleteFilesAsync(int packageId, string[] files)
        {
            return await Task.Run(() => _base.DeleteFiles(packageId, files));
        }

        public async Task<int> RenameFileAsync(int packageId, string oldPath, string newPath)
        {
            return await Task.Run(() => _base.RenameFile(packageId, oldPath, newPath));
        }

        public async Task<int> MoveFilesAsync(int packageId, string[] files, string destFolder)
        {
            return await Task.Run(() => _base.MoveFiles(packageId, files, destFolder));
        }

        public async Task<int> CopyFilesAsync(int packageId, string[] files, string destFolder)
        {
            return await Task.Run(() => _base.CopyFiles(packageId, files, destFolder));
        }

        public async Task<int> CleanDirectoryAsync(int packageId, string path, bool recursive)
        {
            return await Task.Run(() => _base.CleanDirectory(packageId, path, recursive));
        }

        public async Task ZipFilesTaskAsync(int packageId, string[] files, string archivePath)
        {
            await Task.Run(() => _base.ZipFilesTask(packageId, files, archivePath));
        }

        public async Task UnzipFilesTaskAsync(int packageId, string[] files)
        {
            await Task.Run(() => _base.UnzipFilesTask(packageId, files));
        }

        public async Task<UserPermission[]> GetFilePermissionsAsync(int packageId, string path)
        {
            return await Task.Run(() => _base.GetFilePermissions(packageId, path));
        }

        public async Task<int> SetFilePermissionsAsync(int packageId, string path, UserPermission[] users, bool resetChildPermissions)
        {
            return await Task.Run(() => _base.SetFilePermissions(packageId, path, users, resetChildPermissions));
        }

        public async Task<int> CalculatePackageDiskspaceAsync(int packageId)
        {
            return await Task.Run(() => _base.CalculatePackageDiskspace(packageId));
        }

        public async Task<int> ApplyEnableHardQuotaFeatureAsync(int packageId)
        {
            return await Task.Run(() => _base.ApplyEnableHardQuotaFeature(packageId));
        }
    }
}
