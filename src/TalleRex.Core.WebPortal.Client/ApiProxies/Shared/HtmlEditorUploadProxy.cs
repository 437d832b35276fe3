/*
 * Client-side implementation of the HTML editor upload interface: it posts userId, an optional
 * orgItemId and the image content as a string to a fixed route and returns the string the server
 * responds with. The second overload sends the same body and also forwards an optional
 * cancellation token and timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Radzen;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared
{
    public class HtmlEditorUploadProxy : ProxyBase<IHtmlEditorUploadController>, IHtmlEditorUploadController
    {
        public HtmlEditorUploadProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
        public async Task<String> UploadImage(Int32 userId, Int32? orgItemId, String imageContent)
        {
            return await Post<String>("Shared/HtmlEditorUpload/UploadImage", new { userId, orgItemId, imageContent });
        }

        public async Task<String> UploadImage(Int32 userId, Int32? orgItemId, String imageContent, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<String>("Shared/HtmlEditorUpload/UploadImage", new { userId, orgItemId, imageContent }, cancellationToken, timeout);
        }
    }
}
