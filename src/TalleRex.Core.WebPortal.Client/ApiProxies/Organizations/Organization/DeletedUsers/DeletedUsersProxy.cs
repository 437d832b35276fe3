using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.DeletedUsers
{
    /// <summary>
    /// The base type's generic argument and the implemented interface name the same controller
    /// interface, so an instance can stand in wherever that interface is expected.
    /// </summary>
    public class DeletedUsersProxy : ProxyBase<Controllers.Organizations.Organization.DeletedUsers.IDeletedUsersController>, Controllers.Organizations.Organization.DeletedUsers.IDeletedUsersController
    {
        /// <summary>
        /// Both dependencies are only forwarded to the base constructor; this class declares no
        /// fields.
        /// </summary>
        public DeletedUsersProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager) { }
        
        /// <summary>
        /// The query options DTO and the org id go out together in one anonymous object, and the
        /// response is deserialized into the paged table wrapper of deleted-user rows.
        /// </summary>
        public async Task<Dto.Common.TablePagedDataUi<Dto.Organizations.Organization.DeletedUsers.OrganizationDeletedUserRow>> GetDeletedUsers(Dto.Shared.DataQueryOptionsUi dataQueryOptions, int orgItemId)
        {
            return await Post<Dto.Common.TablePagedDataUi<Dto.Organizations.Organization.DeletedUsers.OrganizationDeletedUserRow>>("Organizations/Organization/DeletedUsers/DeletedUsers/GetDeletedUsers", new { dataQueryOptions, orgItemId });
        }
        
        public async Task<Dto.Common.TablePagedDataUi<Dto.Organizations.Organization.DeletedUsers.OrganizationDeletedUserRow>> GetDeletedUsers(Dto.Shared.DataQueryOptionsUi dataQueryOptions, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Common.TablePagedDataUi<Dto.Organizations.Organization.DeletedUsers.OrganizationDeletedUserRow>>("Organizations/Organization/DeletedUsers/DeletedUsers/GetDeletedUsers", new { dataQueryOptions, orgItemId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Unlike GetDeletedUsers, no query options are sent: only the bare org id. The result is a
        /// plain array rather than the paged wrapper.
        /// </summary>
        public async Task<Dto.Organizations.Organization.DeletedUsers.OrganizationDeletedUserRow[]> GetDeletedUsersAll(int orgItemId)
        {
            return await Post<Dto.Organizations.Organization.DeletedUsers.OrganizationDeletedUserRow[]>("Organizations/Organization/DeletedUsers/DeletedUsers/GetDeletedUsersAll", orgItemId);
        }
        
        public async Task<Dto.Organizations.Organization.DeletedUsers.OrganizationDeletedUserRow[]> GetDeletedUsersAll(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.DeletedUsers.OrganizationDeletedUserRow[]>("Organizations/Organization/DeletedUsers/DeletedUsers/GetDeletedUsersAll", orgItemId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// This differs from the active-user proxy's DeleteUser, which posts a whole model. Here
        /// only two ids are posted in an anonymous object, and the call yields no value.
        /// </summary>
        public async Task DeleteUser(int orgItemId, int accountId)
        {
            await Post("Organizations/Organization/DeletedUsers/DeletedUsers/DeleteUser", new { orgItemId, accountId });
        }
        
        public async Task DeleteUser(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/DeletedUsers/DeletedUsers/DeleteUser", new { orgItemId, accountId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The user principal name is passed as given, without a null or format check. The returned
        /// string is whatever Post produces from the response.
        /// </summary>
        public async Task<string> GetLinkToOneDrive(int orgItemId, string userPrincipalName)
        {
            return await Post<string>("Organizations/Organization/DeletedUsers/DeletedUsers/GetLinkToOneDrive", new { orgItemId, userPrincipalName });
        }
        
        public async Task<string> GetLinkToOneDrive(int orgItemId, string userPrincipalName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("Organizations/Organization/DeletedUsers/DeletedUsers/GetLinkToOneDrive", new { orgItemId, userPrincipalName }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Posts the bare org id and asks Post for an int. The disabled-user count below follows
        /// the same shape on its own route.
        /// </summary>
        public async Task<int> GetDeletedUsersCount(int orgItemId)
        {
            return await Post<int>("Organizations/Organization/DeletedUsers/DeletedUsers/GetDeletedUsersCount", orgItemId);
        }
        
        public async Task<int> GetDeletedUsersCount(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Organizations/Organization/DeletedUsers/DeletedUsers/GetDeletedUsersCount", orgItemId, cancellationToken, timeout);
        }
        
        public async Task<int> GetDisabledUsersCount(int orgItemId)
        {
            return await Post<int>("Organizations/Organization/DeletedUsers/DeletedUsers/GetDisabledUsersCount", orgItemId);
        }
        
        public async Task<int> GetDisabledUsersCount(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Organizations/Organization/DeletedUsers/DeletedUsers/GetDisabledUsersCount", orgItemId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Sends both ids in one object and returns Post's boolean. The result is not cached, so
        /// each call makes a new request.
        /// </summary>
        public async Task<bool> IsUserRestorable(int orgItemId, int accountId)
        {
            return await Post<bool>("Organizations/Organization/DeletedUsers/DeletedUsers/IsUserRestorable", new { orgItemId, accountId });
        }
        
        public async Task<bool> IsUserRestorable(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Organizations/Organization/DeletedUsers/DeletedUsers/IsUserRestorable", new { orgItemId, accountId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Only the account id is sent, as a bare integer, so this call carries no organization id,
        /// unlike the other account-level checks in this class.
        /// </summary>
        public async Task<bool> IsRestoreInProgress(int accountId)
        {
            return await Post<bool>("Organizations/Organization/DeletedUsers/DeletedUsers/IsRestoreInProgress", accountId);
        }
        
        public async Task<bool> IsRestoreInProgress(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Organizations/Organization/DeletedUsers/DeletedUsers/IsRestoreInProgress", accountId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Sends org and account ids together, and Post yields an array of license match rows for
        /// the account.
        /// </summary>
        public async Task<Dto.Organizations.Organization.DeletedUsers.LicenseRestoreMatchUi[]> MatchLicensesForRestore(int orgItemId, int accountId)
        {
            return await Post<Dto.Organizations.Organization.DeletedUsers.LicenseRestoreMatchUi[]>("Organizations/Organization/DeletedUsers/DeletedUsers/MatchLicensesForRestore", new { orgItemId, accountId });
        }
        
        public async Task<Dto.Organizations.Organization.DeletedUsers.LicenseRestoreMatchUi[]> MatchLicensesForRestore(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.DeletedUsers.LicenseRestoreMatchUi[]>("Organizations/Organization/DeletedUsers/DeletedUsers/MatchLicensesForRestore", new { orgItemId, accountId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Another bare org id request, returning a boolean from Post.
        /// </summary>
        public async Task<bool> IsSeatPurchaseRequired(int orgItemId)
        {
            return await Post<bool>("Organizations/Organization/DeletedUsers/DeletedUsers/IsSeatPurchaseRequired", orgItemId);
        }
        
        public async Task<bool> IsSeatPurchaseRequired(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Organizations/Organization/DeletedUsers/DeletedUsers/IsSeatPurchaseRequired", orgItemId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The offer id array sits inside the anonymous object as received; a null or empty array
        /// is sent unchanged, since no check is made here.
        /// </summary>
        public async Task<string[]> GetOffersWithLicenseOperationInProgress(int orgItemId, string[] offerIds)
        {
            return await Post<string[]>("Organizations/Organization/DeletedUsers/DeletedUsers/GetOffersWithLicenseOperationInProgress", new { orgItemId, offerIds });
        }
        
        public async Task<string[]> GetOffersWithLicenseOperationInProgress(int orgItemId, string[] offerIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string[]>("Organizations/Organization/DeletedUsers/DeletedUsers/GetOffersWithLicenseOperationInProgress", new { orgItemId, offerIds }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// All five values go in one anonymous object, with the two arrays and the flag under their
        /// parameter names. Nothing in this method ties selectedLicenseOfferIds or
        /// confirmBillableSeats to results of the earlier checks; the caller supplies them.
        /// </summary>
        public async Task RestoreUser(int orgItemId, int accountId, string[] selectedLicenseOfferIds, bool confirmBillableSeats, string restoredAccountLink)
        {
            await Post("Organizations/Organization/DeletedUsers/DeletedUsers/RestoreUser", new { orgItemId, accountId, selectedLicenseOfferIds, confirmBillableSeats, restoredAccountLink });
        }
        
        /// <summary>
        /// Same payload as the overload above, with the token and timeout forwarded to Post as
        /// received.
        /// </summary>
        public async Task RestoreUser(int orgItemId, int accountId, string[] selectedLicenseOfferIds, bool confirmBillableSeats, string restoredAccountLink, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/DeletedUsers/DeletedUsers/RestoreUser", new { orgItemId, accountId, selectedLicenseOfferIds, confirmBillableSeats, restoredAccountLink }, cancellationToken, timeout);
        }
    }
}
