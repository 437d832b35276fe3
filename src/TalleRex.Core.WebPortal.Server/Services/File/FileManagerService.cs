/*
 * Clears a directory inside a hosting package by handing the files proxy a path trimmed to that
 * directory.
 */
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Services.File;

public class FileManagerService : IScopedService
{
    private IProxyProvider _proxyProvider;

    public FileManagerService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }
    public async Task CleanDirectory(int packageId, string directory, string fileName)
    {
        var path = $"\\{directory}\\{fileName}";
        // Keeps text up to the end of directory's first occurrence; directory logs with file a.txt
        // turns \logs\a.txt into \logs.
        path = path.Substring(0, path.IndexOf(directory) + directory.Length);
        await _proxyProvider.Files.CleanDirectoryAsync(packageId, path, true);
    }
}
