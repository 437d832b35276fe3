/*
 * Client proxy for the Office 365 user roles interface. It posts through ProxyBase to routes under
 * UserOffice365Roles named after each method. Fetching a user's roles returns an O365UserRolesUi,
 * and SetUserAadRoles sends such an object back with the same org item and account ids. Each call
 * also has an overload taking a nullable token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers
{
    public class UserOffice365RolesProxy : ProxyBase<IUserOffice365RolesController>, IUserOffice365RolesController
    {
        /// <summary>
        /// Despite the "Set" in its name, this call sends only the two ids and returns the
        /// O365UserRolesUi read from the reply.
        /// </summary>
        public async Task<O365UserRolesUi> SetUserOffice365ModelUserRoles(int orgItemId, int accountId)
        {
            return await Post<O365UserRolesUi>("Organizations/Organization/ActiveUsers/UserOffice365Roles/SetUserOffice365ModelUserRoles", new { orgItemId, accountId });
        }

        /// <summary>
        /// The roles object travels in the body under the property name roles, next to orgItemId
        /// and accountId. No result is read back.
        /// </summary>
        public async Task SetUserAadRoles(int orgItemId, int accountId, O365UserRolesUi roles)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOffice365Roles/SetUserAadRoles", new { orgItemId, accountId, roles });
        }

        public UserOffice365RolesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Same route and body as the short form, with the token and timeout passed to Post
        /// unchanged.
        /// </summary>
        public async Task<O365UserRolesUi> SetUserOffice365ModelUserRoles(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<O365UserRolesUi>("Organizations/Organization/ActiveUsers/UserOffice365Roles/SetUserOffice365ModelUserRoles", new { orgItemId, accountId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same { orgItemId, accountId, roles } body as the short form.
        /// </summary>
        public async Task SetUserAadRoles(int orgItemId, int accountId, O365UserRolesUi roles, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOffice365Roles/SetUserAadRoles", new { orgItemId, accountId, roles }, cancellationToken, timeout);
        }
    }
}
