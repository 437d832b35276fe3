/*
 * Client-side proxy that implements the mail-enabled security group controller interface by
 * turning each call into an awaited Post on its ProxyBase base. This lets pages call the interface
 * without dealing with the HTTP request. Every route is the fixed prefix plus the method name
 * taken with nameof, so renaming a method here changes the route it posts to. Each operation comes
 * as a pair: a short form, and one that also forwards an optional cancellation token and timeout
 * to Post unchanged.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline
{
    public class ExchangeOnlineMailEnabledSecurityGroupsProxy : ProxyBase<IExchangeOnlineMailEnabledSecurityGroupsController>,
        IExchangeOnlineMailEnabledSecurityGroupsController
    {
        public ExchangeOnlineMailEnabledSecurityGroupsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base( httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// A call that passes only the filter binds to this overload, because C# prefers the
        /// candidate that needs no default arguments. The filter itself is the whole request body,
        /// and the reply is read as a paged table of group rows.
        /// </summary>
        public async Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineMailEnabledSecurityGroupRowPaged( EODListTablePagedFilter filter)
        {
            return await Post<TablePagedDataUi<EODistributionGroupRow>>("Organizations/ExchangeOnline/ExchangeOnlineMailEnabledSecurityGroups/" + nameof(GetExchangeOnlineMailEnabledSecurityGroupRowPaged), filter);
        }

        public async Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineMailEnabledSecurityGroupRowPaged(
            EODListTablePagedFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<TablePagedDataUi<EODistributionGroupRow>>("Organizations/ExchangeOnline/ExchangeOnlineMailEnabledSecurityGroups/" + nameof(GetExchangeOnlineMailEnabledSecurityGroupRowPaged), filter, cancellationToken, timeout);
        }

        /// <summary>
        /// Both arguments are wrapped in one anonymous object so that a single body carries them,
        /// with its property names written to match the parameter names.
        /// </summary>
        public async Task CreateMailEnabledSecurityGrou(int orgItemId, EOCreateDistributionGroup distributionGroup)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineMailEnabledSecurityGroups/" + nameof(CreateMailEnabledSecurityGrou), new { orgItemId = orgItemId, distributionGroup = distributionGroup });
        }

        public async Task CreateMailEnabledSecurityGrou(int orgItemId, EOCreateDistributionGroup distributionGroup, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineMailEnabledSecurityGroups/" + nameof(CreateMailEnabledSecurityGrou), new { orgItemId = orgItemId, distributionGroup = distributionGroup }, cancellationToken, timeout);
        }
    }
}
