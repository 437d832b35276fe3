/*
 * Declares a client proxy that adds no members of its own and only passes its two constructor
 * dependencies straight to ProxyBase.
 */
using TalleRex.Core.WebPortal.Controllers;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

public class AutotaskConfigurationProxy : ProxyBase<IAutotaskConfigurationController>, IAutotaskConfigurationController
{
    public AutotaskConfigurationProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) { }
}
