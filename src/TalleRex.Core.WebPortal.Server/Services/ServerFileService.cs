/*
 * Writes byte arrays to disk, at an absolute path or under the web root; TrySaveFileInWwwroot
 * locates or creates the root folder and defers to TrySaveFile, which returns success or the
 * caught exception in a FileSaveResult instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;

namespace TalleRex.Core.WebPortal.Server.Services;

public class ServerFileService
{
    private readonly IWebHostEnvironment _environment;

    public ServerFileService(IWebHostEnvironment environment)
    {
        _environment = environment;
    }

    public class FileSaveResult
    {
        public FileSaveResult(bool success, string path, Exception exception)
        {
            Success = success;
            Path = path;
            Exception = exception;
        }

        public bool Success { get; set; }
        public string Path { get; set; }
        public Exception Exception { get; set; }
    }

    public async Task<FileSaveResult> TrySaveFileInWwwroot(string relativePath, byte[] data)
    {
        var indexHtmlFile = _environment.WebRootFileProvider.GetDirectoryContents("")
            .FirstOrDefault(x => x.Name.Equals("index.html", StringComparison.OrdinalIgnoreCase));
        // The root comes from cutting the file name and its separator off index.html's physical
        // path, e.g. "/app/wwwroot/index.html" loses 11 characters to give "/app/wwwroot";
        // otherwise the current directory's wwwroot is used.
        var wwwrootPath = indexHtmlFile?.PhysicalPath?[..^(indexHtmlFile.Name.Length + 1)];
        if (wwwrootPath == null)
            wwwrootPath = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot");

        if (!Directory.Exists(wwwrootPath))
            Directory.CreateDirectory(wwwrootPath);

        // Only the root folder is created, so a relativePath naming a missing subfolder fails and
        // the error comes back in the result.
        var filePath = Path.Combine(wwwrootPath, relativePath);
        var result = await TrySaveFile(filePath, data);
        return result;
    }

    public async Task<FileSaveResult> TrySaveFile(string absolutePath, byte[] data)
    {
        var result = new FileSaveResult(false, absolutePath, null);
        try
        {
            await using FileStream sourceStream = new FileStream(absolutePath,
                FileMode.Create, FileAccess.Write, FileShare.Write, 4096, useAsync: true);
            await sourceStream.WriteAsync(data);
            result.Success = true;
        }
        catch (Exception ex)
        {
            result.Exception = ex;
        }

        return result;
    }
}
