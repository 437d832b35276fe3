/*
 * Wraps Partner Center and Microsoft Graph calls for one organization's tenant: license service
 * plans, subscription quantities, app usage reports, new-commerce offer and price sheets,
 * Microsoft 365 groups and user roles. Most methods build a client from the settings' TenantId and
 * the application's client id and secret, make one or a few calls, and map the results into
 * provider types. The group methods log failures and turn a Graph ODataError, thrown directly or
 * wrapped in an AggregateException, into a BusinessErrorException. Creating a group reads it back
 * and adds owners inside retry loops that sleep while the directory still reports the new group as
 * not found. The usage read first tries to switch off report name concealment and then parses the
 * returned CSV.
 */
using CsvHelper;
using Microsoft.Graph.Models.ODataErrors;
using Microsoft.Kiota.Abstractions;
using Microsoft.Extensions.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Linq.Expressions;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Base.Log;
using LogLib = TalleRex.Base.Log.Log;
using System.Web;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using Microsoft.Graph;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices
    {
        /// <summary>
        /// Treats the lists as equal when they have the same length and the number of pairs joined
        /// on the (ServicePlanName, IsInUse) key equals that length. For example, [A/true, B/false]
        /// against [B/false, A/true] gives 2 matches and returns true, while [A/true, B/false]
        /// against [A/true, B/true] gives 1 match and returns false.
        /// </summary>
        private bool ServicePlansAreEqual(List<O365LicenseServicePlan> servicePlans1, List<O365LicenseServicePlan> servicePlans2)
        {
            // Lists of different lengths can never match, so this returns before the join runs.
            if (servicePlans1.Count != servicePlans2.Count) return false;
            var matchCount = servicePlans1.Join(servicePlans2,
                sp1 => new { sp1.ServicePlanName, sp1.IsInUse },
                sp2 => new { sp2.ServicePlanName, sp2.IsInUse },
                (sp1, sp2) => sp1)
                .Count();
            return servicePlans1.Count == matchCount;
        }

        /// <summary>
        /// Returns the empty GUID, in "D" format, when the settings have no tenant or Partner
        /// Center returns no product id. Callers therefore always get a GUID string and never null.
        /// </summary>
        public async Task<string> GetProductSkuId(OrganizationO365Settings o365Settings, O365Offer offer)
        {
            if (!o365Settings.TenantId.HasValue)
                return Guid.Empty.ToString("D");
            var productSkuId = await this.PartnerCenterApiClientSubscriptions.Value.GetOfferProductId(o365Settings.TenantId.Value, offer.OfferId);
            return productSkuId?.ToString("D") ?? Guid.Empty.ToString("D");
        }

        /// <summary>
        /// Reads the user's licenses through Graph and returns the service plans of the license
        /// whose SkuId equals skuId. It returns an empty list when there is no tenant or no
        /// matching license. Any failure is logged and then thrown as the exception that this.Throw
        /// returns.
        /// </summary>
        public List<O365LicenseServicePlan> GetUserO365ServicePlans(string userPrincipalName, string azureObjectId,
            OrganizationO365Settings settings, Guid skuId)
        {
            var result = $"{nameof(GetUserO365ServicePlans)}";
            Log.WriteStart(result);
            try
            {
                var servicePlans = new List<O365LicenseServicePlan>();
                if (!settings.TenantId.HasValue)
                    return servicePlans;
                var tenantId = settings.TenantId!.Value.ToString("D");
                var client = GetGraphLicensesClient(tenantId);
                var licenses = client.GetUserLicenses(userPrincipalName, azureObjectId);
                // If several licenses share the SkuId, only the first one's plans are used, and a
                // null ServicePlans also becomes an empty list.
                return licenses.FirstOrDefault(l => l.SkuId == skuId)?.ServicePlans ?? new List<O365LicenseServicePlan>();
            }
            catch (Exception ex)
            {
                Log.WriteError(result, ex);
                throw this.Throw(ex);
            }
            finally
            {
                Log.WriteEnd(result);
            }
        }

        /// <summary>
        /// Chooses the source by partner type. A non-indirect partner reads the plans from Partner
        /// Center, and an indirect partner falls back to the Graph read in GetUserO365ServicePlans.
        /// Log entries carry the same name as the Graph variant.
        /// </summary>
        public async Task<List<O365LicenseServicePlan>> GetUserO365ServicePlansByPartnerAPI(string userPrincipalName, string azureObjectId,
            OrganizationO365Settings settings, Guid skuId)
        {
            var result = $"{nameof(GetUserO365ServicePlans)}";
            Log.WriteStart(result);
            try
            {
                var servicePlans = new List<O365LicenseServicePlan>();
                if (!settings.TenantId.HasValue)
                    return servicePlans;
                
                if (!this.IsIndirectPartner)
                {
                    servicePlans = await this.PartnerCenterApiClientSubscriptions.Value.GetUserLicenseServicePlans(settings.TenantId.Value, userPrincipalName, azureObjectId, skuId);
                }    
                else
                {
                    // Runs synchronously inside this async method, so the Graph call blocks the
                    // current thread.
                    servicePlans = this.GetUserO365ServicePlans(userPrincipalName, azureObjectId, settings, skuId);                                               
                }
                
                return servicePlans;

            }
            catch (Exception ex)
            {
                Log.WriteError(result, ex);
                throw this.Throw(ex);
            }
            finally
            {
                Log.WriteEnd(result);
            }
        }

        /// <summary>
        /// Sends the new quantity and state action to Partner Center only when the settings carry a
        /// TenantId. Without one, nothing is sent and no error is raised. The method returns null
        /// in every successful path.
        /// </summary>
        public async Task<Guid?> UpdateOfferSubscriptionsQuantity(OrganizationO365Settings settings,
            O365Offer offer, int quantity,
            SubscriptionStateAction subscriptionAction)
        {
            var result = "UpdateOfferLicenseQuantity";
            Log.WriteStart(result);
            try
            {
                if (settings.TenantId.HasValue)
                {
                    await this.PartnerCenterApiClientSubscriptions.Value.UpdateSubscription(settings.TenantId.Value, offer.OfferId, quantity, subscriptionAction);
                    // Completion is logged at warning level.
                    Log.WriteWarning(result + " finished");
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(result, ex);
                throw this.Throw(ex);
            }
            finally
            {
                Log.WriteEnd(result);
            }
            return null;
        }

        public M365AppUserDetail[] GetM365AppUsages(OrganizationO365Settings settings, M365AppUsagePeriod period)
        {
            // With null settings or no TenantId, tenantId is null and is still passed on to both
            // report clients.
            var tenantId = settings?.TenantId?.ToString("D");
            // Runs before the CSV download so that the report can carry readable user names. If it
            // fails, it only logs, and the read goes ahead with concealed names.
            EnsureReportNamesVisible(tenantId, settings);
            Api.GraphRestApiClientM365AppUsage graphClient;
            try
            {
                graphClient = new Api.GraphRestApiClientM365AppUsage(tenantId, this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
                // Blocks on the asynchronous download through Task.Run, so this method stays
                // synchronous for its callers.
                var csv = Task.Run(async () => await graphClient.GetM365AppUseDetailCsv(period))
                    .GetAwaiter().GetResult();
                // An empty or whitespace response gives an empty array, so the parser is never
                // handed blank input.
                if (string.IsNullOrWhiteSpace(csv)) return Array.Empty<M365AppUserDetail>();
                using var textReader = new StringReader(csv);
                using var csvReader = new CsvReader(textReader, CultureInfo.InvariantCulture, false);
                csvReader.Context.RegisterClassMap<M365AppUserDetailCsvMap>();
                // Distinct with the UserPrincipalName comparer keeps only the first row for each
                // name. For example, two rows for the same user produce one record.
                return csvReader.GetRecords<M365AppUserDetail>().Distinct(new TalleRex.Providers.Base.Common.EqualityComparer<M365AppUserDetail, string>(detail => detail.UserPrincipalName)).ToList().ToArray();
            }
            catch (HttpRequestException ex)
            {
                throw new BusinessErrorException(new[]{new BusinessError()
                {
                    // Uses the HTTP status as the business error code, so a 403 response becomes
                    // code "403". Other exception types are not caught here and propagate
                    // unchanged.
                    Code = ((int)ex.StatusCode!.Value).ToString(CultureInfo.InvariantCulture),
                    Message = ex.Message,
                }});
            }
        }

        /// <summary>
        /// Usage reports (Graph <c>/reports/</c> — the admin center Usage
        /// reports) render member user names concealed by default
        /// (<c>displayConcealedNames</c>), so the per-user CSV carries
        /// opaque GUIDs even with the right report permission. Turns the
        /// flag off so names are readable. Idempotent and best-effort:
        /// a read/write failure only logs a warning, so the usage read
        /// degrades to concealed names instead of failing the whole call.
        /// </summary>
        private void EnsureReportNamesVisible(string tenantId, OrganizationO365Settings settings)
        {
            // The same client serves both the settings read and the later write.
            var client = new Api.GraphRestApiClientReports(tenantId, this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            bool concealed;
            try
            {
                // Only an explicit true counts as concealed. Null settings or a null flag are
                // taken as not concealed, and no write is attempted.
                concealed = client.GetAdminReportSettings()?.DisplayConcealedNames == true;
            }
            catch (Exception ex)
            {
                LogLib.WriteWarning($"GetM365AppUsages: could not read report settings for tenant {tenantId}; " +
                    $"continuing with the usage read. {ex.Message}");
                // A failed read returns at once, so no write is tried against an unknown state.
                return;
            }
            if (!concealed) return;
            // Read-only scopes cannot lift concealment — skip the write attempt.
            if (settings != null && settings.AppPermissionsReadOnly)
            {
                LogLib.WriteWarning(
                    $"GetM365AppUsages: usage reports are concealed for tenant {tenantId} and the tenant " +
                    "application is read-only, so concealment cannot be turned off. App usage will be " +
                    "unavailable until the customer clears Microsoft 365 admin center > Settings > Org " +
                    "settings > Services > Reports > 'Conceal user, group, and site names in all reports'.");
                return;
            }
            try
            {
                // Passing false clears the concealment flag. A failure here is logged and
                // swallowed, so GetM365AppUsages carries on.
                client.UpdateAdminReportSettings(false);
                LogLib.WriteInfo($"GetM365AppUsages: turned off usage-report name concealment for tenant {tenantId}.");
            }
            catch (Exception ex)
            {
                LogLib.WriteWarning($"GetM365AppUsages: failed to turn off usage-report name concealment for tenant {tenantId}; " +
                    $"continuing with the usage read, which will return concealed names. {ex.Message}");
            }
        }

        public NewCommerceOffer[] GetNewCommerceOffers(int year, int month)
        {
            // The period is formatted as four-digit year plus two-digit month. For example, year
            // 123 and month 4 give "012304".
            using (var textReader = new StringReader(this.PartnerCenterRestApiClientNewCommerce.Value.GetOfferMatrixCsv($"{year:0000}{month:00}")))
            using (var csvReader = new CsvReader(textReader, CultureInfo.InvariantCulture, false))
            {
                // The class map decides how CSV columns bind to NewCommerceOffer. The records are
                // materialized before the readers are disposed.
                csvReader.Context.RegisterClassMap<NewCommerceOfferCsvMap>();
                return csvReader.GetRecords<NewCommerceOffer>().ToList().ToArray();
            }
        }

        public NewCommercePrice[] GetNewCommercePriceList(string market)
        {
            // Downloads the price sheet for the given market and parses it with the price-list
            // map, in the same way as the offer matrix.
            using (var textReader = new StringReader(this.PartnerCenterRestApiClientNewCommerce.Value.GetPriceSheetCsv(market)))
            using (var csvReader = new CsvReader(textReader, CultureInfo.InvariantCulture, false))
            {
                csvReader.Context.RegisterClassMap<NewCommercePriceListCsvMap>();
                return csvReader.GetRecords<NewCommercePrice>().ToList().ToArray();
            }
        }


        /// <summary>
        /// Creates the group, reads it back, then adds each owner, with both the read and the owner
        /// steps retried while the directory has not caught up. The returned id comes from the
        /// group that was read back. A null owners array adds no owners.
        /// </summary>
        public string CreateMicrosoft365Group(OrganizationO365Settings settings, string displayName, string description, string mailNickName, string[] ownersUserPrincipalNames)
        {
            try
            {
                var graphClient = this.GetGraphApiClient(settings, false);
                var groupId = graphClient.CreateMicrosoft365Group(displayName, mailNickName, description);
                // Reading back straight after creation can fail with not found for a while, so
                // GetGroupWithRetry absorbs up to four such failures.
                var createdGroup = GetGroupWithRetry(graphClient, groupId);
                foreach (var ownerUserPrincipalName in ownersUserPrincipalNames ?? Array.Empty<string>())
                    AddGroupOwnerWithRetry(graphClient, createdGroup.ObjectId, ownerUserPrincipalName);
                return createdGroup.ObjectId;
            }
            catch (Exception ex)
            {
                Log.WriteError(MethodInfo.GetCurrentMethod()?.Name, ex);
                // Graph errors become BusinessErrorException, whether thrown directly or as the
                // first inner exception of an AggregateException. Any other exception is rethrown
                // with its original stack trace.
                if (ex is ODataError oDataError)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
                else if (ex is AggregateException aggregateException && aggregateException.InnerException is ODataError innerException)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(innerException);
                else
                    throw;
            }
        }

        /// <summary>
        /// Maps every group returned by Graph through ConvertToMicrosoft365Group. Unlike the other
        /// group reads, it does not translate errors.
        /// </summary>
        private List<Microsoft365Group> GetAllMicrosoft365GroupsInternal(OrganizationO365Settings settings)
        {
            var graphClient = this.GetGraphApiClient(settings);
            return graphClient.GetMicrosoft365Groups().Select(ConvertToMicrosoft365Group).ToList();
        }

        /// <summary>
        /// Public entry point that returns the internal listing unchanged.
        /// </summary>
        public List<Microsoft365Group> GetAllMicrosoft365Groups(OrganizationO365Settings settings)
        {
            return this.GetAllMicrosoft365GroupsInternal(settings);
        }

        /// <summary>
        /// Returns null when Graph yields a null group, because ConvertToMicrosoft365Group maps
        /// null to null.
        /// </summary>
        public Microsoft365Group? GetMicrosoft365Group(OrganizationO365Settings settings, string groupId)
        {
            try
            {
                var graphClient = this.GetGraphApiClient(settings);
                var group = graphClient.GetGroup(groupId);
                return ConvertToMicrosoft365Group(group);
            }
            catch (Exception ex)
            {
                Log.WriteError(MethodInfo.GetCurrentMethod()?.Name, ex);
                if (ex is ODataError oDataError)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
                else if (ex is AggregateException aggregateException && aggregateException.InnerException is ODataError innerException)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(innerException);
                else
                    throw;
            }
        }

        public List<Microsoft365Group> GetMicrosoft365GroupsByDisplayName(OrganizationO365Settings settings, string displayName)
        {
            try
            {
                var graphClient = this.GetGraphApiClient(settings);
                // Null conversions are filtered out. The trailing ! only tells the compiler that
                // the list holds no nulls.
                return graphClient.GetGroupsByDisplayName(displayName).Select(ConvertToMicrosoft365Group).Where(group => group != null).ToList()!;
            }
            catch (Exception ex)
            {
                Log.WriteError(MethodInfo.GetCurrentMethod()?.Name, ex);
                if (ex is ODataError oDataError)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
                else if (ex is AggregateException aggregateException && aggregateException.InnerException is ODataError innerException)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(innerException);
                else
                    throw;
            }
        }

        /// <summary>
        /// Copies the listed fields one to one from the API entity into the provider type, and
        /// returns null for a null input.
        /// </summary>
        private Microsoft365Group? ConvertToMicrosoft365Group(O365Group? group)
        {
            if (group == null) return null;
            return new Microsoft365Group()
            {
                DisplayName = group.DisplayName,
                ObjectId = group.ObjectId,
                Description = group.Description,
                Mail = group.Mail,
                MailEnabled = group.MailEnabled,
                Owners = group.Owners,
                SecurityEnabled = group.SecurityEnabled,
                MailNickname = group.MailNickname
            };
        }

        /// <summary>
        /// Detects Microsoft Graph errors that mean "the object does not exist in
        /// Azure AD yet" - the expected case right after creating a Microsoft 365
        /// group, whose /groups/{id} entry can lag behind creation by several
        /// seconds while Azure AD replicates.
        /// </summary>
        private static bool IsAzureAdResourceNotFound(Exception e)
        {
            // Flatten unwraps nested AggregateExceptions, so the first inner exception is what
            // gets tested as an ODataError. If the argument is not an aggregate, it is tested as
            // it is.
            var exception = e is AggregateException aggregateException ? aggregateException.Flatten().InnerException ?? e : e;
            if (exception is ODataError oDataError)
            {
                // Either the Azure AD not-found error code or the Graph not-found status code is
                // enough to count as not found.
                if (oDataError.Error?.Code == AzureAdResourceNotFoundCode)
                    return true;
                if (oDataError.ResponseStatusCode == GraphNotFoundStatusCode)
                    return true;
            }
            // Otherwise it falls back to checking the message text of the original exception e,
            // not of the unwrapped one.
            return e.Message.Contains("does not exist", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads a Microsoft 365 group, retrying while Azure AD has not finished
        /// materializing the group after it was just created.
        /// </summary>
        private static O365Group GetGroupWithRetry(IGraphApiClient graphClient, string groupId)
        {
            // Attempts 1 to 4 catch a not-found error, log it and sleep
            // AzureAdPropagationRetryDelayMs. On attempt 5 the filter fails, so the error
            // propagates. That is at most four waits in total. Errors that are not not-found
            // propagate on the first attempt.
            for (int attempt = 1; attempt <= 5; attempt++)
            {
                try
                {
                    return graphClient.GetGroup(groupId);
                }
                catch (Exception e) when (IsAzureAdResourceNotFound(e) && attempt < 5)
                {
                    Log.WriteInfo($"GetGroup retry {attempt}/{5} for group '{groupId}': " +
                        $"Azure AD replication lag, waiting {AzureAdPropagationRetryDelayMs}ms");
                    Thread.Sleep(AzureAdPropagationRetryDelayMs);
                }
            }
            return graphClient.GetGroup(groupId);
        }

        /// <summary>
        /// Adds a Microsoft 365 group owner, retrying while Azure AD has not
        /// replicated the group's directory object yet.
        /// </summary>
        private static void AddGroupOwnerWithRetry(IGraphApiClient graphClient, string groupId, string ownerUserPrincipalName)
        {
            // Uses the same five-attempt pattern as GetGroupWithRetry. A fifth not-found failure
            // propagates to CreateMicrosoft365Group, which translates it.
            for (int attempt = 1; attempt <= 5; attempt++)
            {
                try
                {
                    graphClient.AddGroupOwner(groupId, ownerUserPrincipalName);
                    // Returning on success keeps the loop from adding the same owner again.
                    return;
                }
                catch (Exception e) when (IsAzureAdResourceNotFound(e) && attempt < 5)
                {
                    Log.WriteInfo($"AddGroupOwner retry {attempt}/{5} for '{ownerUserPrincipalName}' " +
                        $"on group '{groupId}': Azure AD replication lag, waiting {AzureAdPropagationRetryDelayMs}ms");
                    Thread.Sleep(AzureAdPropagationRetryDelayMs);
                }
            }
        }

        /// <summary>
        /// Deletes through Graph and applies the same error translation as the other group
        /// operations.
        /// </summary>
        public void DeleteMicrosoft365Group(OrganizationO365Settings settings, string groupId)
        {
            try
            {
                this.GetGraphApiClient(settings).DeleteGroup(groupId);
            }
            catch (Exception ex)
            {
                Log.WriteError(MethodInfo.GetCurrentMethod()?.Name, ex);
                if (ex is ODataError oDataError)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
                else if (ex is AggregateException aggregateException && aggregateException.InnerException is ODataError innerException)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(innerException);
                else
                    throw;
            }
        }

        /// <summary>
        /// Updates the group's properties, reads the group, then brings its owners in line with
        /// ownersUserPrincipalNames. For example, requested [a, b] against existing [b, c] adds a
        /// and removes c. Owners are added before any are removed, so the new owners are already in
        /// place when the old ones are taken off.
        /// </summary>
        public void UpdateMicrosoft365Group(OrganizationO365Settings settings, string groupId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
        {
            try
            {
                var graphClient = this.GetGraphApiClient(settings);
                graphClient.UpdateMicrosoft365Group(groupId, displayName, mailNickname, description);
                // This read has no retry, unlike the read in CreateMicrosoft365Group.
                var existingO365Group = graphClient.GetGroup(groupId);
                // Contains compares the names exactly, so a name that differs only in case counts
                // as a different owner.
                foreach (var ownerUserPrincipalName in ownersUserPrincipalNames.Where(o => !existingO365Group.Owners.Contains(o)))
                    graphClient.AddGroupOwner(existingO365Group.ObjectId, ownerUserPrincipalName);
                foreach (var o365Owner in existingO365Group.Owners.Where(o => !ownersUserPrincipalNames.Contains(o)))
                    graphClient.RemoveGroupOwner(existingO365Group.ObjectId, o365Owner);
            }
            catch (Exception ex)
            {
                Log.WriteError(MethodInfo.GetCurrentMethod()?.Name, ex);
                if (ex is ODataError oDataError)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
                else if (ex is AggregateException aggregateException && aggregateException.InnerException is ODataError innerException)
                    throw Api.Helpers.BusinessErrorExceptionHelper.GetBusinessErrorException(innerException);
                else
                    throw;
            }
        }

        /// <summary>
        /// Builds a roles client for the tenant and delegates the mapping to
        /// GetO365UserRolesInternal.
        /// </summary>
        public O365UserRoles GetO365UserRoles(OrganizationO365Settings settings, string userPrincipalName, string azureObjectId)
        {
            var graphClient = this.GetGraphRolesClient(settings);
            return GetO365UserRolesInternal(userPrincipalName, azureObjectId, graphClient);
        }

        /// <summary>
        /// Starts from User and ORs in the role flag for each template id. Ids that fail to parse
        /// or map are skipped silently. User is then cleared whenever any ids came back. For
        /// example, ids mapping to X and Y give X|Y without User. If every id fails to map, the
        /// User flag is still cleared and no role flag is added.
        /// </summary>
        private O365UserRoles GetO365UserRolesInternal(string userPrincipalName, string azureObjectId, Api.MicrosoftGraphApiClientUsersRoles graphClient)
        {
            O365UserRoles roles = O365UserRoles.User;

            var roleTemplateIds = graphClient.GetUserRolesTemplateIds(azureObjectId, userPrincipalName);
            // A null or empty id list leaves the result at User alone.
            if (roleTemplateIds?.Any() != true)
                roles = O365UserRoles.User;
            else
            {
                foreach (var roleTemplateId in roleTemplateIds)
                {
                    try
                    {
                        roles |= this.GetRoleByRoleId(new Guid(roleTemplateId));
                    }
                    catch (Exception) { }
                }
                roles &= ~O365UserRoles.User;
            }
            return roles;
        }

        private Core.Providers.MicrosoftOnline.Api.MicrosoftGraphApiClientUsersRoles GetGraphRolesClient(OrganizationO365Settings settings)
        {
            // Falls back to a new random GUID when the settings have no TenantId.
            var tenantId = (settings.TenantId ?? Guid.NewGuid()).ToString("D");
            return new Core.Providers.MicrosoftOnline.Api.MicrosoftGraphApiClientUsersRoles(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);
        }
    }
}
