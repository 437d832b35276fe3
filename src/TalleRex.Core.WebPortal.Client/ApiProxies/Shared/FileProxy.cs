/*
 * Client-side implementation of the file controller interface that lists and deletes files within
 * a package by posting to fixed Shared/File routes through the inherited Post helpers. Each
 * operation has a plain overload and one that also forwards an optional cancellation token and
 * timeout, and both overloads send the same body.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Radzen;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared
{
    public class FileProxy : ProxyBase<IFileController>, IFileController
    {
        public FileProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
        public async Task<SystemFileUi[]> GetFiles(Int32 packageId, String path, Boolean includeFiles)
        {
            // Arguments are wrapped in an anonymous object so the body's property names match the
            // parameter names.
            return await Post<SystemFileUi[]>("Shared/File/GetFiles", new { packageId, path, includeFiles });
        }

        public async Task<SystemFileUi[]> GetFiles(Int32 packageId, String path, Boolean includeFiles, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SystemFileUi[]>("Shared/File/GetFiles", new { packageId, path, includeFiles }, cancellationToken, timeout);
        }

        public async Task DeleteFiles(Int32 packageId, String[] files)
        {
            // The non-generic Post is used here, so no value is returned to the caller.
            await Post("Shared/File/DeleteFiles", new { packageId, files });
        }

        public async Task DeleteFiles(Int32 packageId, String[] files, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Shared/File/DeleteFiles", new { packageId, files }, cancellationToken, timeout);
        }
    }
}
