/*
 * Client proxy for the OneDrive ownership interface of a single user. Each method posts through
 * ProxyBase to a route under UserOneDrive named after the method. GetOneDriveOwners returns the
 * owners as SiteUserUi entries. RemoveOneDriveOwner and SetOneDriveNewOwner take an owner identity
 * string and return nothing. Every operation also has an overload that passes a nullable token and
 * timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers
{
    public class UserOneDriveProxy : ProxyBase<IUserOneDriveController>, IUserOneDriveController
    {
        /// <summary>
        /// The user is identified by userPrincipalName within the org item, and the reply is read
        /// as an array of SiteUserUi.
        /// </summary>
        public async Task<SiteUserUi[]> GetOneDriveOwners(int orgItemId, string userPrincipalName)
        {
            return await Post<SiteUserUi[]>("Organizations/Organization/ActiveUsers/UserOneDrive/GetOneDriveOwners", new { orgItemId, userPrincipalName });
        }

        /// <summary>
        /// ownerIdentity is copied into the body as a string. The proxy does not check it against
        /// the owners returned by GetOneDriveOwners.
        /// </summary>
        public async Task RemoveOneDriveOwner(int orgItemId, string userPrincipalName, string ownerIdentity)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOneDrive/RemoveOneDriveOwner", new { orgItemId, userPrincipalName, ownerIdentity });
        }

        /// <summary>
        /// The body's first property is named itemId here, while the other two OneDrive calls send
        /// orgItemId, because anonymous property names follow the parameter names.
        /// </summary>
        public async Task SetOneDriveNewOwner(int itemId, string userPrincipalName, string newOwnerIdentity)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOneDrive/SetOneDriveNewOwner", new { itemId, userPrincipalName, newOwnerIdentity });
        }

        public UserOneDriveProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Same body as the short form. The token and timeout are passed on as given.
        /// </summary>
        public async Task<SiteUserUi[]> GetOneDriveOwners(int orgItemId, string userPrincipalName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SiteUserUi[]>("Organizations/Organization/ActiveUsers/UserOneDrive/GetOneDriveOwners", new { orgItemId, userPrincipalName }, cancellationToken, timeout);
        }

        public async Task RemoveOneDriveOwner(int orgItemId, string userPrincipalName, string ownerIdentity, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOneDrive/RemoveOneDriveOwner", new { orgItemId, userPrincipalName, ownerIdentity }, cancellationToken, timeout);
        }

        /// <summary>
        /// This overload also sends itemId rather than orgItemId, matching its short form.
        /// </summary>
        public async Task SetOneDriveNewOwner(int itemId, string userPrincipalName, string newOwnerIdentity, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOneDrive/SetOneDriveNewOwner", new { itemId, userPrincipalName, newOwnerIdentity }, cancellationToken, timeout);
        }
    }
}
