/*
 * Client proxy for the Office 365 user controller interface. Its single operation posts orgItemId
 * and accountId to the InitUserOffice365Model route through ProxyBase and reads back an
 * OrgUserOffice365Model. It has a short form and a form that also passes a token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers
{
    public class UserOffice365Proxy : ProxyBase<IUserOffice365Controller>, IUserOffice365Controller
    {
        /// <summary>
        /// The body is an anonymous object with properties orgItemId and accountId, named after the
        /// parameters.
        /// </summary>
        public async Task<OrgUserOffice365Model> InitUserOffice365Model(int orgItemId, int accountId)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365/InitUserOffice365Model", new { orgItemId, accountId });
        }

        public UserOffice365Proxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Same route and body as the short form. The nullable cancellation token and timeout are
        /// passed to Post as given.
        /// </summary>
        public async Task<OrgUserOffice365Model> InitUserOffice365Model(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365/InitUserOffice365Model", new { orgItemId, accountId }, cancellationToken, timeout);
        }
    }
}
