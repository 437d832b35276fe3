/*
 * Turns each operating-system operation (files and folders, archives, links, permissions and
 * quotas, DSNs, sessions, processes, services, event logs, hosts entries, proxy settings, running
 * a program) into a POST request made through members inherited from ServiceProxy. Every operation
 * exists as a synchronous and an asynchronous method that share one route string and one payload
 * shape. The route "OperatingSystem/<name>" is passed to EnviromentHelper.GetUri, and the
 * resulting URI goes to SendPostRequestAsync with a body that is a single value, an anonymous
 * object built from the parameters, or an empty object. Each method throws whatever GetException
 * returns when IsSuccess is false; otherwise it returns Data for generic responses and nothing for
 * plain ones. The class declares no fields of its own, so instances carry no per-call state here.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Core;
using TalleRex.Providers.Base.OS;
using System;
using Models = TalleRex.Base.BaseProxy.Base.Models;

namespace TalleRex.Core.Server.Client
{
    public class OperatingSystemProxy : ServiceProxy
    {
        /// <summary>
        /// Sends an empty anonymous object because the operation takes no arguments. The result is
        /// a plain ApiResponse, so a normal return carries no value and a failure is thrown.
        /// </summary>
        public void RebootSystem()
        {
            // RunSync is given a lambda rather than a started task, so the request only begins
            // when RunSync invokes that lambda.
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/RebootSystem"), new { }));
            // The exception comes from the response itself, so the thrown type is whatever
            // GetException builds. That is the same in every method of this class.
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaits the same request as RebootSystem instead of going through RunSync. Both must keep
        /// the identical route string, or the two entry points would reach different endpoints.
        /// </summary>
        public async System.Threading.Tasks.Task RebootSystemAsync()
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/RebootSystem"), new { });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Carries no data in either direction. Returning normally is the only sign of success, and
        /// a failure flagged by the response is rethrown through GetException.
        /// </summary>
        public void AuthenticationCheck()
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/AuthenticationCheck"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of AuthenticationCheck with the same empty body and route; a failed check
        /// surfaces as a faulted task.
        /// </summary>
        public async System.Threading.Tasks.Task AuthenticationCheckAsync()
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/AuthenticationCheck"), new { });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Posts initialPath as a bare string body; in &lt;string, string&gt; the first type
        /// argument is the Data type and the second the body type. It returns the string found in
        /// Data, which comes from the response, not from anything computed here.
        /// </summary>
        public string CreatePackageFolder(string initialPath)
        {
            Models.ApiResponse<string> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, string>(this.EnviromentHelper.GetUri("OperatingSystem/CreatePackageFolder"), initialPath));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Same body, route and result type as CreatePackageFolder, awaited instead of passed to
        /// RunSync.
        /// </summary>
        public async System.Threading.Tasks.Task<string> CreatePackageFolderAsync(string initialPath)
        {
            Models.ApiResponse<string> response = await SendPostRequestAsync<string, string>(this.EnviromentHelper.GetUri("OperatingSystem/CreatePackageFolder"), initialPath);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Reads Data from an ApiResponse&lt;bool&gt;. A failed call throws instead of returning
        /// false, so false can only come from a successful response.
        /// </summary>
        public bool FileExists(string path)
        {
            Models.ApiResponse<bool> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, string>(this.EnviromentHelper.GetUri("OperatingSystem/FileExists"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Like FileExists, it separates a false answer from a failed request by throwing on the
        /// failure, here through the returned task.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> FileExistsAsync(string path)
        {
            Models.ApiResponse<bool> response = await SendPostRequestAsync<bool, string>(this.EnviromentHelper.GetUri("OperatingSystem/FileExists"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Same shape as FileExists; only the route string differs, so the two endpoints stay
        /// separate even for the same path.
        /// </summary>
        public bool DirectoryExists(string path)
        {
            Models.ApiResponse<bool> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, string>(this.EnviromentHelper.GetUri("OperatingSystem/DirectoryExists"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of DirectoryExists; a false result and an exception mean different things,
        /// as in the synchronous call.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> DirectoryExistsAsync(string path)
        {
            Models.ApiResponse<bool> response = await SendPostRequestAsync<bool, string>(this.EnviromentHelper.GetUri("OperatingSystem/DirectoryExists"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the single SystemFile held in Data. There is no null check here, so whatever
        /// Data holds on success reaches the caller unchanged.
        /// </summary>
        public SystemFile GetFile(string path)
        {
            Models.ApiResponse<SystemFile> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemFile, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFile"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetFile with the same bare-string body and route.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemFile> GetFileAsync(string path)
        {
            Models.ApiResponse<SystemFile> response = await SendPostRequestAsync<SystemFile, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFile"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the full array in one response. GetFilesPaged and GetFilesPagedCount take the
        /// same path plus paging values when the caller wants slices instead.
        /// </summary>
        public SystemFile[] GetFiles(string path)
        {
            Models.ApiResponse<SystemFile[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemFile[], string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFiles"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetFiles; the array comes back in one piece through the task result.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemFile[]> GetFilesAsync(string path)
        {
            Models.ApiResponse<SystemFile[]> response = await SendPostRequestAsync<SystemFile[], string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFiles"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Wraps path, startRows and maxRows in an anonymous object whose property names come from
        /// the parameter names, so renaming a parameter also renames that field in the payload.
        /// Both ints pass through unchecked, so zero, negative or very large values are left to the
        /// remote side.
        /// </summary>
        public SystemFile[] GetFilesPaged(string path, int startRows, int maxRows)
        {
            Models.ApiResponse<SystemFile[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesPaged"), new { path, startRows, maxRows }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Same three-field body as GetFilesPaged. The field names startRows and maxRows must match
        /// the synchronous version for both to reach the endpoint the same way.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemFile[]> GetFilesPagedAsync(string path, int startRows, int maxRows)
        {
            Models.ApiResponse<SystemFile[]> response = await SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesPaged"), new { path, startRows, maxRows });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Takes only the path, without the paging values, and returns an int. A caller paging with
        /// GetFilesPaged can work out the number of requests from it: a count of 120 at 50 per page
        /// gives ceiling(120 / 50) = 3 calls.
        /// </summary>
        public int GetFilesPagedCount(string path)
        {
            Models.ApiResponse<int> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesPagedCount"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetFilesPagedCount, useful for computing page totals before awaiting
        /// GetFilesPagedAsync.
        /// </summary>
        public async System.Threading.Tasks.Task<int> GetFilesPagedCountAsync(string path)
        {
            Models.ApiResponse<int> response = await SendPostRequestAsync<int, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesPagedCount"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends rootFolder and path as two separate fields instead of one combined path. How they
        /// relate is decided remotely, so both are forwarded exactly as given.
        /// </summary>
        public SystemFile[] GetDirectoriesRecursive(string rootFolder, string path)
        {
            Models.ApiResponse<SystemFile[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetDirectoriesRecursive"), new { rootFolder, path }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetDirectoriesRecursive with the same two-field body.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemFile[]> GetDirectoriesRecursiveAsync(string rootFolder, string path)
        {
            Models.ApiResponse<SystemFile[]> response = await SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetDirectoriesRecursive"), new { rootFolder, path });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Same rootFolder and path body as GetDirectoriesRecursive, sent to its own route, and it
        /// also returns SystemFile[].
        /// </summary>
        public SystemFile[] GetFilesRecursive(string rootFolder, string path)
        {
            Models.ApiResponse<SystemFile[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesRecursive"), new { rootFolder, path }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetFilesRecursive; the body object and route are identical.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemFile[]> GetFilesRecursiveAsync(string rootFolder, string path)
        {
            Models.ApiResponse<SystemFile[]> response = await SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesRecursive"), new { rootFolder, path });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Adds pattern as a third field. The pattern string is not parsed here, so its syntax is
        /// whatever the endpoint accepts.
        /// </summary>
        public SystemFile[] GetFilesRecursiveByPattern(string rootFolder, string path, string pattern)
        {
            Models.ApiResponse<SystemFile[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesRecursiveByPattern"), new { rootFolder, path, pattern }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetFilesRecursiveByPattern; the three field names must stay in step with
        /// the synchronous call.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemFile[]> GetFilesRecursiveByPatternAsync(string rootFolder, string path, string pattern)
        {
            Models.ApiResponse<SystemFile[]> response = await SendPostRequestAsync<SystemFile[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesRecursiveByPattern"), new { rootFolder, path, pattern });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the string array itself as the body and returns SystemFileData[], a different
        /// element type from the SystemFile arrays above. An empty array is sent as it is, with no
        /// local short-circuit.
        /// </summary>
        public SystemFileData[] GetFilesByPaths(string[] paths)
        {
            Models.ApiResponse<SystemFileData[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemFileData[], string[]>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesByPaths"), paths));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetFilesByPaths, with the same array body and result type.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemFileData[]> GetFilesByPathsAsync(string[] paths)
        {
            Models.ApiResponse<SystemFileData[]> response = await SendPostRequestAsync<SystemFileData[], string[]>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesByPaths"), paths);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Takes a single path and returns FileCheckResult[]. The other recursive listings instead
        /// take rootFolder and path and return SystemFile[].
        /// </summary>
        public FileCheckResult[] GetFilesAndDirectoriesRecursive(string path)
        {
            Models.ApiResponse<FileCheckResult[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<FileCheckResult[], string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesAndDirectoriesRecursive"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetFilesAndDirectoriesRecursive with the same bare-string body.
        /// </summary>
        public async System.Threading.Tasks.Task<FileCheckResult[]> GetFilesAndDirectoriesRecursiveAsync(string path)
        {
            Models.ApiResponse<FileCheckResult[]> response = await SendPostRequestAsync<FileCheckResult[], string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFilesAndDirectoriesRecursive"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends a whole CloudFilesReportItem together with maxDefinedLength in one anonymous
        /// object, and gets back an array of the same item type.
        /// </summary>
        public CloudFilesReportItem[] FindErrorsInFolder(CloudFilesReportItem folder, int maxDefinedLength)
        {
            Models.ApiResponse<CloudFilesReportItem[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<CloudFilesReportItem[], object>(this.EnviromentHelper.GetUri("OperatingSystem/FindErrorsInFolder"), new { folder, maxDefinedLength }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of FindErrorsInFolder; the report item is sent as-is under the field name
        /// folder.
        /// </summary>
        public async System.Threading.Tasks.Task<CloudFilesReportItem[]> FindErrorsInFolderAsync(CloudFilesReportItem folder, int maxDefinedLength)
        {
            Models.ApiResponse<CloudFilesReportItem[]> response = await SendPostRequestAsync<CloudFilesReportItem[], object>(this.EnviromentHelper.GetUri("OperatingSystem/FindErrorsInFolder"), new { folder, maxDefinedLength });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the entire file content as one byte array in Data, so the whole file travels in
        /// a single response; GetFileBinaryChunk reads a range instead.
        /// </summary>
        public byte[] GetFileBinaryContent(string path)
        {
            Models.ApiResponse<byte[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFileBinaryContent"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetFileBinaryContent; the full byte array is the task result.
        /// </summary>
        public async System.Threading.Tasks.Task<byte[]> GetFileBinaryContentAsync(string path)
        {
            Models.ApiResponse<byte[]> response = await SendPostRequestAsync<byte[], string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFileBinaryContent"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The encoding name goes as a plain string next to path. Nothing here checks that it names
        /// a valid encoding.
        /// </summary>
        public byte[] GetFileBinaryContentUsingEncoding(string path, string encoding)
        {
            Models.ApiResponse<byte[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFileBinaryContentUsingEncoding"), new { path, encoding }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetFileBinaryContentUsingEncoding, with the same path and encoding
        /// fields.
        /// </summary>
        public async System.Threading.Tasks.Task<byte[]> GetFileBinaryContentUsingEncodingAsync(string path, string encoding)
        {
            Models.ApiResponse<byte[]> response = await SendPostRequestAsync<byte[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFileBinaryContentUsingEncoding"), new { path, encoding });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// offset is a long and length an int, so a position past int.MaxValue (2,147,483,647),
        /// such as 3,000,000,000, can be requested while each chunk size stays within int range.
        /// Neither value is range-checked here.
        /// </summary>
        public byte[] GetFileBinaryChunk(string path, long offset, int length)
        {
            Models.ApiResponse<byte[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFileBinaryChunk"), new { path, offset, length }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetFileBinaryChunk; offset keeps its long type in the anonymous object,
        /// so large positions are not narrowed.
        /// </summary>
        public async System.Threading.Tasks.Task<byte[]> GetFileBinaryChunkAsync(string path, long offset, int length)
        {
            Models.ApiResponse<byte[]> response = await SendPostRequestAsync<byte[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetFileBinaryChunk"), new { path, offset, length });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the content as a string in Data. Text versus bytes is chosen by the route, not
        /// by any conversion in this class.
        /// </summary>
        public string GetFileTextContent(string path)
        {
            Models.ApiResponse<string> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFileTextContent"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetFileTextContent with the same bare-string path body.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetFileTextContentAsync(string path)
        {
            Models.ApiResponse<string> response = await SendPostRequestAsync<string, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFileTextContent"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the path as a bare string through the non-generic SendPostRequestAsync, so no
        /// result data is read back.
        /// </summary>
        public void CreateFile(string path)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CreateFile"), path));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of CreateFile; success is the task completing without an exception.
        /// </summary>
        public async System.Threading.Tasks.Task CreateFileAsync(string path)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CreateFile"), path);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Same bare-path body as CreateFile, sent to the directory route.
        /// </summary>
        public void CreateDirectory(string path)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CreateDirectory"), path));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of CreateDirectory with the same route.
        /// </summary>
        public async System.Threading.Tasks.Task CreateDirectoryAsync(string path)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CreateDirectory"), path);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Both DateTime values are sent as given. Their Kind (local, UTC or unspecified) is not
        /// converted here, so callers must pass timestamps in the form the endpoint expects.
        /// </summary>
        public void ChangeFileAttributes(string path, DateTime createdTime, DateTime changedTime)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ChangeFileAttributes"), new { path, createdTime, changedTime }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of ChangeFileAttributes; the field names path, createdTime and changedTime
        /// come from the parameters.
        /// </summary>
        public async System.Threading.Tasks.Task ChangeFileAttributesAsync(string path, DateTime createdTime, DateTime changedTime)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ChangeFileAttributes"), new { path, createdTime, changedTime });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Deletes one path per request. DeleteFiles covers many paths in a single request.
        /// </summary>
        public void DeleteFile(string path)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteFile"), path));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of DeleteFile with the same bare-string body.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteFileAsync(string path)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteFile"), path);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Sends the whole array of paths as the body in one request, rather than calling
        /// DeleteFile once per entry. Success or failure is reported for the request as a whole.
        /// </summary>
        public void DeleteFiles(string[] files)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteFiles"), files));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of DeleteFiles; the array becomes the entire body, with no wrapping object.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteFilesAsync(string[] files)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteFiles"), files);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Posts the directory array as the body, in the same way as DeleteFiles, to its own route.
        /// </summary>
        public void DeleteEmptyDirectories(string[] directories)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteEmptyDirectories"), directories));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of DeleteEmptyDirectories.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteEmptyDirectoriesAsync(string[] directories)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteEmptyDirectories"), directories);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Sends path and the complete byte array in one body under the field name content.
        /// AppendFileBinaryContent names its byte field chunk instead.
        /// </summary>
        public void UpdateFileBinaryContent(string path, byte[] content)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateFileBinaryContent"), new { path, content }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of UpdateFileBinaryContent; the whole array goes in a single request.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateFileBinaryContentAsync(string path, byte[] content)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateFileBinaryContent"), new { path, content });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Adds an encoding string to the path and content fields; the encoding is forwarded
        /// without validation.
        /// </summary>
        public void UpdateFileBinaryContentUsingEncoding(string path, byte[] content, string encoding)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateFileBinaryContentUsingEncoding"), new { path, content, encoding }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of UpdateFileBinaryContentUsingEncoding with the same three fields.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateFileBinaryContentUsingEncodingAsync(string path, byte[] content, string encoding)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateFileBinaryContentUsingEncoding"), new { path, content, encoding });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Each request carries only path and chunk, with no offset. Successive calls must
        /// therefore be made in the order the pieces belong, and waiting for each to finish keeps
        /// that order.
        /// </summary>
        public void AppendFileBinaryContent(string path, byte[] chunk)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/AppendFileBinaryContent"), new { path, chunk }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaiting each call before starting the next keeps the append order, because the body has
        /// no position field to reorder by.
        /// </summary>
        public async System.Threading.Tasks.Task AppendFileBinaryContentAsync(string path, byte[] chunk)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/AppendFileBinaryContent"), new { path, chunk });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Sends text content as a string field, the text counterpart of UpdateFileBinaryContent.
        /// </summary>
        public void UpdateFileTextContent(string path, string content)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateFileTextContent"), new { path, content }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of UpdateFileTextContent with path and content fields.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateFileTextContentAsync(string path, string content)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateFileTextContent"), new { path, content });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Sends sourcePath and destinationPath as two named fields taken from the parameter names;
        /// swapping the arguments swaps source and destination.
        /// </summary>
        public void MoveFile(string sourcePath, string destinationPath)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/MoveFile"), new { sourcePath, destinationPath }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of MoveFile; the field order in the anonymous object does not change the
        /// field names.
        /// </summary>
        public async System.Threading.Tasks.Task MoveFileAsync(string sourcePath, string destinationPath)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/MoveFile"), new { sourcePath, destinationPath });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Same two-field body as MoveFile, sent under the copy route.
        /// </summary>
        public void CopyFile(string sourcePath, string destinationPath)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CopyFile"), new { sourcePath, destinationPath }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of CopyFile.
        /// </summary>
        public async System.Threading.Tasks.Task CopyFileAsync(string sourcePath, string destinationPath)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CopyFile"), new { sourcePath, destinationPath });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Sends the archive path, a root path and the file list in one body. Nothing is returned,
        /// so the caller learns of failure only through the thrown exception.
        /// </summary>
        public void ZipFiles(string zipFile, string rootPath, string[] files)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ZipFiles"), new { zipFile, rootPath, files }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of ZipFiles, with the same zipFile, rootPath and files fields.
        /// </summary>
        public async System.Threading.Tasks.Task ZipFilesAsync(string zipFile, string rootPath, string[] files)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ZipFiles"), new { zipFile, rootPath, files });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Returns the string array the endpoint reports after handling zipFile and destFolder.
        /// This class does not inspect or filter that array.
        /// </summary>
        public string[] UnzipFiles(string zipFile, string destFolder)
        {
            Models.ApiResponse<string[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("OperatingSystem/UnzipFiles"), new { zipFile, destFolder }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of UnzipFiles; the string array is the task result.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> UnzipFilesAsync(string zipFile, string destFolder)
        {
            Models.ApiResponse<string[]> response = await SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("OperatingSystem/UnzipFiles"), new { zipFile, destFolder });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the database path as a bare string and reads no data back.
        /// </summary>
        public void CreateAccessDatabase(string databasePath)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CreateAccessDatabase"), databasePath));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of CreateAccessDatabase.
        /// </summary>
        public async System.Threading.Tasks.Task CreateAccessDatabaseAsync(string databasePath)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CreateAccessDatabase"), databasePath);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Sends the users array and usersOU with the path and receives a UserPermission array
        /// through Data.
        /// </summary>
        public UserPermission[] GetGroupPermissions(string path, UserPermission[] users, string usersOU)
        {
            Models.ApiResponse<UserPermission[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<UserPermission[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetGroupPermissions"), new { path, users, usersOU }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetGroupPermissions with the same three fields.
        /// </summary>
        public async System.Threading.Tasks.Task<UserPermission[]> GetGroupPermissionsAsync(string path, UserPermission[] users, string usersOU)
        {
            Models.ApiResponse<UserPermission[]> response = await SendPostRequestAsync<UserPermission[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetGroupPermissions"), new { path, users, usersOU });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// resetChildPermissions travels as a bool field next to path, users and usersOU; the class
        /// passes it on without acting on it.
        /// </summary>
        public void GrantGroupPermissions(string path, UserPermission[] users, string usersOU, bool resetChildPermissions)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/GrantGroupPermissions"), new { path, users, usersOU, resetChildPermissions }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of GrantGroupPermissions; the four field names must match the synchronous
        /// call.
        /// </summary>
        public async System.Threading.Tasks.Task GrantGroupPermissionsAsync(string path, UserPermission[] users, string usersOU, bool resetChildPermissions)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/GrantGroupPermissions"), new { path, users, usersOU, resetChildPermissions });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// quotaLimit is a string and mode an int. Both, together with quotaType and the WMI user
        /// name and password, are placed in the body exactly as passed.
        /// </summary>
        public void SetQuotaLimitOnFolder(string path, QuotaType quotaType, string quotaLimit, int mode, string wmiUserName, string wmiPassword)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/SetQuotaLimitOnFolder"), new { path, quotaType, quotaLimit, mode, wmiUserName, wmiPassword }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of SetQuotaLimitOnFolder; the credentials travel in the same body as the
        /// quota values.
        /// </summary>
        public async System.Threading.Tasks.Task SetQuotaLimitOnFolderAsync(string path, QuotaType quotaType, string quotaLimit, int mode, string wmiUserName, string wmiPassword)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/SetQuotaLimitOnFolder"), new { path, quotaType, quotaLimit, mode, wmiUserName, wmiPassword });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Uses folderPath as its field name, while SetQuotaLimitOnFolder sends path, so the two
        /// bodies are not interchangeable.
        /// </summary>
        public Quota GetQuotaOnFolder(string folderPath, string wmiUserName, string wmiPassword)
        {
            Models.ApiResponse<Quota> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Quota, object>(this.EnviromentHelper.GetUri("OperatingSystem/GetQuotaOnFolder"), new { folderPath, wmiUserName, wmiPassword }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetQuotaOnFolder, returning the Quota found in Data.
        /// </summary>
        public async System.Threading.Tasks.Task<Quota> GetQuotaOnFolderAsync(string folderPath, string wmiUserName, string wmiPassword)
        {
            Models.ApiResponse<Quota> response = await SendPostRequestAsync<Quota, object>(this.EnviromentHelper.GetUri("OperatingSystem/GetQuotaOnFolder"), new { folderPath, wmiUserName, wmiPassword });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends only rootPath as a bare string; anything recursive happens remotely.
        /// </summary>
        public void DeleteDirectoryRecursive(string rootPath)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteDirectoryRecursive"), rootPath));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of DeleteDirectoryRecursive.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteDirectoryRecursiveAsync(string rootPath)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteDirectoryRecursive"), rootPath);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Uses the generic overload with an empty anonymous object typed as object, so a bool can
        /// be read back even though there are no arguments.
        /// </summary>
        public bool CheckFileServicesInstallation()
        {
            Models.ApiResponse<bool> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("OperatingSystem/CheckFileServicesInstallation"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of CheckFileServicesInstallation; a failed request throws instead of
        /// yielding false.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckFileServicesInstallationAsync()
        {
            Models.ApiResponse<bool> response = await SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("OperatingSystem/CheckFileServicesInstallation"), new { });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Same empty-body, bool-result shape as CheckFileServicesInstallation, under its own
        /// route.
        /// </summary>
        public bool InstallFsrmService()
        {
            Models.ApiResponse<bool> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("OperatingSystem/InstallFsrmService"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of InstallFsrmService.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> InstallFsrmServiceAsync()
        {
            Models.ApiResponse<bool> response = await SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("OperatingSystem/InstallFsrmService"), new { });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// mode is a FileLinkType enum value sent together with fileLink and target.
        /// </summary>
        public void Link(string fileLink, string target, FileLinkType mode)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/Link"), new { fileLink, target, mode }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of Link with the same three fields.
        /// </summary>
        public async System.Threading.Tasks.Task LinkAsync(string fileLink, string target, FileLinkType mode)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/Link"), new { fileLink, target, mode });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Posts only the link path as a bare string.
        /// </summary>
        public void Unlink(string fileLink)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/Unlink"), fileLink));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of Unlink.
        /// </summary>
        public async System.Threading.Tasks.Task UnlinkAsync(string fileLink)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/Unlink"), fileLink);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Returns the FolderGraph from Data for a single bare-string path.
        /// </summary>
        public FolderGraph GetFolderGraph(string path)
        {
            Models.ApiResponse<FolderGraph> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<FolderGraph, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFolderGraph"), path));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetFolderGraph.
        /// </summary>
        public async System.Threading.Tasks.Task<FolderGraph> GetFolderGraphAsync(string path)
        {
            Models.ApiResponse<FolderGraph> response = await SendPostRequestAsync<FolderGraph, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetFolderGraph"), path);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// All FileSyncAction entries go in one request. The plain ApiResponse carries no
        /// per-action result, so success or failure covers the whole batch.
        /// </summary>
        public void ExecuteSyncActions(FileSyncAction[] actions)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ExecuteSyncActions"), actions));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of ExecuteSyncActions; the array is the entire body.
        /// </summary>
        public async System.Threading.Tasks.Task ExecuteSyncActionsAsync(FileSyncAction[] actions)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ExecuteSyncActions"), actions);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Empty body and a string array result, the same pattern as GetDSNNames and GetLogNames.
        /// </summary>
        public string[] GetInstalledOdbcDrivers()
        {
            Models.ApiResponse<string[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetInstalledOdbcDrivers"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetInstalledOdbcDrivers.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetInstalledOdbcDriversAsync()
        {
            Models.ApiResponse<string[]> response = await SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetInstalledOdbcDrivers"), new { });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the DSN names; GetDSN takes one of these names to fetch its details.
        /// </summary>
        public string[] GetDSNNames()
        {
            Models.ApiResponse<string[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetDSNNames"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetDSNNames.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetDSNNamesAsync()
        {
            Models.ApiResponse<string[]> response = await SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetDSNNames"), new { });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the DSN name as a bare string and returns the SystemDSN in Data.
        /// </summary>
        public SystemDSN GetDSN(string dsnName)
        {
            Models.ApiResponse<SystemDSN> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemDSN, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetDSN"), dsnName));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetDSN.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemDSN> GetDSNAsync(string dsnName)
        {
            Models.ApiResponse<SystemDSN> response = await SendPostRequestAsync<SystemDSN, string>(this.EnviromentHelper.GetUri("OperatingSystem/GetDSN"), dsnName);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the whole SystemDSN object as the body, without wrapping.
        /// </summary>
        public void CreateDSN(SystemDSN dsn)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CreateDSN"), dsn));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of CreateDSN.
        /// </summary>
        public async System.Threading.Tasks.Task CreateDSNAsync(SystemDSN dsn)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CreateDSN"), dsn);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Same bare SystemDSN body as CreateDSN, sent to the update route.
        /// </summary>
        public void UpdateDSN(SystemDSN dsn)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateDSN"), dsn));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of UpdateDSN.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateDSNAsync(SystemDSN dsn)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateDSN"), dsn);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Deletes by name, sending the string alone rather than a SystemDSN.
        /// </summary>
        public void DeleteDSN(string dsnName)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteDSN"), dsnName));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of DeleteDSN.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteDSNAsync(string dsnName)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/DeleteDSN"), dsnName);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Empty body and an array result listing the sessions.
        /// </summary>
        public TerminalSession[] GetTerminalServicesSessions()
        {
            Models.ApiResponse<TerminalSession[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TerminalSession[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetTerminalServicesSessions"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetTerminalServicesSessions.
        /// </summary>
        public async System.Threading.Tasks.Task<TerminalSession[]> GetTerminalServicesSessionsAsync()
        {
            Models.ApiResponse<TerminalSession[]> response = await SendPostRequestAsync<TerminalSession[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetTerminalServicesSessions"), new { });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The session id is posted as a bare int body, so the value itself is the whole payload.
        /// </summary>
        public void CloseTerminalServicesSession(int sessionId)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CloseTerminalServicesSession"), sessionId));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of CloseTerminalServicesSession with the same int body.
        /// </summary>
        public async System.Threading.Tasks.Task CloseTerminalServicesSessionAsync(int sessionId)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/CloseTerminalServicesSession"), sessionId);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Empty body and a SystemProcess array result.
        /// </summary>
        public SystemProcess[] GetSystemProcesses()
        {
            Models.ApiResponse<SystemProcess[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemProcess[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetSystemProcesses"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetSystemProcesses.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemProcess[]> GetSystemProcessesAsync()
        {
            Models.ApiResponse<SystemProcess[]> response = await SendPostRequestAsync<SystemProcess[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetSystemProcesses"), new { });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends pid as a bare int; zero or negative ids are not screened here.
        /// </summary>
        public void TerminateSystemProcess(int pid)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/TerminateSystemProcess"), pid));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of TerminateSystemProcess.
        /// </summary>
        public async System.Threading.Tasks.Task TerminateSystemProcessAsync(int pid)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/TerminateSystemProcess"), pid);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Empty body and a SystemService array result.
        /// </summary>
        public SystemService[] GetSystemServices()
        {
            Models.ApiResponse<SystemService[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemService[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetSystemServices"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetSystemServices.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemService[]> GetSystemServicesAsync()
        {
            Models.ApiResponse<SystemService[]> response = await SendPostRequestAsync<SystemService[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetSystemServices"), new { });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the service id string and a SystemServiceStatus enum value as two named fields.
        /// </summary>
        public void ChangeSystemServiceStatus(string id, SystemServiceStatus status)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ChangeSystemServiceStatus"), new { id, status }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of ChangeSystemServiceStatus.
        /// </summary>
        public async System.Threading.Tasks.Task ChangeSystemServiceStatusAsync(string id, SystemServiceStatus status)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ChangeSystemServiceStatus"), new { id, status });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Empty body and a string array result naming the logs that the log methods below take as
        /// logName.
        /// </summary>
        public string[] GetLogNames()
        {
            Models.ApiResponse<string[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetLogNames"), new { }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of GetLogNames.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetLogNamesAsync()
        {
            Models.ApiResponse<string[]> response = await SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetLogNames"), new { });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Passes logName as the whole body with object as the body type argument, while FileExists
        /// and similar methods use string for a single string.
        /// </summary>
        public SystemLogEntry[] GetLogEntries(string logName)
        {
            Models.ApiResponse<SystemLogEntry[]> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemLogEntry[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetLogEntries"), logName));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetLogEntries with the same object-typed string body.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemLogEntry[]> GetLogEntriesAsync(string logName)
        {
            Models.ApiResponse<SystemLogEntry[]> response = await SendPostRequestAsync<SystemLogEntry[], object>(this.EnviromentHelper.GetUri("OperatingSystem/GetLogEntries"), logName);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns a SystemLogEntriesPaged wrapper instead of an array. Its paging fields are named
        /// startRow and maximumRows, not the startRows and maxRows used by GetFilesPaged.
        /// </summary>
        public SystemLogEntriesPaged GetLogEntriesPaged(string logName, int startRow, int maximumRows)
        {
            Models.ApiResponse<SystemLogEntriesPaged> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemLogEntriesPaged, object>(this.EnviromentHelper.GetUri("OperatingSystem/GetLogEntriesPaged"), new { logName, startRow, maximumRows }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetLogEntriesPaged; the field names must match the synchronous call.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemLogEntriesPaged> GetLogEntriesPagedAsync(string logName, int startRow, int maximumRows)
        {
            Models.ApiResponse<SystemLogEntriesPaged> response = await SendPostRequestAsync<SystemLogEntriesPaged, object>(this.EnviromentHelper.GetUri("OperatingSystem/GetLogEntriesPaged"), new { logName, startRow, maximumRows });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Extends GetLogEntriesPaged with an entry type and a column and value filter. All six
        /// values go into one anonymous object as given.
        /// </summary>
        public SystemLogEntriesPaged GetLogEntriesPagedExt(string logName, SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows)
        {
            Models.ApiResponse<SystemLogEntriesPaged> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<SystemLogEntriesPaged, object>(this.EnviromentHelper.GetUri("OperatingSystem/GetLogEntriesPagedExt"), new { logName, entryType, filterColumn, filterValue, startRow, maximumRows }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetLogEntriesPagedExt with the same six fields.
        /// </summary>
        public async System.Threading.Tasks.Task<SystemLogEntriesPaged> GetLogEntriesPagedExtAsync(string logName, SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows)
        {
            Models.ApiResponse<SystemLogEntriesPaged> response = await SendPostRequestAsync<SystemLogEntriesPaged, object>(this.EnviromentHelper.GetUri("OperatingSystem/GetLogEntriesPagedExt"), new { logName, entryType, filterColumn, filterValue, startRow, maximumRows });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts only the log name as a bare string.
        /// </summary>
        public void ClearLog(string logName)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ClearLog"), logName));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of ClearLog.
        /// </summary>
        public async System.Threading.Tasks.Task ClearLogAsync(string logName)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/ClearLog"), logName);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// outputFile and append default to null and false and are always members of the anonymous
        /// object, so the defaults are handed to the request rather than left out at this level.
        /// The string result comes from Data.
        /// </summary>
        public string Execute(string path, string args, string outputFile = null, bool append = false)
        {
            Models.ApiResponse<string> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("OperatingSystem/Execute"), new { path, args, outputFile, append }));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited form of Execute with the same optional parameters and defaults.
        /// </summary>
        public async System.Threading.Tasks.Task<string> ExecuteAsync(string path, string args, string outputFile = null, bool append = false)
        {
            Models.ApiResponse<string> response = await SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("OperatingSystem/Execute"), new { path, args, outputFile, append });
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends host as the whole body with object as its type argument and returns the
        /// TraceRouteResult from Data.
        /// </summary>
        public TraceRouteResult TraceRoute(string host)
        {
            Models.ApiResponse<TraceRouteResult> response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TraceRouteResult, object>(this.EnviromentHelper.GetUri("OperatingSystem/TraceRoute"), host));
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaited twin of TraceRoute.
        /// </summary>
        public async System.Threading.Tasks.Task<TraceRouteResult> TraceRouteAsync(string host)
        {
            Models.ApiResponse<TraceRouteResult> response = await SendPostRequestAsync<TraceRouteResult, object>(this.EnviromentHelper.GetUri("OperatingSystem/TraceRoute"), host);
            if (response.IsSuccess == false) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the existing and the replacement entry as two named fields, oldEntry and newEntry.
        /// </summary>
        public void UpdateHostsEntry(string oldEntry, string newEntry)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateHostsEntry"), new { oldEntry, newEntry }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of UpdateHostsEntry.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateHostsEntryAsync(string oldEntry, string newEntry)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/UpdateHostsEntry"), new { oldEntry, newEntry });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Posts the entry text as a bare string.
        /// </summary>
        public void AddHostsEntry(string entry)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/AddHostsEntry"), entry));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited twin of AddHostsEntry.
        /// </summary>
        public async System.Threading.Tasks.Task AddHostsEntryAsync(string entry)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/AddHostsEntry"), entry);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Same bare-string body as AddHostsEntry, sent to the remove route.
        /// </summary>
        public void RemoveHostsEntry(string entry)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/RemoveHostsEntry"), entry));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of RemoveHostsEntry.
        /// </summary>
        public async System.Threading.Tasks.Task RemoveHostsEntryAsync(string entry)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/RemoveHostsEntry"), entry);
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// The four ProxySettings objects and the bypass list go into one anonymous object. Any of
        /// them may be null, and a null is placed in the object as is.
        /// </summary>
        public void SetProxy(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/SetProxy"), new { httpProxy, httpsProxy, ftpProxy, socksProxy, bypassList }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of SetProxy with the same five field names.
        /// </summary>
        public async System.Threading.Tasks.Task SetProxyAsync(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/SetProxy"), new { httpProxy, httpsProxy, ftpProxy, socksProxy, bypassList });
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Builds the same five-field body as SetProxy and sends it to the GetProxy route. It uses
        /// the plain ApiResponse, so no typed data is read back and failure is raised as in the
        /// other void operations.
        /// </summary>
        public void GetProxy(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList)
        {
            Models.ApiResponse response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/GetProxy"), new { httpProxy, httpsProxy, ftpProxy, socksProxy, bypassList }));
            if (response.IsSuccess == false) throw response.GetException();
        }

        /// <summary>
        /// Awaited form of GetProxy with the same body shape and route.
        /// </summary>
        public async System.Threading.Tasks.Task GetProxyAsync(ProxySettings httpProxy, ProxySettings httpsProxy, ProxySettings ftpProxy, ProxySettings socksProxy, string bypassList)
        {
            Models.ApiResponse response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("OperatingSystem/GetProxy"), new { httpProxy, httpsProxy, ftpProxy, socksProxy, bypassList });
            if (response.IsSuccess == false) throw response.GetException();
        }

    }
}
