/*
 * Wraps Microsoft Graph, Intune and Partner Center clients for guest users, Intune apps and user
 * licenses, on behalf of an organization whose tenant is given by the settings. Each public method
 * builds a new client from the shared application client id, secret and the settings' tenant id,
 * then hands the work to it. Most license methods return an empty list, Guid.Empty, null or a
 * status item when the tenant id is missing, rather than calling out. Their other failures are
 * logged under a method label and rethrown through Throw. License changes are retried to outlast
 * Azure AD propagation, single-user reads first poll until Graph returns the user, and read
 * licenses are enriched with offer ids and names from the subscription list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Intune;
using TalleRex.Providers.Base.Intune.Assignments;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService,
        TalleRex.Providers.Base.MicrosoftOnlineServices.IMicrosoftOnlineServices,
        TalleRex.Providers.Base.SharePointOnlineServices.ISharePointOnlineService,
        TalleRex.Providers.Base.ExchangeOnlineServices.IExchangeOnlineServer,
        TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.ITeamsService
    {
        /// <summary>
        /// Runs an action against a groups PIM Graph client and turns Graph OData errors into
        /// business errors for callers.
        /// </summary>
        private void GroupPimAction(OrganizationO365Settings settings,
            Action<MicrosoftGraphApiClientGroupsPim> action)
        {
            // Client creation runs inside the try as well, so an OData failure while building the
            // client is also mapped to a business error.
            try
            {
                var client = GetGraphGroupsPimClient(settings);
                action.Invoke(client);
            }
            catch (ODataError e)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(e);
            }
            catch (Exception e)
            {
                // Only the immediate InnerException is checked, so an ODataError wrapped more than
                // one level deep is rethrown unchanged.
                if (e.InnerException is ODataError oDataError)
                {
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
                }

                // A bare throw keeps the original exception and its stack trace for any failure
                // that is not Graph-related.
                throw;
            }
        }

        #region Entra Id External B2B User

        /// <summary>
        /// Retrieves guest user .
        /// </summary>
        /// <param name="settings">The organization settings.</param>
        /// <returns>Guest User information</returns>
        public GuestUser[] GetGuestUsers(OrganizationO365Settings settings)
        {
            var client = GetGraphClientUsersExt(settings);
            // Passing false fetches the basic guest fields; GetGuestUsersExt makes the same call
            // with true to include the additional fields.
            return client.GetGuestsUsers(false);
        }

        /// <summary>
        /// Retrieves guest user with extended information.
        /// </summary>
        /// <param name="settings">The organization settings.</param>
        /// <returns>Guest User information including additional fields</returns>
        public GuestUser[] GetGuestUsersExt(OrganizationO365Settings settings)
        {
            var client = GetGraphClientUsersExt(settings);
            return client.GetGuestsUsers(true);
        }

        private MicrosoftGraphApiClientUsersExt GetGraphClientUsersExt(OrganizationO365Settings settings)
        {
            // When TenantId is null, a freshly generated GUID in hyphenated D format is used as
            // the tenant id, so a client object is still returned.
            var tenantId = settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D");
            // This users client receives HttpClientFactory, while the license clients built below
            // get only the id, the secret and the tenant.
            return new MicrosoftGraphApiClientUsersExt(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, tenantId, HttpClientFactory);
        }

        /// <summary>
        /// Retrieves guest user details by object id.
        /// </summary>
        /// <param name="settings">The organization settings.</param>
        /// <param name="objectId">The guest user object id.</param>
        /// <returns>Guest User information</returns>
        public GuestUser GetGuestUser(OrganizationO365Settings settings, string objectId)
        {
            var client = GetGraphClientUsersExt(settings);
            return client.GetGuestUser(objectId);
        }

        /// <summary>
        /// Renames a guest user by object id; the call is awaited, so a failure from the client
        /// reaches the caller as an exception from this task.
        /// </summary>
        public async Task SetGuestUserDisplayName(OrganizationO365Settings settings, string objectId,
            string displayName)
        {
            var client = GetGraphClientUsersExt(settings);
            await client.SetGuestUserDisplayName(objectId, displayName);
        }

        /// <summary>
        /// Removes guest user.
        /// </summary>
        /// <param name="settings">The organization settings.</param>
        /// <param name="objectId">The guest user object id to be removed.</param>
        public void RemoveGuestUser(OrganizationO365Settings settings, string objectId)
        {
            var client = GetGraphClientUsersExt(settings);
            // The client call is synchronous, so by the time this method returns the removal
            // request has completed or thrown.
            client.RemoveGuestsUser(objectId);
        }

        /// <summary>
        /// Creates invitation for new guest user.
        /// </summary>
        /// <param name="settings">The organization settings.</param>
        /// <param name="email">New user email.</param>
        /// <param name="inviteMessage">The text of the invitation message.</param>
        /// <param name="redirectUrl">The URL to redirect the user to after they redeem their invitation.</param>
        /// <param name="displayName">Display name</param>
        /// <returns>The invitation id</returns>
        public string InviteGuestUser(OrganizationO365Settings settings, string email, string inviteMessage,
            string redirectUrl, string displayName)
        {
            var client = GetGraphClientUsersExt(settings);
            // Returns whatever id string CreateInvitation yields for the invitation sent to the
            // email address, with the message, redirect URL and display name.
            return client.CreateInvitation(email, inviteMessage, redirectUrl, displayName);
        }

        #endregion
        
        #region Intune

        /// <summary>
        /// A new IntuneAppService is created for every call, so no Intune state or connection is
        /// shared between the methods below.
        /// </summary>
        private IntuneAppService NewIntuneAppService()
        {
            return new IntuneAppService(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        /// <summary>
        /// Built the same way as the app service, from the same application credentials and
        /// factory, with no tenant; the tenant comes from the settings passed to each call.
        /// </summary>
        private IntuneAssignService NewIntuneAssignService()
        {
            return new IntuneAssignService(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        /// <summary>
        /// The task is returned directly instead of awaited, so any exception surfaces when the
        /// caller awaits the result.
        /// </summary>
        public Task<List<IntuneAppInfo>> GetIntuneApps(OrganizationO365Settings settings)
        {
            return NewIntuneAppService().GetApps(settings);
        }

        public async Task<Guid> CreateIntuneWinApp(OrganizationO365Settings settings, IntuneAppInfo appInfo,
            IntuneWinAppConfig appConfig)
        {
            // Awaits the service and returns the id of the newly created Win32 app.
            return await NewIntuneAppService().CreateWinApp(settings, appInfo, appConfig);
        }

        public Task<string> UpdateIntuneWinApp(OrganizationO365Settings settings, IntuneAppInfo appInfo,
            IntuneWinAppConfig appConfig)
        {
            return NewIntuneAppService().UpdateWinApp(settings, appInfo, appConfig);
        }

        public async Task<Guid> CreateIntuneMicrosoft365App(OrganizationO365Settings settings, IntuneAppInfo appInfo,
            IntuneMicrosoft365AppConfig appConfig)
        {
            return await NewIntuneAppService().CreateMicrosoft365App(settings, appInfo, appConfig);
        }

        public Task UpdateIntuneMicrosoft365App(OrganizationO365Settings settings, IntuneAppInfo appInfo,
            IntuneMicrosoft365AppConfig appConfig)
        {
            return NewIntuneAppService().UpdateMicrosoft365App(settings, appInfo, appConfig);
        }

        public Task DeleteIntuneApp(OrganizationO365Settings settings, Guid appId)
        {
            return NewIntuneAppService().Delete(settings, appId);
        }

        public Task SetIntuneAppLogo(OrganizationO365Settings settings, Guid appId, byte[] logo)
        {
            return NewIntuneAppService().UpdateAppLogo(settings, appId, logo);
        }

        /// <summary>
        /// Returns the assignment set read for the app id from a new assign service.
        /// </summary>
        public async Task<AppAssignment> GetAppAssignments(OrganizationO365Settings settings, Guid appId)
        {
            return await NewIntuneAssignService().GetAppAssignments(settings, appId);
        }

        /// <summary>
        /// Forwards the required and available group lists plus the two flags, which default to
        /// false so only the listed groups are targeted unless a caller opts in.
        /// </summary>
        public Task SetAppAssignments(OrganizationO365Settings settings, Guid appId, List<Guid> requiredGroups,
            List<Guid> availableGroups, bool allDevices = false, bool allUsers = false)
        {
            return NewIntuneAssignService().SetAppAssignments(settings, appId, requiredGroups, availableGroups,
                allDevices, allUsers);
        }

        #endregion

        #region License Assignment

        /// <summary>
        /// Despite the name, this returns the tenant's subscribed SKUs from Graph, not the licenses
        /// assigned to particular users.
        /// </summary>
        public async Task<MsolAccountLicense[]> GetAllAssignedLicenses(OrganizationO365Settings settings)
        {
            var licensesClient = GetGraphClientLicenses(settings);
            return await licensesClient.GetSubscribedSkus();
        }

        private MicrosoftGraphApiClientLicenses GetGraphClientLicenses(OrganizationO365Settings settings)
        {
            // Uses the same random-GUID fallback as GetGraphClientUsersExt when the settings carry
            // no tenant id.
            var tenantId = settings.TenantId.GetValueOrDefault(Guid.NewGuid()).ToString("D");
            return new MicrosoftGraphApiClientLicenses(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, tenantId);
        }

        /// <summary>
        /// Assigns one offer to one user by running the bulk path with a single-user list and
        /// turning its status into an exception.
        /// </summary>
        public Guid AssignLicenseToUser(OrganizationUser user, OrganizationO365Settings settings,
            O365Offer offer)
        {
            try
            {
                var result = AssignLicenseToUsersInternal(new List<OrganizationUser> { user },
                    settings, offer);

                // With one user the list holds exactly one item: either the user's outcome or,
                // with no tenant, the "TenantId is Empty for organization" entry.
                var assignResult = result.Items.First();
                //Throw Exception in case of errors
                if (!string.IsNullOrEmpty(assignResult.StatusCode))
                {
                    // An empty StatusCode means success; any text, such as that tenant message or
                    // an exception message captured in the bulk loop, becomes the message of the
                    // exception thrown here.
                    throw new Exception(assignResult.StatusCode);
                }
                return result.SkuId;
            }
            catch (Exception e)
            {
                Log.WriteError("AssignLicenseToUser", e);
                // Unlike the bulk method, the single-user path rethrows the original exception
                // after logging instead of passing it through Throw.
                throw;
            }
        }

        private BulkAssignResult AssignLicenseToUsersInternal(List<OrganizationUser> users,
            OrganizationO365Settings settings, O365Offer offer)
        {
            // The SKU is the last path segment of the offer URL parsed as a GUID; for
            // "offers/<guid>" the part after the final slash is parsed, and a segment that is not
            // a GUID makes the Guid constructor throw a FormatException.
            var skuId = new Guid(offer.OfferUrl.Split('/').Last());
            var result = new BulkAssignResult { SkuId = skuId };

            // Without a tenant no user is processed; the result holds a single status item with no
            // user principal name.
            if (!settings.TenantId.HasValue)
            {
                result.Items = new List<BulkAssignResultItem>
                {
                    new()
                    {
                        StatusCode = "TenantId is Empty for organization"
                    }
                };

                return result;
            }

            var organizationTenantId = settings.TenantId.Value;

            foreach (var user in users)
            {
                try
                {
                    // A licenses client is built per user inside the try, so a failure to
                    // construct it is recorded against that user only.
                    var licensesClient = GetGraphLicensesClient(organizationTenantId.ToString("D"));

                    var skuIdString = skuId.ToString("D", CultureInfo.InvariantCulture);

                    // The null argument means no license is removed; the SKU is only added.
                    licensesClient.AssignUserLicense(user.UserPrincipalName, user.AzureObjectId, skuIdString, null);

                    result.Items.Add(new BulkAssignResultItem
                    {
                        UserPrincipalName = user.UserPrincipalName,
                        StatusCode = string.Empty
                    });
                }
                catch (Exception e)
                {
                    // A failure for one user is captured as that user's StatusCode and the loop
                    // continues, so the result has one item per input user in input order.
                    result.Items.Add(new BulkAssignResultItem
                    {
                        UserPrincipalName = user.UserPrincipalName,
                        StatusCode = GetExceptionMessage(e)
                    });
                }
            }

            return result;
        }

        private MicrosoftGraphApiClientLicenses GetGraphLicensesClient(string tenantId)
        {
            return new MicrosoftGraphApiClientLicenses(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, tenantId);
        }

        /// <summary>
        /// Resolves an offer URL to a product id through Partner Center, using the last segment as
        /// the offer id, and yields null when the settings have no tenant.
        /// </summary>
        private async Task<Guid?> GetOfferProductId(OrganizationO365Settings settings, string offerUrl)
        {
            var offerId = offerUrl.Split('/').Last();
            return settings.TenantId.HasValue
                ? await PartnerCenterApiClientSubscriptions.Value.GetOfferProductId(settings.TenantId.Value, offerId)
                : null;
        }

        /// <summary>
        /// Assign Licences to users
        /// </summary>
        /// <param name="users">list of users to asign to</param>
        /// <param name="settings">organization settings</param>
        /// <param name="offer">Offer element</param>
        /// <returns></returns>
        public BulkAssignResult AssignLicenseToUsers(List<OrganizationUser> users, OrganizationO365Settings settings,
            O365Offer offer)
        {
            try
            {
                // Per-user failures are already folded into the result items; only errors outside
                // that loop, such as a bad offer URL, reach the catch below.
                return AssignLicenseToUsersInternal(users, settings, offer);
            }
            catch (Exception e)
            {
                Log.WriteError("AssignLicenseToUsers", e);
                throw Throw(e);
            }
        }

        /// <summary>
        /// Changes user O365 License
        /// </summary>
        /// <param name="userPrincipalName">User's principal name</param>
        /// <param name="azureObjectId">User object Azure AD Id</param>
        /// <param name="settings">Organization Settings</param>
        /// <param name="offerToAdd">License to add</param>
        /// <param name="offerToRemove">License to remove</param>
        /// <returns>SkuId of License</returns>
        public async Task<Guid> ChangeUserLicense(string userPrincipalName, string azureObjectId,
            OrganizationO365Settings settings, O365Offer offerToAdd, O365Offer offerToRemove)
        {
            try
            {
                // With no tenant nothing is changed and Guid.Empty is returned, which callers
                // cannot tell apart from a lookup that found no SKU to add.
                if (settings.TenantId == null)
                {
                    return Guid.Empty;
                }

                // Both offers are resolved to SKU ids before the null check, so the remove lookup
                // always runs whenever a tenant id is present.
                var skuIdToAdd = await PartnerCenterApiClientSubscriptions.Value.GetOfferProductId(
                    settings.TenantId.Value, offerToAdd.OfferId);

                var skuIdToRemove = await PartnerCenterApiClientSubscriptions.Value.GetOfferProductId(
                    settings.TenantId.Value, offerToRemove.OfferId);

                // A missing SKU to add ends the change early; a missing SKU to remove is allowed
                // and passed on as null.
                if (skuIdToAdd == null)
                {
                    return Guid.Empty;
                }

                // Counts failed attempts; the first call plus up to eight retries gives at most
                // nine calls before the last exception propagates.
                var attemptNumb = 0;

                while (true)
                {
                    try
                    {
                        //https://learn.microsoft.com/en-us/azure/active-directory/fundamentals/users-search-enhanced#updating-existing-users-impacted-by-the-change
                        //Due to a known issue, in some cases AAD won't pick up the latest objectID for the user , which will cause license assignment to fail.
                        await PartnerCenterApiClientSubscriptions.Value.ChangeLicensesOfUsers(settings.TenantId.Value,
                            userPrincipalName, azureObjectId, skuIdToAdd.Value, skuIdToRemove);
                        break;
                    }
                    catch (Exception)
                    {
                        attemptNumb++;
                        // After the ninth failure attemptNumb is 9, which is above 8, so the
                        // exception is rethrown to the outer catch.
                        if (attemptNumb > 8)
                        {
                            throw;
                        }

                        // Waits AzureAdPropagationRetryDelayMs between attempts to give the
                        // directory time to pick up the user's current object id.
                        Thread.Sleep(AzureAdPropagationRetryDelayMs);
                    }
                }

                // Returns the SKU that was added so callers can record which license now applies.
                return skuIdToAdd.Value;
            }
            catch (Exception e)
            {
                Log.WriteError("ChangeUserLicense", e);
                throw Throw(e);
            }
        }


        /// <summary>
        /// Same swap as ChangeUserLicense, but with SKU ids given directly, so no Partner Center
        /// lookup is needed and the change goes through the Graph licenses client.
        /// </summary>
        public Guid ChangeUserLicenseBySkuId(string userPrincipalName, string azureObjectId,
            OrganizationO365Settings settings, Guid skuIdToAdd, Guid skuIdToRemove)
        {
            try
            {
                var tenantId = settings.TenantId;
                if (tenantId == null)
                {
                    return Guid.Empty;
                }

                var attemptNumb = 0;

                while (true)
                {
                    // Everything in this try, including building the client, counts as one
                    // attempt, so a client construction failure is retried too.
                    try
                    {
                        //https://learn.microsoft.com/en-us/azure/active-directory/fundamentals/users-search-enhanced#updating-existing-users-impacted-by-the-change
                        //Due to a known issue, in some cases AAD won't pick up the latest objectID for the user , which will cause license assignment to fail.
                        var client = GetGraphLicensesClient(tenantId.Value.ToString("D"));

                        var skuIdToAddString = skuIdToAdd.ToString("D");
                        // Both SKUs are sent in hyphenated D format in one call, so the add and
                        // the remove are applied together.
                        var skuIdToRemoveString = skuIdToRemove.ToString("D");

                        client.AssignUserLicense(userPrincipalName, azureObjectId, skuIdToAddString, skuIdToRemoveString);

                        break;
                    }
                    catch (Exception)
                    {
                        // The retry limit matches ChangeUserLicense: nine calls at most, with the
                        // delay between each failed attempt.
                        attemptNumb++;
                        if (attemptNumb > 8)
                        {
                            throw;
                        }

                        Thread.Sleep(AzureAdPropagationRetryDelayMs);
                    }
                }

                // Returns the added SKU id that was passed in.
                return skuIdToAdd;
            }
            catch (Exception e)
            {
                // Errors are logged under the ChangeUserLicense label, so log entries from both
                // change methods share one name.
                Log.WriteError("ChangeUserLicense", e);
                throw Throw(e);
            }
        }


        /// <summary>
        /// Gathers licenses for many users with one shared Graph client, stamps each with the
        /// user's account id, then tries to enrich them with offer data.
        /// </summary>
        public async Task<List<O365UserLicense>> GetUsersO365LicensesExtra(OrganizationUser[] users,
            OrganizationO365Settings settings)
        {
            var result = new List<O365UserLicense>();

            try
            {
                // Without a tenant the empty list is returned and no Graph call is made.
                if (!settings.TenantId.HasValue)
                {
                    return result;
                }

                var tenantId = settings.TenantId.Value.ToString("D");

                var graphLicensesClient = GetGraphLicensesClient(tenantId);

                foreach (var user in users)
                {
                    // A user whose licenses cannot be read is left out of the result and the loop
                    // moves on; nothing is logged for that user.
                    try
                    {
                        var licenses = graphLicensesClient.GetUserLicenses(user.UserPrincipalName, user.AzureObjectId);

                        foreach (var license in licenses)
                        {
                            // AccountId is set on each license so callers can map the flat result
                            // list back to their users.
                            license.AccountId = user.AccountId;
                        }

                        result.AddRange(licenses);
                    }
                    catch
                    {
                        //skip it
                    }
                }

                // Enrichment failure is logged but not rethrown, so the licenses are still
                // returned, possibly without OfferId or Name.
                try
                {
                    await AddOfferIdsToLicenses(settings.TenantId.Value, result, settings);
                }
                catch (Exception ex)
                {
                    Log.WriteError("GetUsersO365Licenses", ex);
                }
                return result;
            }
            catch (Exception e)
            {
                Log.WriteError("GetUsersO365Licenses", e);

                throw Throw(e);
            }
        }

        /// <summary>
        /// Fills OfferId and Name on each license from the organization's subscriptions, changing
        /// the license objects in place.
        /// </summary>
        private async Task AddOfferIdsToLicenses(Guid tenantId, List<O365UserLicense> licenses,
            OrganizationO365Settings settings)
        {
            // For an indirect partner no subscription lookup is made and every license gets
            // Guid.Empty in D format as its OfferId.
            if (IsIndirectPartner)
            {
                foreach (var license in licenses)
                {
                    license.OfferId = Guid.Empty.ToString("D");
                }

                return;
            }

            //get Microsoft Online Services for all users from the subscription settings
            var subscriptions = await GetMosSubscriptionsExtra(settings);

            foreach (var license in licenses)
            {
                // The license SkuId is compared in D format with EqualsCI, and only Active
                // subscriptions count; with several matches the first in list order wins.
                var sub = subscriptions.FirstOrDefault(s =>
                    s.SkuId.EqualsCI(license.SkuId.ToString("D")) && s.State == MosSubscriptionState.Active);

                // Licenses with no matching active subscription keep their existing OfferId and
                // Name.
                if (sub != null)
                {
                    license.OfferId = sub.OfferId;
                    license.Name = sub.FriendlyName;
                }
            }
        }


        /// <summary>
        /// Removes Office 365 license
        /// </summary>
        /// <param name="userPrincipalName">User's principal name</param>
        /// <param name="azureObjectId">User object Azure AD Id</param>
        /// <param name="settings">Organization Settings</param>
        /// <param name="skuId">SkuId of the license</param>
        public void RemoveLicenseFromUserBySkuId(string userPrincipalName, string azureObjectId,
            OrganizationO365Settings settings, Guid skuId)
        {
            try
            {
                // Without a tenant the method returns silently and no license is removed.
                if (!settings.TenantId.HasValue)
                {
                    return;
                }

                var client = GetGraphLicensesClient(settings.TenantId.Value.ToString("D"));
                var skuIdToRemove = skuId.ToString("D");

                // Passing null as the SKU to add makes this a pure removal of the given SKU.
                client.AssignUserLicense(userPrincipalName, azureObjectId, null, skuIdToRemove);
            }
            catch (Exception e)
            {
                Log.WriteError("RemoveLicenseFromUserBySkuId", e);
                throw Throw(e);
            }
        }

        /// <summary>
        /// Gets User Office 365 ExtraLicenses
        /// </summary>
        /// <param name="userPrincipalName">User's principal name</param>
        /// <param name="azureObjectId">User object Azure AD Id</param>
        /// <param name="settings">Organization Settings</param>
        /// <returns>All the assigned licences for the user</returns>
        public async Task<List<O365UserLicense>> GetUserO365LicensesExtra(string userPrincipalName,
            string azureObjectId, OrganizationO365Settings settings)
        {
            var licenses = new List<O365UserLicense>();

            try
            {
                if (!settings.TenantId.HasValue)
                {
                    return licenses;
                }

                // The simple read polls for the user first, so this can wait up to about 21
                // seconds before any license is read.
                licenses = GetUserO365LicensesSimple(userPrincipalName, azureObjectId, settings);

                //We don't need this additional info for some types of subscriptions
                if (settings.IsExternalTenantBool)
                {
                    return licenses;
                }

                // Offer enrichment here is not wrapped in its own try, unlike the bulk read, so
                // its failure fails the whole call through the outer catch.
                await AddOfferIdsToLicenses(settings.TenantId.Value, licenses, settings); 
                return licenses;
            }
            catch (Exception e)
            {
                Log.WriteError("GetUserO365Licenses", e);

                throw Throw(e);
            }
        }

        /// <summary>
        /// Reads a user's licenses from Graph after first making sure the user can be found, which
        /// lets freshly created users become visible.
        /// </summary>
        public List<O365UserLicense> GetUserO365LicensesSimple(string userPrincipalName,
            string azureObjectId, OrganizationO365Settings settings)
        {
            var licenses = new List<O365UserLicense>();

            try
            {
                if (!settings.TenantId.HasValue)
                {
                    return licenses;
                }

                var client = GetGraphApiClient(settings);

                // Polls for the user: up to seven 3-second sleeps with eight lookups, for a wait
                // of at most 21 seconds, ending early as soon as a lookup returns the user.
                var checkUserRetries = 0;
                while (client.GetUserByObjectId(azureObjectId,
                           userPrincipalName) == null && checkUserRetries < 7)
                {
                    Thread.Sleep(3000);
                    // Wait until user is create and can be retrieved out of graph
                    checkUserRetries++;
                }

                // One more lookup decides the outcome; if the user is still missing, an
                // ApplicationException naming the object id and tenant is thrown and logged below.
                if (client.GetUserByObjectId(azureObjectId, userPrincipalName) == null)
                {
                    throw new ApplicationException($"User '{azureObjectId}' TenantId '{settings.TenantId.Value}' not found");
                }

                var tenantId = settings.TenantId.Value.ToString("D");

                var graphLicensesClient = GetGraphLicensesClient(tenantId);

                // The licenses come from a separate Graph licenses client for the same tenant in D
                // format, not from the client used for the user lookup.
                licenses =
                    graphLicensesClient.GetUserLicenses(userPrincipalName,
                        userObjectId: azureObjectId);

                return licenses;
            }
            catch (Exception e)
            {
                Log.WriteError("GetUserO365LicensesSimple", e);

                throw Throw(e);
            }
        }

        public async Task<O365UserLicense> GetUserO365LicenseExtra(string userPrincipalName, string azureObjectId,
            string skuId, OrganizationO365Settings settings)
        {
            try
            {
                if (!settings.TenantId.HasValue)
                {
                    return null;
                }

                // Reads all of the user's licenses and then picks one, so the same user polling as
                // the simple read applies here.
                var licenses = GetUserO365LicensesSimple(userPrincipalName, azureObjectId, settings);

                if (licenses == null)
                {
                    return null;
                }

                // The SkuId is formatted in D form and compared with the requested string through
                // EqualsCI; if none matches, null is returned.
                var license = licenses.FirstOrDefault(l => l.SkuId.ToString("D").EqualsCI(skuId));

                if (license != null)
                {
                    // Only the chosen license is enriched, so the subscription lookup is skipped
                    // when the user does not hold the SKU.
                    await AddOfferIdsToLicenses(settings.TenantId.Value, new List<O365UserLicense> { license },
                        settings);
                }

                return license;
            }
            catch (Exception e)
            {
                Log.WriteError("GetUserO365LicenseExtra", e);

                throw Throw(e);
            }
        }

        /// <summary>
        /// Gets Office 365 Offer details
        /// </summary>
        /// <param name="offerId">Office 365 offer id</param>
        /// <returns>O365Offer</returns>
        public async Task<O365Offer> GetO365OfferDetail(string offerId)
        {
            try
            {
                // Passes the offer id to Partner Center and returns its details; failures are
                // logged and rethrown through Throw.
                return await PartnerCenterApiClientSubscriptions.Value.GetOfferDetails(offerId);
            }
            catch (Exception e)
            {
                Log.WriteError("GetO365OfferDetail", e);

                throw Throw(e);
            }
        }

        /// <summary>
        /// Gets list of Office 365 Offers 
        /// </summary>
        /// <returns>array O365Offers</returns>
        public async Task<O365Offer[]> GetO365OffersDetail()
        {
            try
            {
                // Returns the full offer list from Partner Center, with the same logging and
                // rethrow as the single-offer method.
                return await PartnerCenterApiClientSubscriptions.Value.GetOffersDetails();
            }
            catch (Exception e)
            {
                Log.WriteError("GetO365OffersDetail", e);

                throw Throw(e);
            }
        }

        /// <summary>
        /// Updates user license services
        /// </summary>
        /// <param name="userPrincipalName">User's principal name</param>
        /// <param name="azureObjectId">User object Azure AD Id</param>
        /// <param name="settings">Organization Settings</param>
        /// <param name="licenses">List of user licenses</param>
        public async Task UpdateUserLicensesServicePlans(string userPrincipalName, string azureObjectId,
            OrganizationO365Settings settings, List<O365UserLicense> licenses)
        {
            try
            {
                // Each license is handled in turn; the first failure stops the loop and licenses
                // after it are left unchanged.
                foreach (var userLicense in licenses)
                {
                    // Reads the service plans the user currently has for this SKU so that an
                    // update is sent only when something differs.
                    var existingLicenses = GetUserO365ServicePlans(userPrincipalName, azureObjectId, settings,
                        userLicense.SkuId);

                    // When the requested plans match the current ones, no call is made for this
                    // license.
                    if (!ServicePlansAreEqual(userLicense.ServicePlans, existingLicenses))
                    {
                        if (IsIndirectPartner)
                        {
                            // A plan marked not in use is sent as disabled, so the request lists
                            // the plans to switch off rather than the ones to keep.
                            var disabledServicePlan = userLicense.ServicePlans.Where(x => !x.IsInUse)
                                .Select(z => z.ServicePlanId).Select(disabledServicePlanGuid =>
                                    disabledServicePlanGuid.ToString()).ToList();

                            // With no tenant id the change is skipped silently for this license.
                            if (settings.TenantId != null)
                            {
                                var tenantId = settings.TenantId.Value.ToString("D");

                                GetGraphLicensesClient(tenantId)
                                    .ChangeUserLicenseServicePlans(userPrincipalName, azureObjectId,
                                        userLicense.SkuId.ToString("D"), disabledServicePlan);
                            }
                        }
                        else
                        {
                            // The disabled list is built the same way for the Partner Center path;
                            // only the service that applies the change differs.
                            var disabledServicePlanIds = userLicense.ServicePlans.Where(x => !x.IsInUse)
                                .Select(z => z.ServicePlanId).Select(disabledServicePlan =>
                                    disabledServicePlan.ToString()).ToList();

                            if (settings.TenantId != null)
                            {
                                // Partner Center receives the SKU as a Guid, while the
                                // indirect-partner path above sends it to Graph as a D-format
                                // string.
                                await PartnerCenterApiClientSubscriptions.Value.ChangeLicenseServicePlans(
                                    settings.TenantId.Value, userPrincipalName, azureObjectId,
                                    userLicense.SkuId, disabledServicePlanIds);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteError("UpdateUserLicensesServicePlans", e);

                throw Throw(e);
            }
        }

        #endregion
    }
}
