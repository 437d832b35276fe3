using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers
{
    /// <summary>
    /// The generic argument of the base type and the implemented interface name the same controller
    /// interface, so an instance can be handed to anything that expects that interface.
    /// </summary>
    public class ActiveUserDeleteProxy : ProxyBase<Controllers.Organizations.Organization.ActiveUsers.IActiveUserDeleteController>, Controllers.Organizations.Organization.ActiveUsers.IActiveUserDeleteController
    {
        /// <summary>
        /// Nothing is stored here; the HTTP client factory and navigation manager are only
        /// forwarded to the base constructor.
        /// </summary>
        public ActiveUserDeleteProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager) { }
        
        /// <summary>
        /// The deletion model is posted as the whole payload, not wrapped in an anonymous object.
        /// Post is called without a result type, so the returned task carries no value; it
        /// completes when the awaited Post completes.
        /// </summary>
        public async Task DeleteUser(Dto.Organizations.Organization.ActiveUsers.DeleteUser.OrgUserDeletionModel userDeletionModel)
        {
            // The route is a literal string and is not derived from the method name, so renaming
            // this method leaves the route unchanged. The same string is repeated in the overload
            // below, and both copies have to be changed together.
            await Post("Organizations/Organization/ActiveUsers/ActiveUserDelete/DeleteUser", userDeletionModel);
        }
        
        /// <summary>
        /// Same request as the overload above, with the nullable token and timeout forwarded
        /// exactly as received, nulls included.
        /// </summary>
        public async Task DeleteUser(Dto.Organizations.Organization.ActiveUsers.DeleteUser.OrgUserDeletionModel userDeletionModel, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/ActiveUsers/ActiveUserDelete/DeleteUser", userDeletionModel, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The three ids travel in one anonymous object whose property names come from the
        /// parameter names. Renaming a parameter therefore renames the payload member: if accountId
        /// became userId, the object would carry userId instead.
        /// </summary>
        public async Task<Dto.Organizations.Organization.ActiveUsers.DeleteUser.OrgUserDeletionOptions> GetOptions(int orgItemId, int packageId, int accountId)
        {
            return await Post<Dto.Organizations.Organization.ActiveUsers.DeleteUser.OrgUserDeletionOptions>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetOptions", new { orgItemId, packageId, accountId });
        }
        
        public async Task<Dto.Organizations.Organization.ActiveUsers.DeleteUser.OrgUserDeletionOptions> GetOptions(int orgItemId, int packageId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.ActiveUsers.DeleteUser.OrgUserDeletionOptions>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetOptions", new { orgItemId, packageId, accountId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The payload nests the whole locations DTO next to the org id in one anonymous object;
        /// the DTO is passed as received, with no null check here.
        /// </summary>
        public async Task<Dto.Organizations.Organization.OrganizationUserUi[]> GetOrganizationUsers(int orgItemId, Dto.Organizations.Organization.OrganizationLocationsUi orgLocation)
        {
            return await Post<Dto.Organizations.Organization.OrganizationUserUi[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetOrganizationUsers", new { orgItemId, orgLocation });
        }
        
        public async Task<Dto.Organizations.Organization.OrganizationUserUi[]> GetOrganizationUsers(int orgItemId, Dto.Organizations.Organization.OrganizationLocationsUi orgLocation, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.OrganizationUserUi[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetOrganizationUsers", new { orgItemId, orgLocation }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Only the integer is sent, not an object with an orgItemId property. For an id of 42, the
        /// payload value is 42 itself, which is a different shape from the multi-argument calls in
        /// this class.
        /// </summary>
        public async Task<Dto.Organizations.Organization.ExchangeAccountUi[]> GetExchangeAccounts(int orgItemId)
        {
            return await Post<Dto.Organizations.Organization.ExchangeAccountUi[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeAccounts", orgItemId);
        }
        
        public async Task<Dto.Organizations.Organization.ExchangeAccountUi[]> GetExchangeAccounts(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.ExchangeAccountUi[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeAccounts", orgItemId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Org id and account id are combined in one anonymous object, and the result is
        /// deserialized by Post into an array of email address rows.
        /// </summary>
        public async Task<Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int accountId)
        {
            return await Post<Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetEmailAddresses", new { orgItemId, accountId });
        }
        
        public async Task<Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetEmailAddresses", new { orgItemId, accountId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The primary address string is placed in the payload exactly as given; no null, empty or
        /// format check is made on this side.
        /// </summary>
        public async Task<Dto.Organizations.Organization.ActiveUsers.ExchangeOnlineEmailAddressUi[]> GetExchangeOnlineEmailAddresses(int orgItemId, string primaryEmailAddress)
        {
            return await Post<Dto.Organizations.Organization.ActiveUsers.ExchangeOnlineEmailAddressUi[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeOnlineEmailAddresses", new { orgItemId, primaryEmailAddress });
        }
        
        public async Task<Dto.Organizations.Organization.ActiveUsers.ExchangeOnlineEmailAddressUi[]> GetExchangeOnlineEmailAddresses(int orgItemId, string primaryEmailAddress, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.ActiveUsers.ExchangeOnlineEmailAddressUi[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeOnlineEmailAddresses", new { orgItemId, primaryEmailAddress }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Like GetExchangeAccounts, this sends the bare org id rather than a wrapper object.
        /// </summary>
        public async Task<Dto.Organizations.ExchangeOnline.Mailbox.EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId)
        {
            return await Post<Dto.Organizations.ExchangeOnline.Mailbox.EOMailboxRow[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeOnlineMailboxes", orgItemId);
        }
        
        public async Task<Dto.Organizations.ExchangeOnline.Mailbox.EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.ExchangeOnline.Mailbox.EOMailboxRow[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeOnlineMailboxes", orgItemId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Also sends the bare org id. The element type it asks Post to produce is the distribution
        /// group row type.
        /// </summary>
        public async Task<Dto.Organizations.ExchangeOnline.Mailbox.EODistributionGroupRow[]> GetExchangeOnlineDistributionLists(int orgItemId)
        {
            return await Post<Dto.Organizations.ExchangeOnline.Mailbox.EODistributionGroupRow[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeOnlineDistributionLists", orgItemId);
        }
        
        public async Task<Dto.Organizations.ExchangeOnline.Mailbox.EODistributionGroupRow[]> GetExchangeOnlineDistributionLists(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.ExchangeOnline.Mailbox.EODistributionGroupRow[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeOnlineDistributionLists", orgItemId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The excluded account id is sent next to the org id in one object. Any filtering by it is
        /// not done here; this method only returns the string array that Post yields.
        /// </summary>
        public async Task<string[]> GetOneDriveUserNames(int orgItemId, int excludedAccountId)
        {
            return await Post<string[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetOneDriveUserNames", new { orgItemId, excludedAccountId });
        }
        
        public async Task<string[]> GetOneDriveUserNames(int orgItemId, int excludedAccountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string[]>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetOneDriveUserNames", new { orgItemId, excludedAccountId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Unlike most methods in this class, this returns a single DTO rather than an array, built
        /// by Post from the response.
        /// </summary>
        public async Task<Dto.Organizations.Microsoft365.O365OneDriveInfoUi> GetOneDriveInfo(int orgItemId, int accountId)
        {
            return await Post<Dto.Organizations.Microsoft365.O365OneDriveInfoUi>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetOneDriveInfo", new { orgItemId, accountId });
        }
        
        public async Task<Dto.Organizations.Microsoft365.O365OneDriveInfoUi> GetOneDriveInfo(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Microsoft365.O365OneDriveInfoUi>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetOneDriveInfo", new { orgItemId, accountId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Differs from GetExchangeAccounts by also sending the account id and asking Post for a
        /// single account object instead of an array.
        /// </summary>
        public async Task<Dto.Organizations.Organization.ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId)
        {
            return await Post<Dto.Organizations.Organization.ExchangeAccountUi>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeAccount", new { orgItemId, accountId });
        }
        
        public async Task<Dto.Organizations.Organization.ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.ExchangeAccountUi>("Organizations/Organization/ActiveUsers/ActiveUserDelete/GetExchangeAccount", new { orgItemId, accountId }, cancellationToken, timeout);
        }
    }
}
