/*
 * Serves GET requests under /files straight from the files folder in the web root.
 * ResolveUnderFilesRoot first maps the request path to a physical path that must stay inside that
 * folder; a path it refuses gets 404 and a warning. A file that exists is streamed with a content
 * type guessed from its extension, its length, a one-hour public cache header and its last write
 * time. Non-GET requests, other paths, missing files and read errors before the response starts
 * all go on to the next middleware.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Hosting;

namespace TalleRex.Core.WebDavPortal.Server.Middlewares
{
    public class FileTransferRequestMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<FileTransferRequestMiddleware> _logger;
        /// <summary>
        /// Maps file extensions to MIME types; built once per middleware instance and reused for
        /// every request.
        /// </summary>
        private readonly FileExtensionContentTypeProvider _contentTypeProvider;

        public FileTransferRequestMiddleware(RequestDelegate next, ILogger<FileTransferRequestMiddleware> logger)
        {
            _next = next;
            _logger = logger;
            _contentTypeProvider = new FileExtensionContentTypeProvider();
        }

        public async Task Invoke(HttpContext context)
        {
            if (context.Request.Method == HttpMethods.Get)
            {
                // subPath receives the remainder after /files with its leading slash, so
                // /files/docs/a.pdf gives /docs/a.pdf; /files alone gives an empty remainder and
                // falls through.
                if (context.Request.Path.StartsWithSegments("/files", out var subPath))
                {
                    string filePath = subPath.Value;
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        var env = context.RequestServices.GetRequiredService<IWebHostEnvironment>();
                        var filesRoot = Path.Combine(env.WebRootPath, "files");
                        string physicalPath = ResolveUnderFilesRoot(filesRoot, filePath);
                        if (physicalPath == null)
                        {
                            _logger.LogWarning("Refused a /files/ request for a path outside the files folder (from {RemoteIp})", context.Connection.RemoteIpAddress);
                            context.Response.StatusCode = StatusCodes.Status404NotFound;
                            return;
                        }
                        // A valid path with no file behind it is not answered here; the next
                        // middleware decides.
                        if (File.Exists(physicalPath))
                        {
                            try
                            {
                                // Extensions the provider does not know are sent as generic
                                // binary.
                                if (!_contentTypeProvider.TryGetContentType(physicalPath, out string contentType))
                                    contentType = "application/octet-stream";

                                var fileInfo = new FileInfo(physicalPath);
                                context.Response.ContentType = contentType;
                                context.Response.ContentLength = fileInfo.Length;

                                context.Response.Headers[HeaderNames.CacheControl] = "public, max-age=3600";
                                // The "R" format writes the RFC 1123 date form that HTTP date
                                // headers use.
                                context.Response.Headers[HeaderNames.LastModified] = fileInfo.LastWriteTimeUtc.ToString("R");

                                // An 81920-byte buffer with asynchronous I/O; FileShare.Read lets
                                // other readers open the file at the same time.
                                await using var fs = new FileStream(physicalPath, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, useAsync: true);
                                await fs.CopyToAsync(context.Response.Body);
                                return;
                            }
                            catch (Exception ex)
                            {
                                // After logging, the response is reset and execution falls through to the
                                // next middleware; a response already started is aborted instead.
                                _logger.LogError(ex, "Error serving file: {FilePath}", filePath);
                                if (context.Response.HasStarted)
                                {
                                    context.Abort();
                                    return;
                                }
                                context.Response.Clear();
                            }
                        }
                    }
                }
            }
            await _next(context);
        }

        /// <summary>
        /// Returns the full physical path for a requested path, or null when the path is blank,
        /// holds ':', '\\' or a control character, starts with two slashes, has an empty, '.' or
        /// '..' segment, or resolves outside the root. Example: "/docs/a.pdf" passes every check
        /// and becomes root plus docs/a.pdf, while "/docs//a.pdf" fails on its empty segment.
        /// </summary>
        public static string ResolveUnderFilesRoot(string filesRoot, string requested)
        {
            if (string.IsNullOrWhiteSpace(requested))
                return null;
            // Strip a single leading slash; a second one is rejected below.
            string relative = requested.StartsWith('/')
                ? requested.Substring(1)
                : requested;
            if (relative.Length == 0)
                return null;
            // Drive letters and back-slashes are never accepted inside a files/ request.
            if (relative.Contains(':') || relative.Contains('\\'))
                return null;
            if (relative.StartsWith('/'))
                return null;
            // Reject control characters before the '.' / '..' segment check below.
            foreach (char c in relative)
            {
                if (char.IsControl(c))
                    return null;
            }
            // Catches any form the host platform treats as rooted that the character checks above
            // did not already reject.
            if (Path.IsPathRooted(relative))
                return null;
            // Reject `.` / `..` segments and empty path elements outright.
            foreach (var segment in relative.Split('/'))
            {
                if (segment == ".." || segment == "." || segment.Length == 0)
                    return null;
            }
            string root = Path.GetFullPath(filesRoot);
            // The trailing separator keeps a sibling folder such as files2 from passing the prefix
            // test against files.
            string rootWithSep = root.EndsWith(Path.DirectorySeparatorChar)
                ? root
                : root + Path.DirectorySeparatorChar;
            // GetFullPath normalizes the combined path, so the prefix test compares the final
            // location, not the raw text.
            string combined = Path.GetFullPath(Path.Combine(root, relative));
            // The comparison ignores case, so a root differing from the result only in letter case
            // still matches.
            if (!combined.StartsWith(rootWithSep, StringComparison.OrdinalIgnoreCase))
                return null;
            return combined;
        }
    }
}
