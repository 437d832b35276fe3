/*
 * Client-side proxy for shared SSL folder operations that turns each controller call into a POST
 * under Web/SharedSslFolder. Each call has a plain overload and one that forwards a token and
 * timeout. Ids and folder objects are sent directly as the body, not wrapped in anonymous objects.
 */
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Web
{
    public class SharedSslFolderProxy : ProxyBase<ISharedSslFolderController>, ISharedSslFolderController
    {
        public SharedSslFolderProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        { }

        /// <summary>
        /// Uses PostNullable for the single folder result, and the token-and-timeout overload below
        /// keeps the same helper so both return alike.
        /// </summary>
        public async Task<SharedSslFolderUi> GetSharedSslFolder(int itemId)
            => await PostNullable<SharedSslFolderUi>("Web/SharedSslFolder/GetSharedSslFolder", itemId);


        public async Task<SharedSslFolderUi> GetSharedSslFolder(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<SharedSslFolderUi>("Web/SharedSslFolder/GetSharedSslFolder", itemId, cancellationToken, timeout);


        /// <summary>
        /// Adding takes AddSharedSslFolderUi while updating takes SharedSslFolderUi. The two
        /// requests therefore carry different object types even though both concern the same kind
        /// of folder.
        /// </summary>
        public async Task AddSharedSslFolder(AddSharedSslFolderUi sslFolder)
            => await Post("Web/SharedSslFolder/AddSharedSslFolder", sslFolder);


        public async Task AddSharedSslFolder(AddSharedSslFolderUi sslFolder, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/SharedSslFolder/AddSharedSslFolder", sslFolder, cancellationToken, timeout);


        public async Task UpdateSharedSslFolder(SharedSslFolderUi sslFolder)
            => await Post("Web/SharedSslFolder/UpdateSharedSslFolder", sslFolder);

        public async Task UpdateSharedSslFolder(SharedSslFolderUi sslFolder, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/SharedSslFolder/UpdateSharedSslFolder", sslFolder, cancellationToken, timeout);


        public async Task DeleteSharedSslFolder(int itemId)
            => await Post("Web/SharedSslFolder/DeleteSharedSslFolder", itemId);


        public async Task DeleteSharedSslFolder(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/SharedSslFolder/DeleteSharedSslFolder", itemId, cancellationToken, timeout);
    }
}
