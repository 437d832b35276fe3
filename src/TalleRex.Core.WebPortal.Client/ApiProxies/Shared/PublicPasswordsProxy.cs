using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared
{
    /// <summary>
    /// The passwords of a public passwords link, for the public-link page's passwords view.
    /// </summary>
    public class PublicPasswordsProxy : ProxyBase<IPublicPasswordsController>, IPublicPasswordsController
    {
        public PublicPasswordsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }

        public async Task<PasswordsViewResponseUi> GetPasswords(string link)
        {
            return await PostNullable<PasswordsViewResponseUi>("Shared/PublicPasswords/GetPasswords", link);
        }
    }
}
