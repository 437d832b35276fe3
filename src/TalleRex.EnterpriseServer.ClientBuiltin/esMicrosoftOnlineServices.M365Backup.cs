/*
 * Provides asynchronous versions of Azure monitoring, Microsoft 365 backup, product and offer
 * operations. Each method runs the matching synchronous method of the _base object on a
 * thread-pool thread through Task.Run and awaits it. Arguments reach _base unchanged, and results
 * come back unchanged except in the two product queries, which convert their result to an array.
 * Nothing here validates input, catches exceptions or keeps state of its own, so an exception
 * thrown by _base surfaces to the awaiting caller. No method takes a cancellation token, and any
 * required order between calls is left to the caller.
 */
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.HostedSolution;
using System;
using System.Data;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public partial class esMicrosoftOnlineServices
    {

        #region AzureRM

        /// <summary>
        /// With retentionInDays 30 and a two-element windowsEventLogNames array, _base receives
        /// exactly 30 and the same array reference. No range or null check happens at this layer.
        /// </summary>
        public async Task<ResultObject> CreateOrUpdateAzureOMSWorkspaceAsync(int itemId, string resourceGroupName, string workspaceName,
            string azureLocation, int retentionInDays, string[] windowsEventLogNames, SkuNameEnum sku)
        {
            // The lambda captures the parameters and Task.Run queues the blocking _base call,
            // which leaves the calling thread free while the work runs.
            return await Task.Run(() => _base.CreateOrUpdateAzureOMSWorkspace(itemId, resourceGroupName, workspaceName, azureLocation, retentionInDays, windowsEventLogNames, sku));
        }

        /// <summary>
        /// Remove and create take the same resourceGroupName and workspaceName pair. Nothing here
        /// links the two calls, so the caller must pass matching values.
        /// </summary>
        public async Task<ResultObject> RemoveAzureOMSWorkspaceAsync(int itemId, string resourceGroupName, string workspaceName)
        {
            return await Task.Run(() => _base.RemoveAzureOMSWorkspace(itemId, resourceGroupName, workspaceName));
        }

        /// <summary>
        /// Takes only itemId. Which single workspace comes back, out of those
        /// GetAzureOMSWorkspacesAsync would list, is decided inside _base.
        /// </summary>
        public async Task<AzureOMSWorkspace> GetAzureOMSWorkspaceAsync(int itemId)
        {
            return await Task.Run(() => _base.GetAzureOMSWorkspace(itemId));
        }

        public async Task<AzureOMSWorkspace[]> GetAzureOMSWorkspacesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetAzureOMSWorkspaces(itemId));
        }

        /// <summary>
        /// The array from _base is returned as it is, so a null or empty result reaches the caller
        /// unchanged.
        /// </summary>
        public async Task<AzureActivityItem[]> QueryAzureActivityAlertsAsync(int itemId, string resourceGroupName, string workspaceName)
        {
            return await Task.Run(() => _base.QueryAzureActivityAlerts(itemId, resourceGroupName, workspaceName));
        }

        #endregion

        #region Azure Backup for Microsoft 365

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview> GetM365BackupProtectionOverviewAsync(int itemId)
        {
            return await Task.Run(() => _base.GetM365BackupProtectionOverview(itemId));
        }

        /// <summary>
        /// Has the same return type as GetM365BackupProtectionOverviewAsync, and the two differ
        /// only in which _base method they invoke.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview> GetM365BackupProtectionOverviewWithUnitsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetM365BackupProtectionOverviewWithUnits(itemId));
        }

        /// <summary>
        /// workloadName and policyId are forwarded as plain strings, with no check here that the
        /// policy belongs to that workload.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionUnitList> GetM365BackupProtectionUnitsAsync(int itemId, string workloadName, string policyId)
        {
            return await Task.Run(() => _base.GetM365BackupProtectionUnits(itemId, workloadName, policyId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRegressionReport> CheckM365BackupProtectionAsync(int itemId)
        {
            return await Task.Run(() => _base.CheckM365BackupProtection(itemId));
        }

        /// <summary>
        /// authCode and redirectUri are passed together to _base, and confirmTakeover is forwarded
        /// untouched. Any difference between confirmed and unconfirmed runs therefore lives in
        /// _base, as does the later state read by ResumeM365BackupTakeoverAsync and
        /// GetM365BackupTakeoverProgressAsync, which take only itemId.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverResult> RunM365BackupTakeoverAsync(int itemId, string authCode, string redirectUri, bool confirmTakeover, string subscriptionId, string resourceGroup, string region)
        {
            return await Task.Run(() => _base.RunM365BackupTakeover(itemId, authCode, redirectUri, confirmTakeover, subscriptionId, resourceGroup, region));
        }

        /// <summary>
        /// resourceIds is passed by reference. If the caller changes the array before the queued
        /// task reads it, that changes what _base receives.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> CreateM365BackupPolicyAsync(int itemId, string workloadName, string displayName, string[] resourceIds)
        {
            return await Task.Run(() => _base.CreateM365BackupPolicy(itemId, workloadName, displayName, resourceIds));
        }

        /// <summary>
        /// addResourceIds and removeUnitIds are independent arrays. This layer accepts either one
        /// null or empty, and how that case is handled is up to _base.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> UpdateM365BackupPolicyUnitsAsync(int itemId, string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds)
        {
            return await Task.Run(() => _base.UpdateM365BackupPolicyUnits(itemId, workloadName, policyId, addResourceIds, removeUnitIds));
        }

        /// <summary>
        /// Takes both policyId and displayName. Which one _base acts on when both are supplied is
        /// not decided here.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> BulkProtectM365BackupUnitsAsync(int itemId, string workloadName, string policyId, string displayName, string[] resourceIds)
        {
            return await Task.Run(() => _base.BulkProtectM365BackupUnits(itemId, workloadName, policyId, displayName, resourceIds));
        }

        /// <summary>
        /// jobId is passed through unchecked, so pairing it with the right workloadName and
        /// policyId is the caller's responsibility.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> GetM365BackupBulkJobStatusAsync(int itemId, string workloadName, string policyId, string jobId)
        {
            return await Task.Run(() => _base.GetM365BackupBulkJobStatus(itemId, workloadName, policyId, jobId));
        }

        /// <summary>
        /// expression travels as raw text, and any parsing or validation of it happens in _base.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult> CreateM365BackupInclusionRuleAsync(int itemId, string workloadName, string policyId, string expression)
        {
            return await Task.Run(() => _base.CreateM365BackupInclusionRule(itemId, workloadName, policyId, expression));
        }

        /// <summary>
        /// Takes the same three arguments as ActivateM365BackupPolicyAsync. Neither method tracks
        /// whether a policy is currently active.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> DeactivateM365BackupPolicyAsync(int itemId, string workloadName, string policyId)
        {
            return await Task.Run(() => _base.DeactivateM365BackupPolicy(itemId, workloadName, policyId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult> UpdateM365BackupInclusionRuleAsync(int itemId, string workloadName, string policyId, string ruleId, string expression)
        {
            return await Task.Run(() => _base.UpdateM365BackupInclusionRule(itemId, workloadName, policyId, ruleId, expression));
        }

        /// <summary>
        /// unprotectEnrolledItems and confirmDeletion are separate flags forwarded as given. No
        /// default or combination rule is applied between them here.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult> DeleteM365BackupInclusionRuleAsync(int itemId, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion)
        {
            return await Task.Run(() => _base.DeleteM365BackupInclusionRule(itemId, workloadName, policyId, ruleId, unprotectEnrolledItems, confirmDeletion));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> RenameM365BackupPolicyAsync(int itemId, string workloadName, string policyId, string displayName)
        {
            return await Task.Run(() => _base.RenameM365BackupPolicy(itemId, workloadName, policyId, displayName));
        }

        /// <summary>
        /// confirmDeletion is forwarded as is, and this method performs no confirmation step of its
        /// own.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> DeleteM365BackupPolicyAsync(int itemId, string workloadName, string policyId, bool confirmDeletion)
        {
            return await Task.Run(() => _base.DeleteM365BackupPolicy(itemId, workloadName, policyId, confirmDeletion));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> ActivateM365BackupPolicyAsync(int itemId, string workloadName, string policyId)
        {
            return await Task.Run(() => _base.ActivateM365BackupPolicy(itemId, workloadName, policyId));
        }

        /// <summary>
        /// Takes only itemId, and every preflight check is carried out by _base.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPreflightResult> CheckM365BackupPreflightAsync(int itemId)
        {
            return await Task.Run(() => _base.CheckM365BackupPreflight(itemId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverProgress> GetM365BackupTakeoverProgressAsync(int itemId)
        {
            return await Task.Run(() => _base.GetM365BackupTakeoverProgress(itemId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult> GetM365BackupBillingPoliciesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetM365BackupBillingPolicies(itemId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupSiteListResult> GetM365BackupSitesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetM365BackupSites(itemId));
        }

        public async Task<OrganizationSecurityGroup[]> GetM365BackupDirectoryGroupsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetM365BackupDirectoryGroups(itemId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupNotificationEnrolmentResult> EnrolM365BackupNotificationRecipientAsync(int itemId, string authCode, string redirectUri, string email)
        {
            return await Task.Run(() => _base.EnrolM365BackupNotificationRecipient(itemId, authCode, redirectUri, email));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverResult> ResumeM365BackupTakeoverAsync(int itemId)
        {
            return await Task.Run(() => _base.ResumeM365BackupTakeover(itemId));
        }

        /// <summary>
        /// Returns the same result type as GetM365BackupBillingPoliciesAsync, so a provisioning
        /// outcome can be read the same way as a listing.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult> ProvisionM365BackupBillingPolicyAsync(int itemId, string subscriptionId, string resourceGroup, string region)
        {
            return await Task.Run(() => _base.ProvisionM365BackupBillingPolicy(itemId, subscriptionId, resourceGroup, region));
        }

        /// <summary>
        /// Shares its result type with ReactivateM365BackupPoliciesAsync. Both take only itemId,
        /// and no ordering between them is enforced here.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupOnboardingResult> EnableM365BackupBillingServiceAsync(int itemId)
        {
            return await Task.Run(() => _base.EnableM365BackupBillingService(itemId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupOnboardingResult> ReactivateM365BackupPoliciesAsync(int itemId)
        {
            return await Task.Run(() => _base.ReactivateM365BackupPolicies(itemId));
        }

        /// <summary>
        /// The DateTime values keep their Kind, so nothing is converted to UTC or local time before
        /// _base receives them. There is also no check that startDateTime comes before endDateTime,
        /// and preference is passed as free text.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestorePointSearch> SearchM365BackupRestorePointsAsync(int itemId, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference)
        {
            return await Task.Run(() => _base.SearchM365BackupRestorePoints(itemId, protectionUnitIds, startDateTime, endDateTime, preference));
        }

        /// <summary>
        /// Takes one protectionUnitId and a queryExpression, unlike the search method, which takes
        /// an array of unit ids and a preference.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestorePointSearch> BrowseM365BackupRestorePointsAsync(int itemId, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression)
        {
            return await Task.Run(() => _base.BrowseM365BackupRestorePoints(itemId, protectionUnitId, startDateTime, endDateTime, queryExpression));
        }

        /// <summary>
        /// The activate flag and destinationType string are forwarded without interpretation. An
        /// empty restorePointIds array also reaches _base as it is.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession> StartM365BackupRestoreAsync(int itemId, string workloadName, string[] restorePointIds, string destinationType, bool activate)
        {
            return await Task.Run(() => _base.StartM365BackupRestore(itemId, workloadName, restorePointIds, destinationType, activate));
        }

        /// <summary>
        /// Takes one restorePointId together with a searchResponseId, instead of the array of
        /// restore point ids used by StartM365BackupRestoreAsync.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession> StartM365BackupGranularRestoreAsync(int itemId, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate)
        {
            return await Task.Run(() => _base.StartM365BackupGranularRestore(itemId, workloadName, restorePointId, searchResponseId, destinationType, activate));
        }

        /// <summary>
        /// Looks up a single session by restoreSessionId within workloadName.
        /// GetM365BackupRestoreSessionsAsync takes only itemId and returns the list type.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession> GetM365BackupRestoreSessionAsync(int itemId, string workloadName, string restoreSessionId)
        {
            return await Task.Run(() => _base.GetM365BackupRestoreSession(itemId, workloadName, restoreSessionId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSessionList> GetM365BackupRestoreSessionsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetM365BackupRestoreSessions(itemId));
        }

        /// <summary>
        /// start and end are forwarded with no ordering check or time-zone conversion.
        /// </summary>
        public async Task<BackupReportEvent[]> GetM365BackupReportEventsAsync(int itemId, DateTime start, DateTime end)
        {
            return await Task.Run(() => _base.GetM365BackupReportEvents(itemId, start, end));
        }

        /// <summary>
        /// result is a nullable int and null is forwarded as null, so what a null filter means is
        /// set by _base. The columns of the returned DataTable are also defined there.
        /// </summary>
        public async Task<DataTable> GetM365BackupReportObjectsByDateAsync(int itemId, DateTime date, int? result)
        {
            return await Task.Run(() => _base.GetM365BackupReportObjectsByDate(itemId, date, result));
        }

        #endregion

        #region Products and offers

        /// <summary>
        /// Unlike the other methods, this one converts the awaited result with ToArray, which
        /// produces a new array. A null result from _base would fail at that conversion instead of
        /// coming back as null.
        /// </summary>
        public async Task<MicrosoftProduct[]> GetMicrosoftProductsAsync()
        {
            return (await Task.Run(() => _base.GetMicrosoftProducts())).ToArray();
        }

        /// <summary>
        /// Converts its result with ToArray in the same way as GetMicrosoftProductsAsync, with the
        /// same behaviour on a null result.
        /// </summary>
        public async Task<MicrosoftProductServicePlan[]> GetProductServicePlansAsync(string id)
        {
            return (await Task.Run(() => _base.GetProductServicePlans(id))).ToArray();
        }

        /// <summary>
        /// Returns a plain Task that completes when the import in _base finishes. An import failure
        /// surfaces as this task's exception.
        /// </summary>
        public async Task ImportMicrosoftProductsFromInternetAsync()
        {
            await Task.Run(() => _base.ImportMicrosoftProductsFromInternet());
        }

        public async Task<MosSubscription[]> GetMosSubscriptionsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetMosSubscriptions(itemId));
        }

        /// <summary>
        /// activeSubscriptionsOnly is forwarded as given. The filtering itself, if any, happens in
        /// _base.
        /// </summary>
        public async Task<MosSubscription[]> GetMosSubscriptionsSimplifyAsync(int itemId, bool activeSubscriptionsOnly)
        {
            return await Task.Run(() => _base.GetMosSubscriptionsSimplify(itemId, activeSubscriptionsOnly));
        }

        #endregion

        #region Azure Offers

        public async Task<AzureOffer[]> GetAzureOffersAsync()
        {
            return await Task.Run(() => _base.GetAzureOffers());
        }

        public async Task<AzureOffer> GetAzureOfferByIdAsync(string offerId)
        {
            return await Task.Run(() => _base.GetAzureOfferById(offerId));
        }

        /// <summary>
        /// offerIdBefore is passed separately from offer, and this method does not compare it with
        /// the offer's own id.
        /// </summary>
        public async Task<ResultObject> UpdateAzureOfferAsync(AzureOffer offer, string offerIdBefore)
        {
            return await Task.Run(() => _base.UpdateAzureOffer(offer, offerIdBefore));
        }

        #endregion

        #region Office365 Offers

        /// <summary>
        /// Returns the byte array from _base without inspecting or changing it.
        /// </summary>
        public async Task<byte[]> GetO365OffersExcelDataAsync(O365OffersFilter filter)
        {
            return await Task.Run(() => _base.GetO365OffersExcelData(filter));
        }

        public async Task<HostingPlanInfo[]> GetHostingPlansForO365OfferAsync(string offerId)
        {
            return await Task.Run(() => _base.GetHostingPlansForO365Offer(offerId));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer[]> GetO365OffersAsync()
        {
            return await Task.Run(() => _base.GetO365Offers());
        }

        /// <summary>
        /// forSale and boundToAddon are nullable, and null values pass through unchanged. How a
        /// null filter is treated, like the handling of offerIds, is decided by _base.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365OfferLite[]> GetO365OffersFilteredAsync(string[] offerIds, string productId, string skuId, string tag,
        bool? forSale, bool? boundToAddon)
        {
            return await Task.Run(() => _base.GetO365OffersFiltered(offerIds, productId, skuId, tag, forSale, boundToAddon));
        }

        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer[]> GetHostingPlanAddonsOffersAsync()
        {
            return await Task.Run(() => _base.GetHostingPlanAddonsOffers());
        }

        /// <summary>
        /// Receives the CSV content as a byte array rather than a path, and the bytes go to _base
        /// without being decoded here.
        /// </summary>
        public async Task ImportSoftwareOffersAsync(byte[] softwareCsvData)
        {
            await Task.Run(() => _base.ImportSoftwareOffers(softwareCsvData));
        }

        #endregion

    }
}
