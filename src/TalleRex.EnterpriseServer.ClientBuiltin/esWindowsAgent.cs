using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Telemetry;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Controllers;
using Commands = TalleRex.EnterpriseServer.Base.WindowsAgent.Commands;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Facade over one esWindowsAgentController. Every public member forwards to it and adds no
    /// rules of its own. The only choices made here are how a call is awaited and whether arrays
    /// and lists are converted. Two patterns appear. Task.Run wraps a synchronous controller method
    /// so it runs on the thread pool instead of blocking the caller. A direct await is used where
    /// the controller method already returns a task. Task.Run has an overload that unwraps a
    /// returned task, so if a wrapped controller method later became async the wrapper would still
    /// compile and await correctly. It would only add an extra thread-pool hop.
    /// </summary>
    public class esWindowsAgent
    {
        #region General

        /// <summary>
        /// Built once in the constructor and never reassigned, so every call on this facade
        /// instance goes through the same controller and the same dependency instances. The
        /// controller therefore lives exactly as long as the facade, within whatever lifetime the
        /// container gives the facade.
        /// </summary>
        private readonly esWindowsAgentController _base;

        /// <summary>
        /// Takes exactly the dependencies the controller needs and keeps none of them itself.
        /// Adding a dependency to the controller means adding it here too, because the controller
        /// is created with new rather than resolved from the container.
        /// </summary>
        public esWindowsAgent(
            IWindowsAgentController windowsAgentController,
            IAzureIoTController azureIoTController,
            IRemoteAdController remoteAdController,
            SecurityContext securityContext,
            ISystemController systemController,
            ITelemetryHubTokenService telemetryHubTokenService,
            ITelemetryRelay telemetryRelay,
            IDeviceProblemReportService deviceProblemReports)
        {
            // Arguments are passed positionally in the controller constructor's order. All eight
            // have distinct types, so a swapped pair fails to compile rather than silently
            // miswiring. That stops holding if two parameters of the same type are ever added.
            _base = new esWindowsAgentController(windowsAgentController, azureIoTController, remoteAdController, securityContext, systemController, telemetryHubTokenService, telemetryRelay, deviceProblemReports);
        }

        #region OrgDevice

        /// <summary>
        /// The org item id array is handed over as is. Empty, null or duplicate ids get whatever
        /// handling the controller gives them.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.HostedSolution.OrgEntities[]> GetAllOrgDevicesAsync(int[] orgItemIds)
        {
            // No cancellation token is accepted or passed. Once queued on the thread pool the
            // controller call runs to completion even if the caller stops awaiting. An exception
            // thrown by the controller faults the task and is rethrown at the await with its
            // original type, not wrapped in an AggregateException.
            return await Task.Run(() => _base.GetAllOrgDevices(orgItemIds));
        }
        #endregion

        #endregion

        #region Agent

        public async Task<string> GetDownloadAgentUrlAsync()
        {
            // Thread-pool hop around a synchronous controller call. The string is returned
            // unchanged, and a null from the controller reaches the caller as null.
            return await Task.Run(() => _base.GetDownloadAgentUrl());
        }

        #endregion

        #region Device

        public async Task<Base.WindowsAgent.DeviceInfoBase> GetDeviceAsync(Guid guid, bool withInfo, int? orgItemId = null)
        {
            // withInfo and orgItemId pass straight through. orgItemId defaults to null when
            // omitted, and this layer adds no scope check of its own.
            return await Task.Run(() => _base.GetDevice(guid, withInfo, orgItemId));
        }

        public async Task<Base.WindowsAgent.DeviceInfo[]> GetDevicesByAccountIdAsync(int accountId)
        {
            // The array comes back exactly as the controller built it. No copy is made here,
            // unlike the members below that call ToArray.
            return await Task.Run(() => _base.GetDevicesByAccountId(accountId));
        }

        public async Task<Base.WindowsAgent.DeviceInfo> GetDeviceByIdAsync(int id, bool withInfo)
        {
            // Lookup by numeric id, as opposed to the guid-based GetDeviceAsync. Both run
            // synchronously in the controller, hence Task.Run.
            return await Task.Run(() => _base.GetDeviceById(id, withInfo));
        }

        /// <summary>
        /// Paging and filter arguments are forwarded unchanged, with no range checks on startRow or
        /// maximumRows in this layer. withInfo defaults to true here, so callers that omit it get
        /// the fuller payload.
        /// </summary>
        public async Task<Base.WindowsAgent.DevicesPaged> GetDevicesPagedAsync(
            int itemId,
            string filterColumns,
            string filterValue,
            string sortColumn,
            int startRow,
            int maximumRows,
            bool deleted,
            int organizationLocationId,
            int? settingId,
            bool withInfo = true)
        {
            // Argument order must match the controller exactly. Several neighbours share a type
            // (three strings, then int, int, bool, int), so a swap would compile and misfilter
            // without any error.
            return await Task.Run(() => _base.GetDevicesPaged(itemId, filterColumns, filterValue, sortColumn, startRow, maximumRows, deleted, organizationLocationId, settingId, withInfo));
        }

        public async Task<Base.WindowsAgent.DeviceUserInfo> GetDeviceUserAsync(Guid deviceUserGuid)
        {
            return await Task.Run(() => _base.GetDeviceUser(deviceUserGuid));
        }

        public async Task<Base.WindowsAgent.DeviceUserInfo[]> GetDeviceUsersAsync(int deviceId, int itemId)
        {
            // ToArray runs on the controller's result after the thread-pool work finishes. It
            // always produces a new array, so callers can modify it without touching anything the
            // controller holds. The result must not be null, because ToArray is applied to it
            // directly.
            return (await Task.Run(() => _base.GetDeviceUsers(deviceId, itemId))).ToArray();
        }

        /// <summary>
        /// Ten arguments forwarded positionally. userGuid and deviceGuid are both Guid, and itemId
        /// and accountId are both int, so swapping either pair compiles and registers the wrong
        /// identity. The order here must keep matching the controller.
        /// </summary>
        public async Task<int> RegisterDeviceAsync(Guid userGuid, Guid deviceGuid, Base.WindowsAgent.Base.DeviceType deviceType, string userName, string deviceName, int itemId, int accountId, bool needAzureIoT, bool firstHeartbeat, int? settingId)
        {
            // The int returned by the controller passes through untouched. Its meaning is set by
            // the controller, not by this facade.
            return await Task.Run(() => _base.RegisterDevice(userGuid, deviceGuid, deviceType, userName, deviceName, itemId, accountId, needAzureIoT, firstHeartbeat, settingId));
        }

        /// <summary>
        /// Heartbeat by device guid only, with no user or org context. LightHeartbeatAsync is the
        /// variant that carries those.
        /// </summary>
        public async Task<int> UpdateLastHeartbeatAsync(Guid deviceGuid)
        {
            return await Task.Run(() => _base.UpdateLastHeartbeat(deviceGuid));
        }

        /// <summary>
        /// userGuid is nullable and orgItemId defaults to null. Both reach the controller as given,
        /// so a heartbeat without a user is expressed by passing null rather than an empty guid.
        /// </summary>
        public async Task<int> LightHeartbeatAsync(Guid deviceGuid, Guid? userGuid, int? orgItemId = null)
        {
            return await Task.Run(() => _base.LightHeartbeat(deviceGuid, userGuid, orgItemId));
        }

        /// <summary>
        /// setLocationByUser defaults to true. Callers that set a location on the user's behalf get
        /// that flag unless they pass false explicitly. A null organizationLocationId is forwarded
        /// as null.
        /// </summary>
        public async Task UpdateDeviceOrgLocationByIdAsync(int deviceId, int? organizationLocationId, bool setLocationByUser = true)
        {
            await Task.Run(() => _base.UpdateDeviceOrgLocationById(deviceId, organizationLocationId, setLocationByUser));
        }

        /// <summary>
        /// Toggle the device's per-device IP-location opt-out.
        /// </summary>
        public async Task UpdateDeviceDisableIpBasedLocationAsync(int deviceId, bool disableIpBasedLocation)
        {
            // The bool is forwarded as given, so calling twice with the same value repeats the
            // same write. This layer has no toggle semantics of its own despite the summary's
            // wording.
            await Task.Run(() => _base.UpdateDeviceDisableIpBasedLocation(deviceId, disableIpBasedLocation));
        }

        /// <summary>
        /// The result is the controller's bool with no caching, so every call repeats the check.
        /// </summary>
        public async Task<bool> CheckLoginGuidApiKeyAccessAsync(string login, Guid deviceGuid, string apiKey)
        {
            return await Task.Run(() => _base.CheckLoginGuidApiKeyAccess(login, deviceGuid, apiKey));
        }

        public async Task SetUserlessRegistredAsync(int deviceId)
        {
            // Returns no value, so callers learn of failure only through an exception rethrown at
            // the await.
            await Task.Run(() => _base.SetUserlessRegistred(deviceId));
        }

        public async Task<bool> CheckGuidApiKeyAccessAsync(Guid deviceGuid, string apiKey)
        {
            // Same check as CheckLoginGuidApiKeyAccessAsync but without a login. Both are
            // forwarded separately and do not share code here.
            return await Task.Run(() => _base.CheckGuidApiKeyAccess(deviceGuid, apiKey));
        }

        public async Task<int?> CheckGuidApiKeyAccessAndGetOrgItemIdAsync(Guid deviceGuid, string apiKey)
        {
            // Null in the returned int? is passed through unchanged. Callers have to handle it,
            // because no default org id is substituted at this layer.
            return await Task.Run(() => _base.CheckGuidApiKeyAccessAndGetOrgItemId(deviceGuid, apiKey));
        }

        public async Task<bool> CheckUserlessCredentialsAsync(string login, string password, int? orgItemId)
        {
            // Swallows nothing. Any exception the controller throws surfaces at the await. The
            // companion method below exists as a separate controller entry point.
            return await Task.Run(() => _base.CheckUserlessCredentials(login, password, orgItemId));
        }

        public async Task<bool> CheckUserlessCredentialsWithExceptionsAsync(string login, string password, int? orgItemId)
        {
            // Forwards to a distinct controller method rather than calling the one above, so the
            // two may differ in how they report failure. This facade does not reconcile them.
            return await Task.Run(() => _base.CheckUserlessCredentialsWithExceptions(login, password, orgItemId));
        }

        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials> GetUserlessKeyAsync(int itemId)
        {
            // Returns the controller's object as is.
            return await Task.Run(() => _base.GetUserlessKey(itemId));
        }

        public async Task RenewUserlessKeyAsync(int itemId, Base.WindowsAgent.UserlessKeyLifetime lifeTime)
        {
            // The lifetime enum value is forwarded without range validation, so an undefined enum
            // value cast from an int reaches the controller unchanged.
            await Task.Run(() => _base.RenewUserlessKey(itemId, lifeTime));
        }

        public async Task<int> SetDeviceAntivirusStatusAsync(Guid guid, string status)
        {
            // status is an unchecked string here. Null or empty values reach the controller.
            return await Task.Run(() => _base.SetDeviceAntivirusStatus(guid, status));
        }

        public async Task<int> SetDeviceApiKeyAsync(Guid guid, string apiKey, int? orgItemId = null)
        {
            // orgItemId defaults to null when omitted. The returned int comes straight from the
            // controller.
            return await Task.Run(() => _base.SetDeviceApiKey(guid, apiKey, orgItemId));
        }

        #region Update

        public async Task<string> GetLatestAgentVersionNumberAsync()
        {
            // Thread-pool hop around a synchronous read. The version string is returned unparsed.
            return await Task.Run(() => _base.GetLatestAgentVersionNumber());
        }

        public async Task<string> GetAgentLatestVersionByPackageNameAsync(string packageName)
        {
            // packageName is forwarded as given, including null or empty.
            return await Task.Run(() => _base.GetAgentLatestVersionByPackageName(packageName));
        }

        public async Task SetUpdateInProcessAsync(Guid guid, bool value, int? orgItemId = null)
        {
            // value sets or clears the flag, and orgItemId defaults to null. The method returns
            // nothing, so success is signalled only by the task completing without an exception.
            await Task.Run(() => _base.SetUpdateInProcess(guid, value, orgItemId));
        }

        #endregion

        public async Task SendLogsEmailAsync(Guid guid, byte[] file, Guid? mailRequestGuid, int? orgItemId = null)
        {
            // The byte array is passed by reference, not copied. A caller that modifies it before
            // the task finishes can change what the controller sees. mailRequestGuid is optional.
            await Task.Run(() => _base.SendLogsEmail(guid, file, mailRequestGuid, orgItemId));
        }

        public async Task RemoveDeviceFromAzureIoTHubAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // orgItemId defaults to null when omitted.
            await Task.Run(() => _base.RemoveDeviceFromAzureIoTHub(deviceGuid, orgItemId));
        }

        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticBundleUploadTicket> BeginDiagnosticBundleUploadAsync(Guid deviceGuid, Base.WindowsAgent.Diagnostics.DiagnosticBundleUploadBeginRequest request, int? orgItemId = null)
        {
            // Awaited directly because the controller method returns a task. There is no
            // thread-pool hop, so any synchronous work it does before its first await runs on the
            // caller's thread.
            return await _base.BeginDiagnosticBundleUpload(deviceGuid, request, orgItemId);
        }

        public async Task<bool> CompleteDiagnosticBundleUploadAsync(Guid deviceGuid, Base.WindowsAgent.Diagnostics.DiagnosticBundleUploadCompleteRequest request)
        {
            // Direct await of the controller's task. The bool it produces is returned unchanged.
            return await _base.CompleteDiagnosticBundleUpload(deviceGuid, request);
        }

        public async Task ReportDiagnosticBundleProgressAsync(Guid deviceGuid, Base.WindowsAgent.Diagnostics.DiagnosticBundleProgressRequest request)
        {
            // Direct await. Progress reports return nothing, so a failure reaches the agent only
            // as an exception.
            await _base.ReportDiagnosticBundleProgress(deviceGuid, request);
        }

        /// <summary>Called by the agent when its local upload of a requested bundle fails, so SaaS can distinguish it from one post-upload analysis problem.</summary>
        public async Task AbandonDiagnosticBundleUploadAsync(Guid deviceGuid, Guid bundleGuid, string reason)
        {
            // reason is forwarded verbatim. This layer does not check bundleGuid against
            // deviceGuid.
            await _base.AbandonDiagnosticBundleUpload(deviceGuid, bundleGuid, reason);
        }

        public async Task<Base.WindowsAgent.DeviceHealth.DeviceAutoDeepDivePolicy> GetDeviceAutoDeepDivePolicyAsync(int deviceId)
        {
            // Thread-pool hop. The policy object is returned as built by the controller.
            return await Task.Run(() => _base.GetDeviceAutoDeepDivePolicy(deviceId));
        }

        /// <summary>
        /// Get diagnostic evidence retained for a device.
        /// </summary>
        /// <param name="deviceId">Target device ID.</param>
        /// <param name="orgItemId">Optional organization scope check.</param>
        /// <returns>Diagnostic bundle metadata.</returns>
        public async Task<Base.WindowsAgent.Diagnostics.DeviceDiagnosticBundleInfo[]> GetDeviceDiagnosticBundlesAsync(int deviceId, int? orgItemId = null)
        {
            // Direct await. orgItemId defaults to null, and any scope check is made by the
            // controller.
            return await _base.GetDeviceDiagnosticBundles(deviceId, orgItemId);
        }

        /// <summary>
        /// Get synchronized ITSM ticket context for a device.
        /// </summary>
        /// <param name="deviceId">Target device ID.</param>
        /// <param name="refresh">Whether to synchronize with Syncro before returning cached data.</param>
        /// <returns>Device ticket summaries.</returns>
        public async Task<Base.WindowsAgent.DeviceTicketInfo[]> GetDeviceTicketsAsync(int deviceId, bool refresh = false)
        {
            // ToArray copies the controller's result into a new array after the await completes.
            // That result must be non-null. refresh defaults to false, so callers get the stored
            // ticket data unless they ask for a sync.
            return (await _base.GetDeviceTickets(deviceId, refresh)).ToArray();
        }

        /// <summary>
        /// Get the recent process-creation ring for a device's "What's running?" observability panel.
        /// </summary>
        public async Task<Base.WindowsAgent.DeviceProcessRingInfo> GetDeviceProcessRingAsync(int deviceId)
        {
            // Thread-pool hop around a synchronous read.
            return await Task.Run(() => _base.GetDeviceProcessRing(deviceId));
        }


        /// <summary>Fleet lookup: devices recently diagnosed with the same cause signature (count + per-device telemetry links).</summary>
        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticSignatureFleet> GetDiagnosticSignatureFleetAsync(string signature, int days = 14, int? orgItemId = null)
        {
            // days defaults to 14 and is forwarded unchecked, so zero or negative values reach the
            // controller as given. signature is forwarded without trimming or normalising.
            return await _base.GetDiagnosticSignatureFleet(signature, days, orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DeviceDiagnosticBundleInfo> GetDeviceDiagnosticBundleAsync(int bundleId, int? orgItemId = null)
        {
            // Direct await. The bundle id is not checked against orgItemId here.
            return await _base.GetDeviceDiagnosticBundle(bundleId, orgItemId);
        }

        /// <summary>
        /// Analyse diagnostic evidence.
        /// </summary>
        /// <param name="bundleId">Diagnostic bundle ID.</param>
        /// <param name="complaint">Reporter-visible problem description.</param>
        /// <param name="orgItemId">Optional organization scope check.</param>
        /// <param name="ticketId">Optional Syncro ticket to sync before and after analysis.</param>
        /// <returns>Completed analysis summary.</returns>
        public async Task<Base.WindowsAgent.Diagnostics.DeviceDiagnosticAnalysisInfo> AnalyseDiagnosticBundleAsync(int bundleId, string complaint, int? orgItemId = null, int? ticketId = null)
        {
            // All four arguments pass straight through. complaint may be null, and ticketId
            // defaults to null when no ticket is linked.
            return await _base.AnalyseDiagnosticBundle(bundleId, complaint, orgItemId, ticketId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DeviceDiagnosticAnalysisInfo[]> GetDiagnosticBundleAnalysesAsync(int bundleId, int? orgItemId = null)
        {
            // Direct await. The array is returned without copying.
            return await _base.GetDiagnosticBundleAnalyses(bundleId, orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DeviceDiagnosticAnalysisInfo> GetLatestDiagnosticBundleAnalysisAsync(int bundleId, int? orgItemId = null)
        {
            // Direct await. A null from the controller is returned as null.
            return await _base.GetLatestDiagnosticBundleAnalysis(bundleId, orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DeviceDiagnosticTimelineInfo> GetLatestDiagnosticBundleTimelineAsync(int bundleId, int? orgItemId = null)
        {
            // Direct await, forwarding bundleId and the optional scope id.
            return await _base.GetLatestDiagnosticBundleTimeline(bundleId, orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticBundleArtifact> GetDiagnosticBundleArtifactAsync(int bundleId, string path, int? orgItemId = null)
        {
            // path is forwarded as given. No normalisation or traversal check happens at this
            // layer.
            return await _base.GetDiagnosticBundleArtifact(bundleId, path, orgItemId);
        }

        public async Task<bool> DeleteDiagnosticBundleAnalysisAsync(int analysisId, int? orgItemId = null)
        {
            // The bool from the controller is the only signal of whether anything was deleted.
            return await _base.DeleteDiagnosticBundleAnalysis(analysisId, orgItemId);
        }

        public async Task<bool> DeleteDeviceDiagnosticBundleAsync(int bundleId, int? orgItemId = null)
        {
            // Direct await. Deleting a bundle and deleting one of its analyses are separate entry
            // points.
            return await _base.DeleteDeviceDiagnosticBundle(bundleId, orgItemId);
        }

        /// <summary>Submits (insert/update) technician feedback (verdict + actual cause) on a diagnosis analysis. Org-scoped via the analysis's bundle.</summary>
        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticAnalysisFeedback> SubmitDiagnosisFeedbackAsync(int analysisId, Base.WindowsAgent.Diagnostics.DiagnosisFeedbackVerdict verdict, string actualCause, int? orgItemId = null)
        {
            // The verdict enum and actualCause are forwarded unchecked, and actualCause may be
            // null.
            return await _base.SubmitDiagnosisFeedback(analysisId, verdict, actualCause, orgItemId);
        }

        /// <summary>Returns the feedback recorded against a diagnosis analysis (usually zero or one), newest first.</summary>
        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticAnalysisFeedback[]> GetDiagnosisFeedbackAsync(int analysisId, int? orgItemId = null)
        {
            // Direct await. The ordering described in the summary is whatever the controller
            // returns.
            return await _base.GetDiagnosisFeedback(analysisId, orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticBundleDownloadLink> CreateDiagnosticBundleDownloadLinkAsync(int bundleId, string sendTo, int? orgItemId = null)
        {
            // sendTo is forwarded as given. No address validation happens here.
            return await _base.CreateDiagnosticBundleDownloadLink(bundleId, sendTo, orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticBundleRedemption> GetDiagnosticBundleDirectDownloadAsync(int bundleId, int? orgItemId = null)
        {
            // Direct await, with the bundle id and optional scope.
            return await _base.GetDiagnosticBundleDirectDownload(bundleId, orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticBundleAssistantLink> GetDiagnosticBundleAssistantLinkAsync(int bundleId, int? orgItemId = null)
        {
            // Direct await, with the bundle id and optional scope.
            return await _base.GetDiagnosticBundleAssistantLink(bundleId, orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticBundleRedemption> RedeemDiagnosticBundlePublicLinkAsync(string linkCode, string ipAddress)
        {
            // This takes no org scope, only the link code and the caller's IP address. Any
            // restriction comes from the controller.
            return await _base.RedeemDiagnosticBundlePublicLink(linkCode, ipAddress);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticBundleRedemption> RedeemDiagnosticBundleDownloadLinkAsync(Guid tokenGuid, string pincode)
        {
            // Takes a token guid and a pincode with no org scope. Both values are forwarded
            // unchanged.
            return await _base.RedeemDiagnosticBundleDownloadLink(tokenGuid, pincode);
        }

        public async Task<Base.WindowsAgent.TelemetryInfo[]> GetTelemetryAsync(int deviceId, DateTime dateStart, DateTime dateEnd)
        {
            // The date range is forwarded unvalidated. dateStart after dateEnd, or DateTime kind
            // mismatches, reach the controller as given.
            return await Task.Run(() => _base.GetTelemetry(deviceId, dateStart, dateEnd));
        }

        public async Task<string> GetTelemetryTokenPublicKeyAsync()
        {
            // Thread-pool hop around a synchronous read of a string.
            return await Task.Run(() => _base.GetTelemetryTokenPublicKey());
        }

        public async Task<Base.System.TelemetryRelayStatus> GetTelemetryRelayStatusAsync()
        {
            // Thread-pool hop. The status object is returned as built.
            return await Task.Run(() => _base.GetTelemetryRelayStatus());
        }
        
        public async Task<Base.System.TelemetryHubTokenResult> GetTelemetryHubTokenAsync(int deviceId, string subject)
        {
            // subject is forwarded verbatim and deviceId is not checked here.
            return await Task.Run(() => _base.GetTelemetryHubToken(deviceId, subject));
        }

        public async Task<string> GetGeoLocationApiKeyAsync()
        {
            // The key string is returned from the controller unchanged.
            return await Task.Run(() => _base.GetGeoLocationApiKey());
        }

        public async Task<decimal[]> GeocodeOrganizationLocationAsync(int orgItemId, int organizationLocationId)
        {
            // Direct await. The decimal array's length and layout are defined by the controller.
            return await _base.GeocodeOrganizationLocation(orgItemId, organizationLocationId);
        }

        public async Task<bool> IsRemoteAdUserAsync(int accountId)
        {
            // Thread-pool hop. The bool is returned as is.
            return await Task.Run(() => _base.IsRemoteAdUser(accountId));
        }

        public async Task UpdateDeviceExclusionReasonDataAsync(int deviceId, bool excludeFromIntuneCompliance, string exclusionReason, int? exclusionReasonUpdatedBy)
        {
            // exclusionReasonUpdatedBy is nullable and forwarded as given. This layer does not
            // require excludeFromIntuneCompliance and exclusionReason to agree.
            await Task.Run(() => _base.UpdateDeviceExclusionReasonData(deviceId, excludeFromIntuneCompliance, exclusionReason, exclusionReasonUpdatedBy));
        }

        public async Task<string> GetUniqueDeviceNameAsync(int deviceId)
        {
            // Thread-pool hop around a synchronous call.
            return await Task.Run(() => _base.GetUniqueDeviceName(deviceId));
        }

        public async Task<Base.WindowsAgent.DeviceRenamedResult> DeviceRenamedAsync(Guid deviceGuid, string name, int? orgItemId = null)
        {
            // orgItemId defaults to null. name is forwarded untrimmed.
            return await Task.Run(() => _base.DeviceRenamed(deviceGuid, name, orgItemId));
        }

        public async Task<Base.WindowsAgent.DeviceLocalUsersPaged> GetDeviceLocalUsersAsync(int deviceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            // Paging arguments are forwarded unchanged. filterColumn and sortColumn are strings
            // passed through without whitelisting at this layer.
            return await Task.Run(() => _base.GetDeviceLocalUsers(deviceId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }

        public async Task<Base.WindowsAgent.DeviceLocalGroupsPaged> GetDeviceLocalGroupsAsync(int deviceId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            // Same argument shape as the local users call, forwarded in the same order.
            return await Task.Run(() => _base.GetDeviceLocalGroups(deviceId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }

        public async Task<Base.WindowsAgent.DeviceLocalUser> GetDeviceLocalUserAsync(Guid id)
        {
            // Lookup by the local user's guid only, with no device id.
            return await Task.Run(() => _base.GetDeviceLocalUser(id));
        }

        public async Task<Base.WindowsAgent.DeviceLocalGroup> GetDeviceLocalGroupAsync(Guid id)
        {
            // Lookup by the local group's guid only.
            return await Task.Run(() => _base.GetDeviceLocalGroup(id));
        }

        public async Task<Base.WindowsAgent.DeviceLocalGroup[]> GetDeviceLocalGroupsForUserAsync(Guid localUserId)
        {
            // ToArray copies the controller's result into a new array, and that result must be
            // non-null.
            return (await Task.Run(() => _base.GetDeviceLocalGroupsForUser(localUserId))).ToArray();
        }

        public async Task<Base.WindowsAgent.DeviceLocalUser[]> GetDeviceUsersForLocalGroupAsync(Guid localGroupId)
        {
            // The controller already returns an array, so no copy is made.
            return await Task.Run(() => _base.GetDeviceUsersForLocalGroup(localGroupId));
        }

        public async Task SetLocalUsersInfoAsync(int deviceId, Base.WindowsAgent.Infos.LocalUsersInfo localUsersInfo)
        {
            // The info object is passed by reference, not cloned.
            await Task.Run(() => _base.SetLocalUsersInfo(deviceId, localUsersInfo));
        }

        public async Task DeleteLocalUserCommandAsync(Guid localUserId)
        {
            // Returns nothing. The name suggests a queued command, but completion of this task
            // means only that the controller call returned.
            await Task.Run(() => _base.DeleteLocalUserCommand(localUserId));
        }

        public async Task DeleteLocalGroupCommandAsync(Guid groupId)
        {
            // Same shape as DeleteLocalUserCommandAsync, keyed by group guid.
            await Task.Run(() => _base.DeleteLocalGroupCommand(groupId));
        }

        public async Task UpdateLocalUserCommandAsync(Base.WindowsAgent.DeviceLocalUserToUpdate deviceLocalUserToUpdate)
        {
            // The model is passed by reference and forwarded as is.
            await Task.Run(() => _base.UpdateLocalUserCommand(deviceLocalUserToUpdate));
        }

        public async Task UpdateLocalGroupCommandAsync(Base.WindowsAgent.DeviceLocalGroup deviceLocalGroup)
        {
            // The group object is forwarded unchanged.
            await Task.Run(() => _base.UpdateLocalGroupCommand(deviceLocalGroup));
        }

        public async Task ResetPasswordLocalUserCommandAsync(Guid localUserId, string newPassword)
        {
            // newPassword is forwarded as given. It is neither stored nor logged in this layer.
            await Task.Run(() => _base.ResetPasswordLocalUserCommand(localUserId, newPassword));
        }

        public async Task AddUserToLocalGroupCommandAsync(int deviceId, Guid groupId, Guid userId)
        {
            // groupId and userId are both Guid, so swapping them compiles. The order must match
            // the controller's.
            await Task.Run(() => _base.AddUserToLocalGroupCommand(deviceId, groupId, userId));
        }

        public async Task DeleteUserFromGroupCommandAsync(int deviceId, Guid groupId, Guid userId)
        {
            // Same Guid-pair caveat as AddUserToLocalGroupCommandAsync.
            await Task.Run(() => _base.DeleteUserFromGroupCommand(deviceId, groupId, userId));
        }

        public async Task<byte[]> GenerateDevicesLocalUsersReportExcelAsync(int itemId)
        {
            // The workbook bytes are returned as produced.
            return await Task.Run(() => _base.GenerateDevicesLocalUsersReportExcel(itemId));
        }

        public async Task GenerateAllDevicesLocalUsersReportAndSendEmailAsync(string emailToNotify)
        {
            // emailToNotify is forwarded unchecked. The method returns once the controller call
            // finishes.
            await Task.Run(() => _base.GenerateAllDevicesLocalUsersReportAndSendEmail(emailToNotify));
        }

        public async Task<Base.WindowsAgent.HeartbeatCommandFlag> GetHeartbeatCommandFlagAsync(int deviceId)
        {
            // Thread-pool hop. The flag value is returned as is.
            return await Task.Run(() => _base.GetHeartbeatCommandFlag(deviceId));
        }

        public async Task<Base.WindowsAgent.HeartbeatCommandFlag> GetHeartbeatCommandFlagByGuidAsync(Guid guid)
        {
            // Same lookup as above, keyed by guid instead of id.
            return await Task.Run(() => _base.GetHeartbeatCommandFlagByGuid(guid));
        }

        public async Task RemoveHeartbeatCommandFlagByGuidAsync(Guid guid, Base.WindowsAgent.HeartbeatCommandFlag flag)
        {
            // The flag is forwarded as given. Any flags-enum combination the caller builds reaches
            // the controller.
            await Task.Run(() => _base.RemoveHeartbeatCommandFlagByGuid(guid, flag));
        }

        public async Task<Base.WindowsAgent.DeviceCommandInfo[]> GetDeviceCommandsByDeviceIdAsync(int deviceId)
        {
            // The array comes back from the controller without copying.
            return await Task.Run(() => _base.GetDeviceCommandsByDeviceId(deviceId));
        }

        public async Task<string> GetScreenConnectFrameUrlAsync(int deviceId, Guid deviceGuid, string screenConnectId, string clientIp, string userName)
        {
            // Five arguments with three strings in a row (screenConnectId, clientIp, userName).
            // Swapping them compiles, so the order must match the controller.
            return await Task.Run(() => _base.GetScreenConnectFrameUrl(deviceId, deviceGuid, screenConnectId, clientIp, userName));
        }

        public async Task<Base.WindowsAgent.ScreenConnect.ScreenConnectTelemetry[]> GetScreenConnectTimeLineTelemetryAsync(Guid deviceGuid, string sessionId, DateTime startDate, DateTime endDate)
        {
            // sessionId and the date range are forwarded unvalidated.
            return await Task.Run(() => _base.GetScreenConnectTimeLineTelemetry(deviceGuid, sessionId, startDate, endDate));
        }

        public async Task<int> RepairSettingsAsync(int deviceId)
        {
            // The int result is returned unchanged.
            return await Task.Run(() => _base.RepairSettings(deviceId));
        }

        public async Task<int> RebootDeviceAsync(int deviceId)
        {
            // The int result is returned unchanged.
            return await Task.Run(() => _base.RebootDevice(deviceId));
        }

        public async Task<int> ResetAipSettingsAsync(int deviceId)
        {
            // The int result is returned unchanged.
            return await Task.Run(() => _base.ResetAipSettings(deviceId));
        }

        public async Task<int> AddDeviceLogAsync(int deviceId, Commands.WriteLogCommandLogType logType, string source, string message)
        {
            // logType, source and message are forwarded as given. message may be null.
            return await Task.Run(() => _base.AddDeviceLog(deviceId, logType, source, message));
        }

        public async Task<int> UpdateAgentAsync(int deviceId)
        {
            // The int result is returned unchanged.
            return await Task.Run(() => _base.UpdateAgent(deviceId));
        }

        public async Task<int> InstallUpdatesAsync(int deviceId)
        {
            // The int result is returned unchanged.
            return await Task.Run(() => _base.InstallUpdates(deviceId));
        }

        /// <summary>
        /// Hide a Windows Update on the device via a command to the device's local agent.
        /// </summary>
        public async Task<int> HideWindowsUpdateAsync(int deviceId, string updateTitle)
        {
            // updateTitle is forwarded verbatim, so matching on it is done by the controller or
            // agent.
            return await Task.Run(() => _base.HideWindowsUpdate(deviceId, updateTitle));
        }

        public async Task RemediateWindowsUpdateAsync(int deviceId)
        {
            // Returns no value, so only an exception signals failure.
            await Task.Run(() => _base.RemediateWindowsUpdate(deviceId));
        }

        public async Task RebuildWmiRepositoryAsync(int deviceId)
        {
            // Returns no value, so only an exception signals failure.
            await Task.Run(() => _base.RebuildWmiRepository(deviceId));
        }

        public async Task RecheckCloudUpdateStatusAsync(int deviceId)
        {
            // Returns no value, so only an exception signals failure.
            await Task.Run(() => _base.RecheckCloudUpdateStatus(deviceId));
        }

        public async Task<int> SendDeleteDeviceCommandAsync(int deviceId)
        {
            // The int result is returned unchanged.
            return await Task.Run(() => _base.SendDeleteDeviceCommand(deviceId));
        }

        /// <summary>
        /// Enqueues a firewall remediation command (netsh advfirewall) for the device agent.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="command">The firewall command to send.</param>
        /// <returns>A task with the number of affected rows.</returns>
        public async Task<int> SendFirewallCommandAsync(int deviceId, Base.WindowsAgent.Base.FirewallCommand command)
        {
            // The command enum is forwarded without range checks.
            return await Task.Run(() => _base.SendFirewallCommand(deviceId, command));
        }

        public async Task<int> SetInfoAsync(int deviceId, string info)
        {
            // info is an opaque string at this layer.
            return await Task.Run(() => _base.SetInfo(deviceId, info));
        }

        public async Task<int> GetLocationByIPAddressAsync(string ipAddress, int orgItemId)
        {
            // ipAddress is forwarded unparsed. The int result comes from the controller.
            return await Task.Run(() => _base.GetLocationByIPAddress(ipAddress, orgItemId));
        }

        public async Task DeleteDeviceAsync(Guid guid)
        {
            // Delete by guid. RecoverDeletedDeviceAsync takes a numeric id instead.
            await Task.Run(() => _base.DeleteDevice(guid));
        }

        public async Task RenameDeviceAsync(int deviceId, string name)
        {
            // The name is forwarded untrimmed.
            await Task.Run(() => _base.RenameDevice(deviceId, name));
        }

        public async Task ReinstallScreenConnectClientAsync(int id)
        {
            // Thread-pool hop around a synchronous call.
            await Task.Run(() => _base.ReinstallScreenConnectClient(id));
        }

        public async Task SendLogsAsync(string email, int id, TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticCollectionProfile profile = TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticCollectionProfile.Standard, bool generateDiagnosis = false, string complaint = null, int? ticketId = null)
        {
            // Defaults to the Standard profile with no diagnosis. RequestDeviceDiagnosticsAsync
            // defaults to Triage with diagnosis on, so callers that omit arguments get different
            // requests from the two entry points.
            await Task.Run(() => _base.SendLogs(email, id, profile, generateDiagnosis, complaint, ticketId));
        }

        /// <summary>
        /// Triggers a device-scoped remote diagnostics collection.
        /// </summary>
        /// <param name="deviceId">The target device identifier.</param>
        /// <param name="profile">The collection profile to request.</param>
        /// <param name="generateDiagnosis">Whether to diagnose the resulting bundle when it uploads.</param>
        /// <param name="complaint">A short problem description; also used for policy-driven diagnosis.</param>
        /// <param name="ticketId">Optional internal ticket identifier to link the bundle to.</param>
        /// <returns>A task that completes once the collection has been requested.</returns>
        public async Task RequestDeviceDiagnosticsAsync(int deviceId, TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticCollectionProfile profile = TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticCollectionProfile.Triage, bool generateDiagnosis = true, string complaint = null, int? ticketId = null)
        {
            // All five arguments pass through. The defaults in the signature apply only when the
            // caller omits them.
            await Task.Run(() => _base.RequestDeviceDiagnostics(deviceId, profile, generateDiagnosis, complaint, ticketId));
        }

        /// <summary>
        /// Recommends a device-diagnostics collection profile (and why) from the device-class activity.
        /// </summary>
        /// <param name="deviceId">The target device identifier.</param>
        /// <param name="complaint">An optional problem description to weigh against the device class.</param>
        /// <returns>The recommended profile, its reason, and the latest device class.</returns>
        public async Task<Base.WindowsAgent.Diagnostics.DiagnosticProfileRecommendation> GetRecommendedDiagnosticProfileAsync(int deviceId, string complaint = null)
        {
            // Direct await. complaint defaults to null when omitted.
            return await _base.GetRecommendedDiagnosticProfile(deviceId, complaint);
        }

        public async Task SetFriendlyNameAsync(int deviceId, string friendlyName)
        {
            // friendlyName is forwarded as given.
            await Task.Run(() => _base.SetFriendlyName(deviceId, friendlyName));
        }

        public async Task UpdateDeviceNameAsync(int deviceId, string name)
        {
            // UpdateDeviceNameAsync, RenameDeviceAsync and DeviceRenamedAsync are three separate
            // controller entry points. This facade does not route one through another.
            await Task.Run(() => _base.UpdateDeviceName(deviceId, name));
        }

        public async Task UnmapDrivesAsync(int id)
        {
            // Direct await. The controller method is already task-returning.
            await _base.UnmapDrives(id);
        }

        public async Task RemapDrivesAsync(int id)
        {
            // Direct await. The controller method is already task-returning.
            await _base.RemapDrives(id);
        }

        public async Task<TimeSpan?> GetUpTimeAsync(int deviceId)
        {
            // Null from the controller is returned as null.
            return await _base.GetUpTime(deviceId);
        }
        #region Remote AD

        public async Task<bool> AnyMappedRemoteAdUserAsync(int deviceId)
        {
            // Thread-pool hop. The bool is returned as is.
            return await Task.Run(() => _base.AnyMappedRemoteAdUser(deviceId));
        }

        public async Task<Base.WindowsAgent.RemoteAd.RemoteAdUsersPaged> GetRemoteAdUsersPagedAsync(int deviceId, bool isImported, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool withInfo)
        {
            // Eight arguments including bools and ints in sequence. The order must keep matching
            // the controller.
            return await Task.Run(() => _base.GetRemoteAdUsersPaged(deviceId, isImported, filterColumn, filterValue, sortColumn, startRow, maximumRows, withInfo));
        }

        public async Task<Base.WindowsAgent.RemoteAd.RemoteAdUser> GetRemoteAdUserAsync(int deviceId, int userId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetRemoteAdUser(deviceId, userId));
        }

        public async Task UpdateRemoteAdUsersAsync(int deviceId, OrganizationUser[] users)
        {
            // users.ToList() runs inside the lambda. A null array therefore faults the returned
            // task with ArgumentNullException instead of throwing at the call site.
            await Task.Run(() => _base.UpdateRemoteAdUsers(deviceId, users.ToList()));
        }

        public async Task SetDeviceRemoteAdAsync(int deviceId, bool isEnabled)
        {
            // isEnabled is forwarded as given.
            await Task.Run(() => _base.SetDeviceRemoteAd(deviceId, isEnabled));
        }

        public async Task ImportRemoteAdUsersAsync(int deviceId, int[] userIds, bool autoMapping)
        {
            // ToList runs inside the lambda, so a null userIds faults the task. Duplicates are
            // kept.
            await Task.Run(() => _base.ImportRemoteAdUsers(deviceId, userIds.ToList(), autoMapping));
        }

        public async Task DetachRemoteAdUsersAsync(int deviceId, int[] userIds)
        {
            // Same null and duplicate behaviour as ImportRemoteAdUsersAsync.
            await Task.Run(() => _base.DetachRemoteAdUsers(deviceId, userIds.ToList()));
        }

        public async Task AddNewRemoteUsersAsync(int deviceId, int[] userIds, string domainName, int levelId)
        {
            // domainName and levelId are forwarded unchecked. ToList runs inside the lambda.
            await Task.Run(() => _base.AddNewRemoteUsers(deviceId, userIds.ToList(), domainName, levelId));
        }

        public async Task MapRemoteAdUsersAsync(int deviceId, int remoteUserId, int localUserId)
        {
            // remoteUserId and localUserId are both int, so swapping them compiles.
            await Task.Run(() => _base.MapRemoteAdUsers(deviceId, remoteUserId, localUserId));
        }

        public async Task UpdateRemoteAdUserAsync(int deviceId, Base.WindowsAgent.RemoteAd.RemoteAdUserEditModel user)
        {
            // The edit model is passed by reference.
            await Task.Run(() => _base.UpdateRemoteAdUser(deviceId, user));
        }

        public async Task<Base.WindowsAgent.RemoteAd.RemoteAdUserEditModel> GetRemoteAdUserEditModelAsync(int deviceId, int accountId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetRemoteAdUserEditModel(deviceId, accountId));
        }

        public async Task UnmapRemoteAdUsersAsync(int deviceId, int remoteUserId)
        {
            // Thread-pool hop.
            await Task.Run(() => _base.UnmapRemoteAdUsers(deviceId, remoteUserId));
        }

        #endregion

        public async Task SetDeviceSettingsAsync(int deviceId, Base.WindowsAgent.DeviceSettings settings)
        {
            // The settings object is passed by reference, not copied.
            await Task.Run(() => _base.SetDeviceSettings(deviceId, settings));
        }

        public async Task<Base.WindowsAgent.DeviceSettings> GetDeviceSettingsWithPoliciesAsync(int deviceId)
        {
            // This is a separate controller method from GetDeviceSettingsAsync. The two are not
            // interchangeable here.
            return await Task.Run(() => _base.GetDeviceSettingsWithPolicies(deviceId));
        }

        public async Task<Base.WindowsAgent.DeviceSettings> GetDeviceSettingsAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceSettings(deviceId));
        }

        public async Task<Base.WindowsAgent.BackupReportPolicy> GetDeviceBackupReportPolicyAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceBackupReportPolicy(deviceId));
        }

        public async Task UpdateDeviceSettingsAdLastLoginResultAsync(Guid guid, bool result, string message)
        {
            // result and message are forwarded as given.
            await Task.Run(() => _base.UpdateDeviceSettingsAdLastLoginResult(guid, result, message));
        }

        public async Task UpdateDeviceSettingsVeeamLastConnectResultAsync(Guid guid, bool result, string message)
        {
            // Same shape as the AD result update, but targets a different controller method.
            await Task.Run(() => _base.UpdateDeviceSettingsVeeamLastConnectResult(guid, result, message));
        }

        public async Task<Base.WindowsAgent.DeviceSettings> GetDeviceSettingsByGuidAsync(Guid guid)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceSettingsByGuid(guid));
        }

        /// <summary>
        /// Reset the device's Veeam checkpoint and trigger agent force sync.
        /// </summary>
        /// <param name="deviceId">Device Id.</param>
        /// <returns>Task.</returns>
        public async Task ResetVeeamCheckpointAsync(int deviceId)
        {
            // Returns nothing. Completion means only that the controller call returned.
            await Task.Run(() => _base.ResetVeeamCheckpoint(deviceId));
        }

        /// <summary>
        /// Trigger agent force sync.
        /// </summary>
        /// <param name="deviceId">Device Id.</param>
        /// <returns>Task.</returns>
        public async Task ForceVeeamSyncAsync(int deviceId)
        {
            // Returns nothing. Completion means only that the controller call returned.
            await Task.Run(() => _base.ForceVeeamSync(deviceId));
        }

        public async Task SyncBackupsAsync(Guid deviceGuid, Base.WindowsAgent.BackupPackage package)
        {
            // The package is passed by reference.
            await Task.Run(() => _base.SyncBackups(deviceGuid, package));
        }

        public async Task SyncVeeamO365BackupsAsync(Guid deviceGuid, Base.WindowsAgent.VeeamO365.VeeamO365Package package)
        {
            // The package is passed by reference.
            await Task.Run(() => _base.SyncVeeamO365Backups(deviceGuid, package));
        }

        public async Task<Base.WindowsAgent.BackupTimeMark> GetBackupTimeMarkAsync(Guid deviceGuid)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetBackupTimeMark(deviceGuid));
        }

        public async Task<Base.Users.UserInfo[]> GetDeviceBackupUsersAsync()
        {
            // ToArray copies the controller's result, which must be non-null.
            return (await Task.Run(() => _base.GetDeviceBackupUsers())).ToArray();
        }

        public async Task<System.Data.DataTable> GetDeviceBackupMetricsAsync(int? userId)
        {
            // The DataTable is returned as built. It is not copied, so callers share the instance.
            return await Task.Run(() => _base.GetDeviceBackupMetrics(userId));
        }

        public async Task<System.Data.DataTable> GetDeviceBackupMetricDetailsAsync(int? userId, Base.WindowsAgent.BackupReportMetric metric)
        {
            // Thread-pool hop. A null userId is forwarded as null.
            return await Task.Run(() => _base.GetDeviceBackupMetricDetails(userId, metric));
        }

        public async Task<Base.WindowsAgent.BackupReportPolicy> GetBackupReportPolicyByDateAsync(int? userId, DateTime date)
        {
            // Thread-pool hop. A null userId is forwarded as null.
            return await Task.Run(() => _base.GetBackupReportPolicyByDate(userId, date));
        }

        public async Task<DateTime?> GetLatestDeviceBackupReportDateAsync()
        {
            // Null is returned when the controller returns null.
            return await Task.Run(() => _base.GetLatestDeviceBackupReportDate());
        }

        public async Task<Base.WindowsAgent.BackupReportEvent[]> GetBackupReportEventsAsync(Base.WindowsAgent.BackupReportViewType viewType, int? userId, DateTime start, DateTime end)
        {
            // The date range is forwarded unvalidated.
            return await Task.Run(() => _base.GetBackupReportEvents(viewType, userId, start, end));
        }

        public async Task<System.Data.DataTable> GetBackupReportObjectsByDateAsync(int? userId, DateTime date, int? result, int? category, Base.WindowsAgent.BackupReportMetric metric)
        {
            // result and category are nullable ints, and null is forwarded as null.
            return await Task.Run(() => _base.GetBackupReportObjectsByDate(userId, date, result, category, metric));
        }

        public async Task<System.Data.DataTable> GetBackupReportObjectCopiesAsync(int deviceId, int objectId, int? result)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetBackupReportObjectCopies(deviceId, objectId, result));
        }

        public async Task<System.Data.DataTable> GetObjectHistoryAsync(int deviceId, Guid objectId, DateTime date)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetObjectHistory(deviceId, objectId, date));
        }

        public async Task<System.Data.DataTable> GetObjectBriefHistoryAsync(int deviceId, Guid objectId, DateTime date)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetObjectBriefHistory(deviceId, objectId, date));
        }

        public async Task<Base.WindowsAgent.BackupRestorePoint[]> GetBackupReportCopyRestorePointsAsync(int deviceId, int copyId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetBackupReportCopyRestorePoints(deviceId, copyId));
        }

        public async Task<Base.WindowsAgent.BackupJob> GetBackupJobAsync(int deviceId, Guid id)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetBackupJob(deviceId, id));
        }

        public async Task<Base.WindowsAgent.BackupJobSession> GetBackupJobSessionAsync(int deviceId, Guid id)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetBackupJobSession(deviceId, id));
        }

        public async Task<Base.WindowsAgent.BackupStorage> GetBackupStorageAsync(int deviceId, Guid sessionId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetBackupStorage(deviceId, sessionId));
        }

        public async Task<Base.WindowsAgent.BackupRestorePointWithObject[]> GetBackupRestorePointsAsync(int deviceId, Guid storageId, DateTime date)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetBackupRestorePoints(deviceId, storageId, date));
        }

        public async Task<Base.WindowsAgent.BackupReportNotificationSettings> GetNotificationSettingsAsync(int userId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetNotificationSettings(userId));
        }

        public async Task SetNotificationSettingsAsync(int userId, Base.WindowsAgent.BackupReportNotificationSettings settings)
        {
            // The settings object is passed by reference.
            await Task.Run(() => _base.SetNotificationSettings(userId, settings));
        }

        public async Task<Base.WindowsAgent.VeeamO365.VeeamO365ReportObjectRow[]> GetVeeamO365ReportObjectsByDateAsync(int? userId, DateTime date, Base.WindowsAgent.BackupReportObjectResult? result, Base.WindowsAgent.BackupReportObjectCategory? category)
        {
            // Null for result or category is forwarded as null.
            return await Task.Run(() => _base.GetVeeamO365ReportObjectsByDate(userId, date, result, category));
        }

        public async Task<Base.WindowsAgent.BackupReportObjectHistoryItem> GetLastBackupReportObjectHistoryItemAsync(int deviceId, Guid objectId, DateTime? date)
        {
            // A null date is forwarded as null.
            return await Task.Run(() => _base.GetLastBackupReportObjectHistoryItem(deviceId, objectId, date));
        }

        public async Task SetLastBackupReportObjectHistoryItemAsync(int deviceId, Guid objectId, Base.WindowsAgent.BackupReportObjectHistoryItem item)
        {
            // The item is passed by reference.
            await Task.Run(() => _base.SetLastBackupReportObjectHistoryItem(deviceId, objectId, item));
        }

        public async Task<Base.Common.PagedData<Base.WindowsAgent.VeeamO365.VeeamO365ReportObjectSessionRow>> GetVeeamO365ReportObjectSessionsAsync(int pageIndex, int pageSize, int reportId)
        {
            // pageIndex and pageSize are forwarded unchecked and in a different order from the
            // controller's other paged calls. Callers must follow this signature.
            return await Task.Run(() => _base.GetVeeamO365ReportObjectSessions(pageIndex, pageSize, reportId));
        }

        public async Task SetVeeamO365ObjectArchivedAsync(int deviceId, string veeamId, bool archived)
        {
            // Direct await.
            await _base.SetVeeamO365ObjectArchived(deviceId, veeamId, archived);
        }

        public async Task<Base.WindowsAgent.VeeamO365.VeeamO365ObjectEditModel> GetVeeamO365ObjectEditModelAsync(int deviceId, string veeamId)
        {
            // Direct await.
            return await _base.GetVeeamO365ObjectEditModel(deviceId, veeamId);
        }

        public async Task SetVeeamO365ObjectEditModelAsync(Base.WindowsAgent.VeeamO365.VeeamO365ObjectEditModel model)
        {
            // Direct await. The model is passed by reference.
            await _base.SetVeeamO365ObjectEditModel(model);
        }

        public async Task<Base.WindowsAgent.RemoteAd.RemoteAdUser[]> GetOrgUserRemoteUsersAsync(int itemId, int orgUserId)
        {
            // ToArray copies the controller's result, which must be non-null.
            return (await Task.Run(() => _base.GetOrgUserRemoteUsers(itemId, orgUserId))).ToArray();
        }

        public async Task<byte[]> GenerateDevicesReportFileAsync(int itemId, int packageId, string directory, string file, bool excludeDeviceStorage, int organizationLocationId, bool groupByLocation)
        {
            // Direct await. directory and file are forwarded as given.
            return await _base.GenerateDevicesReportFile(itemId, packageId, directory, file, excludeDeviceStorage, organizationLocationId, groupByLocation);
        }

        public async Task<byte[]> GenerateUnknownLocationsDevicesReportFileAsync(int itemId, int packageId, string directory, string file)
        {
            // This one is wrapped in Task.Run, unlike GenerateDevicesReportFileAsync, because its
            // controller method is synchronous.
            return await Task.Run(() => _base.GenerateUnknownLocationsDevicesReportFile(itemId, packageId, directory, file));
        }

        public async Task<byte[]> GenerateMissingUpdatesReportFileAsync(int itemId, int packageId, string directory, string file)
        {
            // Direct await.
            return await _base.GenerateMissingUpdatesReportFile(itemId, packageId, directory, file);
        }

        public async Task<byte[]> GenerateDevicesSoftwareReportFileAsync(int itemId, int packageId, string directory, string file)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GenerateDevicesSoftwareReportFile(itemId, packageId, directory, file));
        }

        public async Task<Base.WindowsAgent.DeviceInfo[]> GetAdSyncEnabledDevicesAsync(int itemId)
        {
            // ToArray copies the controller's result, which must be non-null.
            return (await Task.Run(() => _base.GetAdSyncEnabledDevices(itemId))).ToArray();
        }

        public async Task<Base.WindowsAgent.AzureIoT.DeviceTwin> GetIoTTwinAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetIoTTwin(deviceId));
        }

        public async Task UpdateIoTDesiredProperiesAsync(int deviceId, Base.WindowsAgent.AzureIoT.TwinProperty[] desiredProperties)
        {
            // desiredProperties.ToList() runs inside the lambda, so a null array faults the task.
            await Task.Run(() => _base.UpdateIoTDesiredProperies(deviceId, desiredProperties.ToList()));
        }

        public async Task<System.Data.DataTable> GetWinAgentSettingsDataSourceAsync(int? itemId)
        {
            // A null itemId is forwarded as null.
            return await Task.Run(() => _base.GetWinAgentSettingsDataSource(itemId));
        }

        public async Task<Base.WindowsAgent.WinAgentSettings> GetWinAgentSettingsAsync(int id)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetWinAgentSettings(id));
        }

        public async Task<Base.WindowsAgent.WinAgentSettings> GetWinAgentSettingsDefaultAsync()
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetWinAgentSettingsDefault());
        }

        public async Task<int> CreateOrUpdateWinAgentSettingsAsync(Base.WindowsAgent.WinAgentSettings winAgentSettings)
        {
            // The returned int comes from the controller.
            return await Task.Run(() => _base.CreateOrUpdateWinAgentSettings(winAgentSettings));
        }

        public async Task DeleteWinAgentSettingsAsync(int id)
        {
            // Thread-pool hop.
            await Task.Run(() => _base.DeleteWinAgentSettings(id));
        }

        public async Task ResetWinAgentSettingsAsync(int itemId, int settingId)
        {
            // itemId and settingId are both int, so swapping them compiles.
            await Task.Run(() => _base.ResetWinAgentSettings(itemId, settingId));
        }

        public async Task SetDeviceWinAgentSettingsAsync(int deviceId, int? settingId)
        {
            // Direct await. A null settingId is forwarded as null.
            await _base.SetDeviceWinAgentSettings(deviceId, settingId);
        }

        public async Task<Base.WindowsAgent.Base.AppEntity[]> GetInstallersByDeviceGuidAsync(Guid deviceGuid)
        {
            // ToArray copies the controller's result, which must be non-null.
            return (await Task.Run(() => _base.GetInstallersByDeviceGuid(deviceGuid))).ToArray();
        }

        public async Task<Base.WindowsAgent.WinAgentSettings> GetWinAgentSettingsByDeviceGuidTypeAsync(Guid guid, Base.WindowsAgent.Base.DeviceType deviceType)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetWinAgentSettingsByDeviceGuidType(guid, deviceType));
        }

        public async Task<Base.WindowsAgent.WinAgentSettings> GetWinAgentSettingsByDeviceGuidAsync(Guid guid, bool includePasswords)
        {
            // includePasswords is forwarded as given. Choosing it is the caller's decision.
            return await Task.Run(() => _base.GetWinAgentSettingsByDeviceGuid(guid, includePasswords));
        }

        public async Task<Base.WindowsAgent.Base.OrganizationDeviceSettings> GetOrganizationDeviceSettingsByLoginAsync(Base.WindowsAgent.Base.DeviceType deviceType, string login)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetOrganizationDeviceSettingsByLogin(deviceType, login));
        }

        public async Task<Base.WindowsAgent.Base.OrganizationDeviceSettings> GetOrganizationDeviceSettingsByDeviceGuidAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // orgItemId defaults to null when omitted.
            return await Task.Run(() => _base.GetOrganizationDeviceSettingsByDeviceGuid(deviceGuid, orgItemId));
        }

        public async Task<Base.WindowsAgent.Base.OrganizationDeviceSettings> GetOrganizationDeviceSettingsBySettingIdAsync(int itemId, int? settingId, Base.WindowsAgent.Base.DeviceType deviceType)
        {
            // A null settingId is forwarded as null.
            return await Task.Run(() => _base.GetOrganizationDeviceSettingsBySettingId(itemId, settingId, deviceType));
        }

        public async Task<Base.WindowsAgent.WinAgentSettingsDataModel[]> GetWinAgentSettingsDataListAsync(int? itemId)
        {
            // ToArray copies the controller's result, which must be non-null.
            return (await Task.Run(() => _base.GetWinAgentSettingsDataList(itemId))).ToArray();
        }

        public async Task<Base.WindowsAgent.AzureLogAnalyticsWorkspace[]> GetAzureLogAnalyticsWorkspacesAsync(int itemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetAzureLogAnalyticsWorkspaces(itemId));
        }

        public async Task<Base.WindowsAgent.AzureLogAnalyticsWorkspace> GetAzureLogAnalyticsWorkspaceAsync(int id)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetAzureLogAnalyticsWorkspace(id));
        }

        public async Task<int> CreateAzureLogAnalyticsWorkspaceAsync(Base.WindowsAgent.AzureLogAnalyticsWorkspace workspace)
        {
            // The returned int comes from the controller.
            return await Task.Run(() => _base.CreateAzureLogAnalyticsWorkspace(workspace));
        }

        public async Task UpdateAzureLogAnalyticsWorkspaceAsync(Base.WindowsAgent.AzureLogAnalyticsWorkspace workspace)
        {
            // The workspace is passed by reference.
            await Task.Run(() => _base.UpdateAzureLogAnalyticsWorkspace(workspace));
        }

        public async Task DeleteAzureLogAnalyticsWorkspaceAsync(int id)
        {
            // Thread-pool hop.
            await Task.Run(() => _base.DeleteAzureLogAnalyticsWorkspace(id));
        }

        /// <summary>
        /// Check that policy to monitor log and perfomance is enabled.
        /// </summary>
        /// <returns>True if policy is enabled otherwise false.</returns>
        public async Task<bool> IsLogAnalyticsPolicyEnabledAsync()
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.IsLogAnalyticsPolicyEnabled());
        }

        public async Task<Base.WindowsAgent.VeeamO365.VeeamO365JobSession> GetVeeamO365JobSessionAsync(int id)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetVeeamO365JobSession(id));
        }

        public async Task<Base.WindowsAgent.VeeamO365.VeeamO365Job> GetVeeamO365JobAsync(int id)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetVeeamO365Job(id));
        }

        public async Task<Base.WindowsAgent.OsServicingCatalog> GetOsServicingCatalogAsync()
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetOsServicingCatalog());
        }

        public async Task<Base.WindowsAgent.OsServicingRefreshResult> SetOsServicingFamilyAsync(Base.WindowsAgent.OsServicingFamilyUpdate update)
        {
            // The update object is passed by reference.
            return await Task.Run(() => _base.SetOsServicingFamily(update));
        }

        public async Task<Base.WindowsAgent.OsServicingRefreshResult> DeleteOsServicingFamilyAsync(string osName, int major)
        {
            // osName and major are forwarded unchecked.
            return await Task.Run(() => _base.DeleteOsServicingFamily(osName, major));
        }

        public async Task<bool> IsDeviceOperationSystemMeetSlaAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.IsDeviceOperationSystemMeetSla(deviceId));
        }

        public async Task<System.Collections.Generic.Dictionary<Base.WindowsAgent.DeviceFilterStatus, int>> GetDeviceGridStatusFiltersAsync(Base.WindowsAgent.DevicesFilter filter)
        {
            // The dictionary is returned without copying.
            return await Task.Run(() => _base.GetDeviceGridStatusFilters(filter));
        }

        public async Task<System.Collections.Generic.Dictionary<Base.WindowsAgent.DevicePropertyFilter, System.Collections.Generic.Dictionary<string, int>>> GetDeviceGridPropertyFiltersAsync(Base.WindowsAgent.DevicesFilter filter)
        {
            // A nested dictionary is returned without copying.
            return await Task.Run(() => _base.GetDeviceGridPropertyFilters(filter));
        }

        public async Task<Base.WindowsAgent.DeviceFacets> GetDeviceFacetsAsync(Base.WindowsAgent.DevicesFilter filter, string[] facets)
        {
            // A null or empty facets array is forwarded as given.
            return await Task.Run(() => _base.GetDeviceFacets(filter, facets));
        }

        public async Task<Base.WindowsAgent.DevicesPaged> GetDevicesPagedByFilterAsync(Base.WindowsAgent.DevicesFilterPaged filter)
        {
            // The filter is passed by reference.
            return await Task.Run(() => _base.GetDevicesPagedByFilter(filter));
        }

        public async Task<Base.WindowsAgent.DeviceSummariesPaged> GetDeviceSummariesByFilterAsync(Base.WindowsAgent.DevicesFilterPaged filter)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceSummariesByFilter(filter));
        }

        public async Task<Base.WindowsAgent.DeviceSummary[]> GetDeviceSummariesByIdsAsync(int[] deviceIds)
        {
            // Duplicates and empty id arrays are forwarded as given.
            return await Task.Run(() => _base.GetDeviceSummariesByIds(deviceIds));
        }

        public async Task<Base.WindowsAgent.DeviceProjectionsPaged> GetDeviceProjectionsByFilterAsync(Base.WindowsAgent.DevicesFilterPaged filter, string[] fields)
        {
            // fields is forwarded unchanged.
            return await Task.Run(() => _base.GetDeviceProjectionsByFilter(filter, fields));
        }

        public async Task<Base.WindowsAgent.DeviceUpdateDiagnosticsResult> GetDeviceUpdateDiagnosticsAsync(Base.WindowsAgent.DevicesFilterPaged filter)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceUpdateDiagnostics(filter));
        }

        public async Task<Base.WindowsAgent.DeviceMapInfo[]> GetDevicesOnMapByFilterAsync(Base.WindowsAgent.DevicesFilterPaged filter, bool geoLocationApiEnabled)
        {
            // Direct await. geoLocationApiEnabled is chosen by the caller.
            return await _base.GetDevicesOnMapByFilter(filter, geoLocationApiEnabled);
        }

        public async Task<int> GetDevicesCountByOrgItemIdAsync(int orgItemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDevicesCountByOrgItemId(orgItemId));
        }

        public async Task<OrganizationLocation[]> GetDevicesOrgLocationsAsync(Base.WindowsAgent.DevicesFilter filter)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDevicesOrgLocations(filter));
        }

        public async Task<Providers.Base.HostedSolution.OrganizationUser[]> GetDeviceRemoteAccessUsersAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceRemoteAccessUsers(deviceId));
        }

        public async Task SetDeviceRemoteAccessUsersAsync(int deviceId, int[] accountIds)
        {
            // accountIds is forwarded as an array, not converted to a list, so null reaches the
            // controller.
            await Task.Run(() => _base.SetDeviceRemoteAccessUsers(deviceId, accountIds));
        }

        public async Task AddDeviceRemoteAccessUsersAsync(int[] deviceIds, int[] accountIds)
        {
            // Both id arrays are forwarded unconverted.
            await Task.Run(() => _base.AddDeviceRemoteAccessUsers(deviceIds, accountIds));
        }

        public async Task RemoveDeviceRemoteAccessUsersAsync(int[] deviceIds, int[] accountIds)
        {
            // Both id arrays are forwarded unconverted.
            await Task.Run(() => _base.RemoveDeviceRemoteAccessUsers(deviceIds, accountIds));
        }

        public async Task<Base.WindowsAgent.DeviceInfoLiteExt[]> GetDevicesByRemoteAccessAccountIdAsync(int accountId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDevicesByRemoteAccessAccountId(accountId));
        }

        public async Task<Base.WindowsAgent.ApplicationInfo> GetApplicationByIdAsync(int? orgItemId, int id)
        {
            // Direct await.
            return await _base.GetApplicationById(orgItemId, id);
        }

        public async Task<Base.Common.PagedData<Base.WindowsAgent.ApplicationInfo>> GetApplicationsPagedAsync(int? orgItemId, bool isIntuneAppsOnly, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
        {
            // Direct await. The arguments follow the order pageSize, pageIndex.
            return await _base.GetApplicationsPaged(orgItemId, isIntuneAppsOnly, pageSize, pageIndex, searchColumn, searchInput, orderBy);
        }

        public async Task<System.Collections.Generic.Dictionary<int, int>> GetApplicationIdsByIntuneAppIdsAsync(int? orgItemId, int[] intuneAppIds)
        {
            // Direct await.
            return await _base.GetApplicationIdsByIntuneAppIds(orgItemId, intuneAppIds);
        }

        public async Task<Base.Common.PagedData<Base.WindowsAgent.ApplicationDeviceInfo>> GetApplicationDevicesPagedAsync(int? orgItemId, int applicationId, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
        {
            // Direct await.
            return await _base.GetApplicationDevicesPaged(orgItemId, applicationId, pageSize, pageIndex, searchColumn, searchInput, orderBy);
        }

        public async Task<byte[]> ExportApplicationsAsync(int? orgItemId)
        {
            // Direct await.
            return await _base.ExportApplications(orgItemId);
        }

        public async Task<byte[]> ExportApplicationDevicesAsync(int? orgItemId, int applicationId)
        {
            // Direct await.
            return await _base.ExportApplicationDevices(orgItemId, applicationId);
        }

        #region Device app groups

        public async Task<Base.WindowsAgent.DeviceAppGroupInfo[]> GetDeviceAppGroupsAsync()
        {
            // ToArray copies the controller's awaited result, which must be non-null.
            return (await _base.GetDeviceAppGroups()).ToArray();
        }

        public async Task<Base.WindowsAgent.DeviceAppGroupInfo> GetDeviceAppGroupAsync(int id)
        {
            // Direct await.
            return await _base.GetDeviceAppGroup(id);
        }

        public async Task<int> CreateDeviceAppGroupAsync(Base.WindowsAgent.DeviceAppGroupInfo info)
        {
            // Direct await.
            return await _base.CreateDeviceAppGroup(info);
        }

        public async Task UpdateDeviceAppGroupAsync(Base.WindowsAgent.DeviceAppGroupInfo info)
        {
            // Direct await.
            await _base.UpdateDeviceAppGroup(info);
        }

        public async Task DeleteDeviceAppGroupAsync(int id)
        {
            // Direct await.
            await _base.DeleteDeviceAppGroup(id);
        }

        public async Task AddAppsToDeviceAppGroupAsync(int groupId, string[] appNames)
        {
            // appNames is forwarded unchanged, including duplicates.
            await _base.AddAppsToDeviceAppGroup(groupId, appNames);
        }

        public async Task RemoveAppsFromDeviceAppGroupAsync(int groupId, string[] appNames)
        {
            // appNames is forwarded unchanged.
            await _base.RemoveAppsFromDeviceAppGroup(groupId, appNames);
        }

        public async Task<System.Collections.Generic.Dictionary<string, Base.WindowsAgent.DeviceAppGroupAppInfo>> GetDeviceAppGroupMembershipByAppNamesAsync(string[] appNames)
        {
            // Direct await.
            return await _base.GetDeviceAppGroupMembershipByAppNames(appNames);
        }

        #endregion

        public async Task<bool> AnyRemoteAdDeviceAsync(int orgItemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.AnyRemoteAdDevice(orgItemId));
        }

        public async Task<bool> CheckDevicesAccessAsync(int orgItemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.CheckDevicesAccess(orgItemId));
        }

        public async Task<Base.WindowsAgent.DeviceActiveUsersHistoryItem[]> GetLoginHistoryByLocalUserIdAsync(Guid localUserId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetLoginHistoryByLocalUserId(localUserId));
        }

        /// <summary>
        /// Get endpoints not under Control management in scope.
        /// </summary>
        /// <param name="filter">Filter and pageable params.</param>
        /// <returns>UnmanagedDevicesPaged.</returns>
        public async Task<Base.WindowsAgent.UnmanagedDevicesPaged> GetUnmanagedDevicesAsync(Base.WindowsAgent.UnmanagedDevicesFilterPaged filter)
        {
            // Direct await.
            return await _base.GetUnmanagedDevices(filter);
        }

        /// <summary>
        /// Delete chosen unmanaged devices in database.
        /// </summary>
        /// <param name="orgItemId">Org item id.</param>
        /// <param name="devicesIds">Unmanaged device ids to delete.</param>
        /// <returns>Task.</returns>
        public async Task DeleteUnmanagedDevicesAsync(int orgItemId, string[] devicesIds)
        {
            // Ids are strings here, unlike most other id parameters, and are forwarded unchanged.
            await _base.DeleteUnmanagedDevices(orgItemId, devicesIds);
        }

        #region Software maintenance (quick actions / recommendation)

        public async Task RunWindowsDiskCleanupAsync(int deviceId)
        {
            // Thread-pool hop.
            await Task.Run(() => _base.RunWindowsDiskCleanup(deviceId));
        }

        public async Task RunWingetUpdatesAsync(int deviceId)
        {
            // Direct await.
            await _base.RunWingetUpdates(deviceId);
        }

        /// <summary>
        /// Adds applications to the organization's blocked list and schedules device removal.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <param name="applicationIds">Detected application ids selected for blocking.</param>
        /// <returns>Task.</returns>
        public async Task AddApplicationsToBlockListAsync(int? orgItemId, int[] applicationIds)
        {
            // A null orgItemId is forwarded as null.
            await _base.AddApplicationsToBlockList(orgItemId, applicationIds);
        }

        /// <summary>
        /// Removes applications from the organization's blocked list.
        /// </summary>
        public async Task RemoveApplicationsFromBlockListAsync(int? orgItemId, int[] applicationIds)
        {
            // A null orgItemId is forwarded as null.
            await _base.RemoveApplicationsFromBlockList(orgItemId, applicationIds);
        }

        #endregion

        public async Task<Base.WindowsAgent.DeviceInfoLite> GetDeviceLiteAsync(Guid guid, bool? deleted)
        {
            // deleted is a tri-state bool? forwarded as given.
            return await Task.Run(() => _base.GetDeviceLite(guid, deleted));
        }

        /// <summary>
        /// Get device lite info for org and restore if was deleted and added by nonadmin.
        /// </summary>
        /// <param name="guid">Device guid.</param>
        /// <param name="orgItemId">Organization service item id the device must belong to.</param>
        /// <returns>DeviceInfoLite or null.</returns>
        public async Task<Base.WindowsAgent.DeviceInfoLite> GetDeviceLiteForOrgAsync(Guid guid, int orgItemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceLiteForOrg(guid, orgItemId));
        }

        /// <summary>
        /// Check if the device exists in org and is marked deleted.
        /// </summary>
        /// <param name="guid">Device guid.</param>
        /// <param name="orgItemId">Organization service item id the device must belong to.</param>
        /// <returns>True if present and deleted.</returns>
        public async Task<bool> IsDeviceDeletedInOrgAsync(Guid guid, int orgItemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.IsDeviceDeletedInOrg(guid, orgItemId));
        }

        public async Task<bool> IsOrganizationItemAsync(int serviceItemId, string entryPoint, Guid? deviceGuid = null)
        {
            // deviceGuid defaults to null when omitted.
            return await Task.Run(() => _base.IsOrganizationItem(serviceItemId, entryPoint, deviceGuid));
        }

        /// <summary>
        /// Ensure device exists in org and is restored if it was deleted.
        /// </summary>
        /// <param name="guid">Device guid.</param>
        /// <param name="orgItemId">Organization service item id the device must belong to.</param>
        /// <returns>Task.</returns>
        public async Task EnsureDeviceForOrgAsync(Guid guid, int orgItemId)
        {
            // Thread-pool hop.
            await Task.Run(() => _base.EnsureDeviceForOrg(guid, orgItemId));
        }

        public async Task RecoverDeletedDeviceAsync(int deviceId)
        {
            // Takes a numeric id, whereas DeleteDeviceAsync takes a guid.
            await Task.Run(() => _base.RecoverDeletedDevice(deviceId));
        }

        /// <summary>
        /// Get the device info and the organization API key it belongs to by guid.
        /// </summary>
        /// <param name="guid">The device guid.</param>
        /// <returns>The device info with the found API key, or null if no device exists.</returns>
        public async Task<Base.WindowsAgent.DeviceInfoLiteApiKey> GetDeviceLiteWithApiKeyAsync(Guid guid)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceLiteWithApiKey(guid));
        }

        /// <summary>
        /// Get the device info and the organization API key for the device in this organization.
        /// </summary>
        /// <param name="guid">Device guid.</param>
        /// <param name="orgItemId">Organization service item id the device must belong to.</param>
        /// <returns>The device info with the found API key, or null if the device is not in the organization.</returns>
        public async Task<Base.WindowsAgent.DeviceInfoLiteApiKey> GetDeviceLiteWithApiKeyForOrgAsync(Guid guid, int orgItemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceLiteWithApiKeyForOrg(guid, orgItemId));
        }

        public async Task SetDeviceApplicationsAsync(int deviceId, Base.WindowsAgent.Infos.DeviceInfo_App[] applications)
        {
            // applications.ToList() runs before the await but inside the async method. A null
            // array therefore faults the returned task rather than throwing synchronously.
            await _base.SetDeviceApplications(deviceId, applications.ToList());
        }

        public async Task<int> CreateDeviceForApiKeyAsync(Guid guid, int orgItemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.CreateDeviceForApiKey(guid, orgItemId));
        }

        public async Task UpdateScreenConnectIdAsync(Guid guid, string clientId)
        {
            // clientId is forwarded as given.
            await Task.Run(() => _base.UpdateScreenConnectId(guid, clientId));
        }

        /// <summary>
        /// Get cert for specific device by guid.
        /// </summary>
        /// <param name="guid">Device guid.</param>
        /// <returns>Cert as string.</returns>
        public async Task<string> GetWsusCertificateAsync(Guid guid)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetWsusCertificate(guid));
        }

        public async Task UpdateDeviceSettingsVeeamO365LastConnectResultAsync(Guid guid, bool result, string message)
        {
            // Targets a separate controller method from the Veeam result update.
            await Task.Run(() => _base.UpdateDeviceSettingsVeeamO365LastConnectResult(guid, result, message));
        }

        public async Task<int?> GetDeviceOrgItemIdAsync(Guid deviceGuid)
        {
            // Null is returned when the controller returns null.
            return await Task.Run(() => _base.GetDeviceOrgItemId(deviceGuid));
        }

        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDefenderStats> GetDeviceDefenderStatsAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceDefenderStats(deviceId));
        }

        /// <summary>
        /// Get recommendations info for specific device by id.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        /// <returns>Recommendations info.</returns>
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDefenderRecommendation[]> GetDeviceDefenderRecommendationsAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceDefenderRecommendations(deviceId));
        }

        public async Task<Base.WindowsAgent.DeviceDefenderVulnerability[]> GetDeviceDefenderVulnerabilitiesAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceDefenderVulnerabilities(deviceId));
        }

        /// <summary>
        /// Get device experience telemetry events.
        /// </summary>
        /// <param name="deviceId">Target device id.</param>
        /// <param name="dateStart">The start date.</param>
        /// <param name="dateEnd">The end date.</param>
        /// <param name="filterColumn">Filter column.</param>
        /// <param name="filterValue">Filter value.</param>
        /// <param name="sortColumn">Sort column.</param>
        /// <param name="startRow">Start row.</param>
        /// <param name="maximumRows">Maximum rows.</param>
        /// <returns>Paged device experience telemetry events.</returns>
        public async Task<TalleRex.EnterpriseServer.Base.Common.PagedData<TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceDexEvent>> GetDeviceDexEventsAsync(int deviceId, DateTime dateStart, DateTime dateEnd, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            // Eight arguments forwarded in order, with the date range and paging unchecked.
            return await Task.Run(() => _base.GetDeviceDexEvents(deviceId, dateStart, dateEnd, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }

        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDexSummary> GetDeviceDexSummaryAsync(int deviceId, DateTime dateStart, DateTime dateEnd)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceDexSummary(deviceId, dateStart, dateEnd));
        }

        /// <summary>
        /// Get device's latest hourly rollup row (last-hour operational snapshot).
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsRollup> GetDeviceStatsAsync(int deviceId)
        {
            // Direct await.
            return await _base.GetDeviceStats(deviceId);
        }

        /// <summary>
        /// Get the deterministic fleet rollup issue for a device, or null when none applies.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexRollupIssue?> GetDeviceRollupIssueAsync(int deviceId)
        {
            // Thread-pool hop. A null result is returned as null.
            return await Task.Run(() => _base.GetDeviceRollupIssue(deviceId));
        }

        /// <summary>
        /// Get one device's rolling-year health summary (availability, slow-day ratio, telemetry coverage).
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsYearlySummary> GetDeviceStatsYearlyAsync(int deviceId)
        {
            // Direct await.
            return await _base.GetDeviceStatsYearly(deviceId);
        }

        /// <summary>
        /// Get diagnostic telemetry aggregated into buckets (shared time axis).
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.TelemetryAggregation[]> GetTelemetryAggregatedAsync(int deviceId, DateTime dateStart, DateTime dateEnd, string[] metrics, string bucket, string stat)
        {
            // metrics, bucket and stat are forwarded as given strings.
            return await Task.Run(() => _base.GetTelemetryAggregated(deviceId, dateStart, dateEnd, metrics, bucket, stat));
        }

        /// <summary>
        /// Get device experience event counts grouped by hour, week, month or event name.
        /// </summary>
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DexEventCounts> GetDeviceDexEventCountsAsync(int deviceId, DateTime dateStart, DateTime dateEnd, string groupBy, int? minSeverity)
        {
            // minSeverity is optional and null is forwarded.
            return await Task.Run(() => _base.GetDeviceDexEventCounts(deviceId, dateStart, dateEnd, groupBy, minSeverity));
        }

        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDexSummary[]> GetDeviceDexSummariesByFilterAsync(TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesFilterPaged filter, DateTime dateStart, DateTime dateEnd)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceDexSummariesByFilter(filter, dateStart, dateEnd));
        }

        /// <summary>
        /// Get service migration log for specific device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>Array of migration log entries.</returns>
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAzureAdMigrationLogInfo[]> GetDeviceAzureAdMigrationLogAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceAzureAdMigrationLog(deviceId));
        }

        /// <summary>
        /// Attempts to retrieve Windows Update status for a device,
        /// including patch compliance and the latest available subrelease.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>
        /// An <see cref="TalleRex.EnterpriseServer.Base.WindowsAgent.AutopatchDeviceStatus"/> if available;
        /// otherwise a fallback object indicating unavailable data.
        /// </returns>
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.AutopatchDeviceStatus> GetAutopatchDeviceStatusAsync(int deviceId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetAutopatchDeviceStatus(deviceId));
        }

        /// <summary>
        /// Get the effective blocked application names the agent must not update.
        /// </summary>
        /// <param name="deviceGuid">The device guid.</param>
        /// <returns>Lower-cased blocked application names, or an empty array.</returns>
        public async Task<string[]> GetApplicationsWithBlockedUpdatesAsync(Guid deviceGuid)
        {
            // Direct await.
            return await _base.GetApplicationsWithBlockedUpdates(deviceGuid);
        }

        public async Task<byte[]> ExportUnmanagedDevicesAsync(int orgItemId, Base.WindowsAgent.UnmanagedDevicesFilterPaged filter)
        {
            // Direct await.
            return await _base.ExportUnmanagedDevices(orgItemId, filter);
        }

        /// <summary>
        /// Sends a reboot-required warning email to organization users who receive WinAgent notifications (admins and/or technicians with WinAgent role in the organization).
        /// Only sends when device warning_date is null and more than 30 days have passed since the last send.
        /// </summary>
        public async Task SendRebootRequiredLetterAsync(Base.WindowsAgent.Infos.DeviceInfo_AppUpdateInfo[] appsUpdateInfo, int deviceId)
        {
            // ToList runs inside the lambda, so a null array faults the task.
            await Task.Run(() => _base.SendRebootRequiredLetter(appsUpdateInfo.ToList(), deviceId));
        }

        /// <summary>
        /// Gets notification group IDs linked to the device (direct, app/security-group and Windows 365 policy inheritance).
        /// </summary>
        public async Task<int[]> GetDeviceNotificationGroupsAsync(int deviceId)
        {
            // Direct await.
            return await _base.GetDeviceNotificationGroups(deviceId);
        }

        public async Task<Base.Users.NotificationGroupInfo[]> GetDeviceLinkedGlobalNotificationGroupsAsync(int deviceId)
        {
            // Direct await.
            return await _base.GetDeviceLinkedGlobalNotificationGroups(deviceId);
        }

        public async Task<Base.Common.PagedData<Base.WindowsAgent.DeviceInfo>> GetNotificationGroupDevicesAsync(int notificationGroupId, string filterValue, string orderBy, int pageSize, int pageIndex)
        {
            // Direct await. Note the order pageSize, pageIndex.
            return await _base.GetNotificationGroupDevices(notificationGroupId, filterValue, orderBy, pageSize, pageIndex);
        }

        public async Task DeleteDeviceNotificationGroupConnectionAsync(int deviceId, int notificationGroupId)
        {
            // Direct await.
            await _base.DeleteDeviceNotificationGroupConnection(deviceId, notificationGroupId);
        }

        public async Task SetDeviceNotificationGroupsAsync(int deviceId, int[] notificationGroupIds)
        {
            // The id array is forwarded unchanged.
            await _base.SetDeviceNotificationGroups(deviceId, notificationGroupIds);
        }

        /// <summary>
        /// Returns a paged collection of Intune DevicesTemplate compatible settings.
        /// </summary>
        /// <param name="templateId">Template id.</param>
        /// <param name="filterColumn">Column name to filter by value. Column must be string.</param>
        /// <param name="filterValue">Filter value.</param>
        /// <param name="orderBy">Sorting column name.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Searched page index.</param>
        /// <returns>Paged collection of purchased not archived service items.</returns>
        public async Task<Base.Common.PagedData<Base.WindowsAgent.IntuneSetting>> GetIntuneSettingsAsync(int templateId, string filterColumn, string filterValue, string orderBy, int pageSize, int pageIndex, Base.WindowsAgent.IntuneSettingsPlatformType platform, string category)
        {
            // platform and category are forwarded as given.
            return await _base.GetIntuneSettings(templateId, filterColumn, filterValue, orderBy, pageSize, pageIndex, platform, category);
        }

        /// <summary>
        /// Returns a paged collection of Intune settings included in the template.
        /// </summary>
        /// <param name="templateId">Template id.</param>
        /// <param name="filterColumn">Column name to filter by value. Column must be string.</param>
        /// <param name="filterValue">Filter value.</param>
        /// <param name="orderBy">Sorting column name.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Searched page index.</param>
        /// <returns>Paged collection of purchased not archived service items.</returns>
        public async Task<Base.Common.PagedData<Base.WindowsAgent.IntuneSetting>> GetIntuneSettingsForTemplateAsync(int templateId, string filterColumn, string filterValue, string orderBy, int pageSize, int pageIndex, Base.WindowsAgent.IntuneSettingsPlatformType platform, string category)
        {
            // Same arguments as GetIntuneSettingsAsync but a different controller method.
            return await _base.GetIntuneSettingsForTemplate(templateId, filterColumn, filterValue, orderBy, pageSize, pageIndex, platform, category);
        }

        /// <summary>
        /// Update the template.
        /// </summary>
        /// <param name="template">Template.</param>
        public async Task UpdateIntuneDeviceTemplateAsync(Base.WindowsAgent.IntuneDeviceTemplate template)
        {
            // Direct await.
            await _base.UpdateIntuneDeviceTemplate(template);
        }

        /// <summary>
        /// Create the template.
        /// </summary>
        /// <param name="template">Template.</param>
        /// <returns>Template id.</returns>
        public async Task<int> CreateIntuneDeviceTemplateAsync(Base.WindowsAgent.IntuneDeviceTemplate template)
        {
            // Direct await.
            return await _base.CreateIntuneDeviceTemplate(template);
        }

        /// <summary>
        /// Loads Intune settings for template from Intune. Loads children if child is checked.
        /// </summary>
        /// <param name="templateIntuneSettings">Template Intune settings.</param>
        /// <param name="platform">Intune settings platform type.</param>
        /// <returns>Imported Intune settings by template.</returns>
        public async Task<Base.WindowsAgent.IntuneSetting[]> LoadTemplateIntuneCatalogSettingsAsync(Base.WindowsAgent.Base.DeviceIntuneSettings templateIntuneSettings, Base.WindowsAgent.IntuneSettingsPlatformType platform)
        {
            // Direct await.
            return await _base.LoadTemplateIntuneCatalogSettings(templateIntuneSettings, platform);
        }

        /// <summary>
        /// Get full Intune settings definition incuding children for specified identificators.
        /// </summary>
        /// <param name="setingsIds">Setting identificators.</param>
        /// <returns>Array of Intune settings entities.</returns>
        public async Task<Base.WindowsAgent.IntuneSetting[]> LoadDependentIntuneCatalogSettingsAsync(string[] setingsIds)
        {
            // Direct await.
            return await _base.LoadDependentIntuneCatalogSettings(setingsIds);
        }

        /// <summary>
        /// Loads Intune settings by file.
        /// </summary>
        /// <param name="fileContent">Intune settings from file.</param>
        /// <param name="platform">Intune settings platform type.</param>
        /// <returns>Imported Intune settings by file.</returns>
        public async Task<Base.WindowsAgent.ImportedIntuneSettings> LoadIntuneCatalogSettingsFromFileAsync(byte[] fileContent, Base.WindowsAgent.IntuneSettingsPlatformType platform)
        {
            // fileContent is passed by reference, not copied.
            return await _base.LoadIntuneCatalogSettingsFromFile(fileContent, platform);
        }

        /// <summary>
        /// Returns Intune settings child with their definitions.
        /// </summary>
        /// <param name="settingId">Intune setting id.</param>
        /// <returns>Collection of settings child.</returns>
        public async Task<Base.WindowsAgent.IntuneSetting[]> GetChildIntuneCatalogSettingsAsync(string settingId)
        {
            // Direct await.
            return await _base.GetChildIntuneCatalogSettings(settingId);
        }

        /// <summary>
        /// Loads Intune settings from templates in imported file format.
        /// </summary>
        /// <param name="templateIds">Template identifiers.</param>
        /// <param name="platform">Intune settings platform type.</param>
        /// <returns>Imported Intune settings by templates.</returns>
        public async Task<Base.WindowsAgent.ImportedIntuneSettings> LoadIntuneCatalogSettingsFromTemplatesAsync(int[] templateIds, Base.WindowsAgent.IntuneSettingsPlatformType platform)
        {
            // Direct await.
            return await _base.LoadIntuneCatalogSettingsFromTemplates(templateIds, platform);
        }

        /// <summary>
        /// Loads Intune settings from system baseline templates in imported file format.
        /// </summary>
        /// <param name="platform">Intune settings platform type.</param>
        /// <returns>Imported Intune settings by baseline templates.</returns>
        public async Task<Base.WindowsAgent.ImportedIntuneSettings> LoadIntuneCatalogSettingsFromBaselineTemplatesAsync(Base.WindowsAgent.IntuneSettingsPlatformType platform)
        {
            // Direct await.
            return await _base.LoadIntuneCatalogSettingsFromBaselineTemplates(platform);
        }

        /// <summary>
        /// Returns a paged collection of Intune DevicesTemplate.
        /// </summary>
        /// <param name="filterValue">Filter value.</param>
        /// <param name="orderBy">Sorting column name.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Searched page index.</param>
        /// <returns>Paged collection of purchased not archived service items.</returns>
        public async Task<Base.Common.PagedData<Base.WindowsAgent.IntuneDeviceTemplate>> GetIntuneDeviceTemplatesAsync(string filterValue, string orderBy, int pageSize, int pageIndex, Base.WindowsAgent.IntuneSettingsPlatformType[] platforms)
        {
            // Direct await.
            return await _base.GetIntuneDeviceTemplates(filterValue, orderBy, pageSize, pageIndex, platforms);
        }

        /// <summary>
        /// Returns a collection of Intune settings categories.
        /// </summary>
        /// <returns>String collection of Intune settings category.</returns>
        public async Task<string[]> GetIntuneSettingsCategoriesAsync()
        {
            // Direct await.
            return await _base.GetIntuneSettingsCategories();
        }

        /// <summary>
        /// Returns Intune DevicesTemplate by identificator.
        /// </summary>
        /// <param name="templateId">Template id.</param>
        /// <returns>Intune DevicesTemplate.</returns>
        public async Task<Base.WindowsAgent.IntuneDeviceTemplate> GetIntuneDeviceTemplateAsync(int templateId)
        {
            // Direct await.
            return await _base.GetIntuneDeviceTemplate(templateId);
        }

        /// <summary>
        /// Deletes Intune DevicesTemplate by identificator.
        /// </summary>
        /// <param name="templateId">Template id.</param>
        public async Task DeleteIntuneDeviceTemplateAsync(int templateId)
        {
            // Direct await.
            await _base.DeleteIntuneDeviceTemplate(templateId);
        }

        #region Windows Agent Intune Deployments

        /// <summary>
        /// Gets Windows Agent Intune deploy settings for the organization.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <returns>Current deploy settings and available resources.</returns>
        public async Task<Base.WindowsAgent.WindowsAgentIntuneDeploySettingsView> GetWindowsAgentIntuneDeploySettingsAsync(int orgItemId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetWindowsAgentIntuneDeploySettings(orgItemId));
        }

        /// <summary>
        /// Saves Windows Agent Intune deploy settings for the organization.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <param name="settings">Settings to save.</param>
        public async Task SetWindowsAgentIntuneDeploySettingsAsync(int orgItemId, Base.WindowsAgent.WindowsAgentIntuneDeploySettingsView settings)
        {
            // The settings object is passed by reference.
            await Task.Run(() => _base.SetWindowsAgentIntuneDeploySettings(orgItemId, settings));
        }

        #endregion

        #region Agentless

        /// <summary>
        /// Returns a paged collection of Intune DevicesProfiles.
        /// </summary>
        /// <param name="filterValue">Filter value.</param>
        /// <param name="orderBy">Sorting column name.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Searched page index.</param>
        /// <returns>Paged collection of purchased not archived service items.</returns>
        public async Task<Base.Common.PagedData<Base.WindowsAgent.IntuneAgentlessDeviceProfile>> GetIntuneDeviceAgentlessProfilesAsync(string filterValue, string orderBy, int pageSize, int pageIndex, Base.WindowsAgent.IntuneSettingsPlatformType[] platforms, int orgItemId)
        {
            // Direct await.
            return await _base.GetIntuneDeviceAgentlessProfiles(filterValue, orderBy, pageSize, pageIndex, platforms, orgItemId);
        }

        /// <summary>
        /// Returns the configuration profile record by id.
        /// </summary>
        /// <param name="profileId">Profile id.</param>
        /// <returns>Intune DevicesProfile.</returns>
        public async Task<Base.WindowsAgent.IntuneAgentlessDeviceProfile> GetIntuneAgentlessDeviceProfileAsync(int profileId)
        {
            // Direct await.
            return await _base.GetIntuneAgentlessDeviceProfile(profileId);
        }

        /// <summary>
        /// Create the agentless profile.
        /// </summary>
        /// <param name="profile">Profile.</param>
        /// <returns>Profile id.</returns>
        public async Task<int> CreateIntuneAgentlessDeviceProfileAsync(Base.WindowsAgent.IntuneAgentlessDeviceProfile profile)
        {
            // Direct await.
            return await _base.CreateIntuneAgentlessDeviceProfile(profile);
        }

        /// <summary>
        /// Update the agentless profile header.
        /// </summary>
        /// <param name="profile">Profile.</param>
        public async Task UpdateIntuneAgentlessDeviceProfileAsync(Base.WindowsAgent.IntuneAgentlessDeviceProfile profile)
        {
            // Direct await.
            await _base.UpdateIntuneAgentlessDeviceProfile(profile);
        }

        /// <summary>
        /// Deletes Intune DevicesProfile by identificator.
        /// </summary>
        /// <param name="profileId">Profile id.</param>
        public async Task DeleteIntuneAgentlessDeviceProfileAsync(int profileId)
        {
            // Direct await.
            await _base.DeleteIntuneAgentlessDeviceProfile(profileId);
        }

        #endregion

        #region Intune Management

        public async Task UpdateDeviceAssetIdAsync(int deviceId, int? assetId)
        {
            // A null assetId is forwarded as null.
            await _base.UpdateDeviceAssetId(deviceId, assetId);
        }

        public async Task<int?> GetDeviceIdByAssetIdAsync(int assetId)
        {
            // Direct await.
            return await _base.GetDeviceIdByAssetId(assetId);
        }

        public async Task<Base.WindowsAgent.DeviceInfo[]> GetDevicesByUserIdAsync(int userId, Base.WindowsAgent.Base.DeviceType? deviceType)
        {
            // A null deviceType is forwarded as null.
            return await _base.GetDevicesByUserId(userId, deviceType);
        }

        public async Task<string> ExportHardwareHashAsync(int orgItemId)
        {
            // Direct await.
            return await _base.ExportHardwareHash(orgItemId);
        }

        public async Task<bool> EnableAzureAdMigrationAsync(int deviceId)
        {
            // Direct await.
            return await _base.EnableAzureAdMigration(deviceId);
        }

        public async Task<bool> DisableAzureAdMigrationAsync(int deviceId)
        {
            // Direct await.
            return await _base.DisableAzureAdMigration(deviceId);
        }

        public async Task<bool> IsOrgAzureAdMigrationEnabledAsync(int orgItemId)
        {
            // Direct await.
            return await _base.IsOrgAzureAdMigrationEnabled(orgItemId);
        }

        /// <summary>
        /// Generates the Join-AzureAD Step 1 + Step 2 scripts as a single ZIP package.
        /// </summary>
        public async Task<byte[]> GenerateJoinAadPackageAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // orgItemId defaults to null when omitted.
            return await _base.GenerateJoinAadPackage(deviceGuid, orgItemId);
        }

        /// <summary>
        /// Records the device as cleaned up in the source tenant (Step 2 settled).
        /// </summary>
        public async Task CleanupSourceTenantDeviceAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // orgItemId defaults to null when omitted.
            await _base.CleanupSourceTenantDevice(deviceGuid, orgItemId);
        }

        /// <summary>
        /// M2 de-provisioning — final step of the tenant move: asks the agent to offboard
        /// the device from Microsoft Defender, so its data / alert noise stops sitting
        /// against the source tenant. Fires alongside (or before) the source-tenant AAD
        /// delete; the agent handles a not-onboarded device gracefully.
        /// </summary>
        public async Task OffboardMdeDeviceAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // Direct await. Completion means only that the controller call returned.
            await _base.OffboardMdeDevice(deviceGuid, orgItemId);
        }

        /// <summary>
        /// True once Step 2 has confirmed the device was removed from the source tenant.
        /// </summary>
        public async Task<bool> IsSourceTenantDeviceDeletedAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // Direct await.
            return await _base.IsSourceTenantDeviceDeleted(deviceGuid, orgItemId);
        }

        /// <summary>
        /// True once the device has been registered in the target tenant's Autopilot
        /// service. Lights up the console "Registered in Autopilot"
        /// badge; runs on both managed and unmanaged Standard-or-above AAD P1 tenants.
        /// </summary>
        public async Task<bool> IsDeviceAutopilotRegisteredAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // Direct await.
            return await _base.IsDeviceAutopilotRegistered(deviceGuid, orgItemId);
        }

        /// <summary>
        /// Agent-facing confirmation: true when the device is in the ring the
        /// rollout wave currently targets; advances the org state Deferred -> Prestaging.
        /// </summary>
        public async Task<Base.WindowsAgent.Base.CloudUpdateRingConfirmation> ConfirmCloudUpdateRingAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // Direct await.
            return await _base.ConfirmCloudUpdateRing(deviceGuid, orgItemId);
        }

        /// <summary>
        /// Records the device as successfully provisioned in the target tenant
        /// (Step 1 executed, and post-install verification passed).
        /// </summary>
        public async Task SetupTargetTenantDeviceAsync(Guid deviceGuid, int? orgItemId = null)
        {
            // Direct await.
            await _base.SetupTargetTenantDevice(deviceGuid, orgItemId);
        }

        /// <summary>
        /// Records an intermediate tenant-change step status for the device.
        /// </summary>
        public async Task SetAzureAdMigrationStatusAsync(Guid deviceGuid, Base.WindowsAgent.AzureAdMigrationStatus status, string description, int? orgItemId = null)
        {
            // description is forwarded as given.
            await _base.SetAzureAdMigrationStatus(deviceGuid, status, description, orgItemId);
        }

        public async Task<byte[]> GetDevicesTemplateReportDataAsync(int templateId, int orgItemId)
        {
            // Direct await.
            return await _base.GetDevicesTemplateReportData(templateId, orgItemId);
        }

        #region Windows Autopilot Templates

        /// <summary>
        /// Get list of organization Windows Autopilot templates.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <returns>List of Windows Autopilot templates.</returns>
        public async Task<System.Collections.Generic.IEnumerable<Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplate>> GetWindowsAutopilotTemplatesAsync(int? orgItemId)
        {
            // Direct await.
            return await _base.GetWindowsAutopilotTemplates(orgItemId);
        }

        /// <summary>
        /// Get organization Windows Autopilot template.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <param name="id">Windows Autopilot template id.</param>
        /// <returns>Windows Autopilot template.</returns>
        public async Task<Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplate> GetWindowsAutopilotTemplateAsync(int? orgItemId, int id)
        {
            // Direct await.
            return await _base.GetWindowsAutopilotTemplate(orgItemId, id);
        }

        /// <summary>
        /// Get default Windows Autopilot template.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <returns>Default Windows Autopilot template.</returns>
        public async Task<Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplate> GetWindowsAutopilotTemplateDefaultAsync(int? orgItemId)
        {
            // Direct await.
            return await _base.GetWindowsAutopilotTemplateDefault(orgItemId);
        }

        /// <summary>
        /// Add Windows Autopilot template.
        /// </summary>
        /// <param name="windowsAutopilotTemplate">Windows Autopilot template.</param>
        public async Task AddWindowsAutopilotTemplateAsync(Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplate windowsAutopilotTemplate)
        {
            // Direct await.
            await _base.AddWindowsAutopilotTemplate(windowsAutopilotTemplate);
        }

        /// <summary>
        /// Update Windows Autopilot template.
        /// </summary>
        /// <param name="windowsAutopilotTemplate">Windows Autopilot template.</param>
        public async Task UpdateWindowsAutopilotTemplateAsync(Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplate windowsAutopilotTemplate)
        {
            // Direct await.
            await _base.UpdateWindowsAutopilotTemplate(windowsAutopilotTemplate);
        }

        /// <summary>
        /// Remove Windows Autopilot template.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <param name="id">Windows Autopilot template id.</param>
        /// <returns>True - template removed, false - template linked with some devices and does not removed.</returns>
        public async Task<bool> RemoveWindowsAutopilotTemplateAsync(int? orgItemId, int id)
        {
            // Direct await.
            return await _base.RemoveWindowsAutopilotTemplate(orgItemId, id);
        }

        /// <summary>
        /// Copy organization Windows Autopilot template.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <param name="id">Windows Autopilot template id.</param>
        /// <returns>Copied Windows Autopilot template.</returns>
        public async Task<Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplate> CopyWindowsAutopilotTemplateAsync(int? orgItemId, int id)
        {
            // Direct await.
            return await _base.CopyWindowsAutopilotTemplate(orgItemId, id);
        }

        /// <summary>
        /// Reset organization Windows Autopilot template to default values.
        /// </summary>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <param name="id">Windows Autopilot template id.</param>
        public async Task ResetWindowsAutopilotTemplateToDefaultAsync(int? orgItemId, int id)
        {
            // Direct await.
            await _base.ResetWindowsAutopilotTemplateToDefault(orgItemId, id);
        }


        /// <summary>
        /// Get list of windows autopilot template locales.
        /// </summary>
        /// <returns>List of Windows Autopilot template locales.</returns>
        public async Task<System.Collections.Generic.IEnumerable<Base.WindowsAgent.WindowsAutopilotTemplate.WindowsAutopilotTemplateLocaleListItem>> GetWindowsAutopilotTemplateLocaleListAsync()
        {
            // Direct await.
            return await _base.GetWindowsAutopilotTemplateLocaleList();
        }

        #endregion

        #region Intune Compliance

        /// <summary>
        /// Returns a paged collection of Intune Compliance devices profiles.
        /// </summary>
        /// <param name="filterValue">Filter value.</param>
        /// <param name="orderBy">Sorting column name.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Searched page index.</param>
        /// <param name="platforms">Target platforms.</param>
        /// <returns>Paged collection.</returns>
        public async Task<Base.Common.PagedData<Base.WindowsAgent.IntuneComplianceDevicesProfile>> GetIntuneComplianceProfilesAsync(string filterValue, string orderBy, int pageSize, int pageIndex, Base.WindowsAgent.IntuneCompliancePlatformType[] platforms)
        {
            // Direct await.
            return await _base.GetIntuneComplianceProfiles(filterValue, orderBy, pageSize, pageIndex, platforms);
        }

        /// <summary>
        /// Returns a paged collection of Intune Compliance agentless profiles.
        /// </summary>
        /// <param name="filterValue">Filter value.</param>
        /// <param name="orderBy">Sorting column name.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Searched page index.</param>
        /// <param name="platforms">Target platforms.</param>
        /// <param name="orgItemId">Organization service item id.</param>
        /// <returns>Paged collection.</returns>
        public async Task<Base.Common.PagedData<Base.WindowsAgent.IntuneComplianceAgentlessProfile>> GetIntuneComplianceAgentlessProfilesAsync(string filterValue, string orderBy, int pageSize, int pageIndex, Base.WindowsAgent.IntuneCompliancePlatformType[] platforms, int orgItemId)
        {
            // Direct await.
            return await _base.GetIntuneComplianceAgentlessProfiles(filterValue, orderBy, pageSize, pageIndex, platforms, orgItemId);
        }

        /// <summary>
        /// Deletes Intune compliance profile by identificator.
        /// </summary>
        /// <param name="templateId">Template id.</param>
        public async Task DeleteIntuneComplianceTemplateAsync(int templateId)
        {
            // Direct await.
            await _base.DeleteIntuneComplianceTemplate(templateId);
        }

        /// <summary>
        /// Returns list of available Intune Compliance settings.
        /// </summary>
        /// <returns>Collection.</returns>
        public async Task<Base.WindowsAgent.IntuneComplianceSetting[]> GetIntuneComplianceSettingsAsync()
        {
            // Direct await.
            return await _base.GetIntuneComplianceSettings();
        }

        /// <summary>
        /// Returns configuration profile record by id.
        /// </summary>
        /// <param name="templateId">Profile id.</param>
        /// <returns>Intune DevicesProfile.</returns>
        public async Task<Base.WindowsAgent.IntuneComplianceDevicesProfile> GetIntuneComplianceProfileAsync(int templateId)
        {
            // Direct await.
            return await _base.GetIntuneComplianceProfile(templateId);
        }

        /// <summary>
        /// Create new or update existing Intune compiant profile.
        /// </summary>
        /// <param name="profile">Profile.</param>
        /// <returns>Template id.</returns>
        public async Task<int> SetIntuneComplianceProfileAsync(Base.WindowsAgent.IntuneComplianceDevicesProfile profile)
        {
            // Direct await.
            return await _base.SetIntuneComplianceProfile(profile);
        }

        /// <summary>
        /// Deletes Intune compliance profile by identificator.
        /// </summary>
        /// <param name="profileId">Profile id.</param>
        public async Task DeleteIntuneComplianceAgentlessProfileAsync(int profileId)
        {
            // Direct await.
            await _base.DeleteIntuneComplianceAgentlessProfile(profileId);
        }

        /// <summary>
        /// Create new or update existing Intune compiant profile.
        /// </summary>
        /// <param name="profile">Profile.</param>
        /// <returns>Template id.</returns>
        public async Task<int> SetIntuneComplianceAgentlessProfileAsync(Base.WindowsAgent.IntuneComplianceAgentlessProfile profile)
        {
            // Direct await.
            return await _base.SetIntuneComplianceAgentlessProfile(profile);
        }

        /// <summary>
        /// Returns agentless compliance profile.
        /// </summary>
        /// <param name="profileId">Profile id.</param>
        /// <returns>Intune DevicesProfile.</returns>
        public async Task<Base.WindowsAgent.IntuneComplianceAgentlessProfile> GetIntuneComplianceAgentlessProfileAsync(int profileId)
        {
            // Direct await.
            return await _base.GetIntuneComplianceAgentlessProfile(profileId);
        }

        #endregion

        #endregion

        #region Device update diagnostics dashboard

        public async Task<Base.WindowsAgent.OrgItemInfo[]> GetOrgsWithAgentDevicesAsync(int userId)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetOrgsWithAgentDevices(userId));
        }

        public async Task<Base.WindowsAgent.UpdateDashboardAggregates> GetUpdateDashboardAggregatesAsync(Base.WindowsAgent.UpdateDashboardFilter filter)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetUpdateDashboardAggregates(filter));
        }

        public async Task<Base.WindowsAgent.DeviceUpdateDiagnosticsResult> GetDashboardDevicesPagedAsync(Base.WindowsAgent.UpdateDashboardFilter filter)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDashboardDevicesPaged(filter));
        }

        /// <summary>
        /// Get cross-org device update KPI thresholds in effect for the current identity.
        /// </summary>
        public async Task<Base.WindowsAgent.UpdateDashboardQualityThresholds> GetUpdateDashboardQualityThresholdsAsync()
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetUpdateDashboardQualityThresholds());
        }

        /// <summary>
        /// Save cross-org device update KPI thresholds for the current identity.
        /// </summary>
        public async Task<int> SaveUpdateDashboardQualityThresholdsAsync(Base.WindowsAgent.UpdateDashboardQualityThresholds thresholds)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.SaveUpdateDashboardQualityThresholds(thresholds));
        }

        /// <summary>
        /// Get experience telemetry dashboard aggregates by raw severity.
        /// </summary>
        public async Task<Base.WindowsAgent.DexDashboardAggregates> GetDexDashboardAggregatesAsync(Base.WindowsAgent.DexDashboardFilter filter)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDexDashboardAggregates(filter));
        }

        /// <summary>
        /// Get device-level experience telemetry rows for the DEX dashboard drilldown.
        /// </summary>
        public async Task<Base.WindowsAgent.DeviceDexDiagnosticsResult> GetDexDashboardDevicesPagedAsync(Base.WindowsAgent.DexDashboardFilter filter)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDexDashboardDevicesPaged(filter));
        }

        #endregion

        /// <summary>
        /// Get the user-managed device rows for the user's "My managed devices" page (My Journey).
        /// </summary>
        /// <param name="accountId">The user's own account/user id (never an explicit filter).</param>
        public async Task<Base.WindowsAgent.DeviceInfo[]> GetMyManagedDevicesAsync(int accountId)
        {
            // accountId is forwarded as given. This layer does not compare it with the caller's
            // identity.
            return await Task.Run(() => _base.GetMyManagedDevices(accountId));
        }

        /// <summary>
        /// Mobile (non-WinAgent) devices and their compliance, scoped to the current
        /// user (operators see only the devices they manage). Routed through the
        /// controller so the user->managed-device filter is applied server-side.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureAD.ManagedDeviceInfo[]> GetMyMobileDevicesAsync(int orgItemId)
        {
            // Direct await.
            return await _base.GetMyMobileDevices(orgItemId);
        }

        public async Task<Base.WindowsAgent.Diagnostics.DeviceProblemReportResult> ReportDeviceProblemAsync(Guid guid, int orgItemId, string reporterEmail, string description)
        {
            // Direct await. reporterEmail and description are forwarded unchecked.
            return await _base.ReportDeviceProblem(guid, orgItemId, reporterEmail, description);
        }

        #region Windows Agent settings version snapshots (time travel)

        /// <summary>
        /// Returns the protected Windows Agent settings keys that can be changed one field at a time.
        /// No agent settings JSON is loaded - just the keys and the english value names.
        /// </summary>
        public async Task<Base.WindowsAgent.WinAgentSettingsKeyInfo[]> GetDeviceSettingsProfileKeysAsync()
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.GetDeviceSettingsProfileKeys());
        }

        /// <summary>
        /// Changes single values of a Windows Agent settings profile. Every change is recorded
        /// as its own immutable field-chunk version with the change value inline
        /// (from_value / to_value), so the history is resilient: the current value of ANY
        /// field can always be rebuilt from the full-snapshot baseline by replaying the
        /// field-chunk chain (the settings JSON itself is no longer persisted).
        /// Optionally renames the profile: a name change is recorded as its own field-chunk
        /// (setting_key = NAME, to_value = new name).
        /// </summary>
        /// <param name="settingsId">The settings profile id.</param>
        /// <param name="changes">The key/value changes to apply.</param>
        /// <param name="name">The new profile name, or null/blank to keep the current one.</param>
        public async Task<Base.WindowsAgent.ProfileSettingsEditResult> UpdateDeviceSettingsProfileValuesAsync(int settingsId, Base.WindowsAgent.WinAgentSettingsValueChange[] changes, string name = null)
        {
            // Direct await. A null name is forwarded as null.
            return await _base.UpdateDeviceSettingsProfileValues(settingsId, changes, name);
        }

        /// <summary>
        /// Copies a profile (name, settings and optionally policy map) into a new profile id
        /// that has no snapshot history. In case of failure after the source is read, the
        /// source is left unchanged and a not-accepted result is raised with a readable error.
        /// </summary>
        /// <param name="sourceSettingsId">The profile to copy from.</param>
        /// <param name="name">The new profile name.</param>
        /// <param name="orgItemId">Organization service item id for non-admin users; optional for admins.</param>
        public async Task<int> CopyDeviceSettingsProfileAsync(int sourceSettingsId, string name, int? orgItemId = null)
        {
            // Thread-pool hop. orgItemId defaults to null.
            return await Task.Run(() => _base.CopyDeviceSettingsProfile(sourceSettingsId, name, orgItemId));
        }

        /// <summary>
        /// Ad hoc device-scoped change: resolves/copies the org-shared Windows Agent settings
        /// profile exactly like the generic settings editors, so the shared profile is never
        /// edited for a single device - the device gets its own profile copy and every other
        /// device keeps the shared profile. Used from the device Windows Agent tabs.
        /// </summary>
        public async Task<Base.WindowsAgent.ProfileSettingsEditResult> UpdateDeviceSettingValuesAsync(int deviceId, Base.WindowsAgent.DeviceSettingsEdit edit)
        {
            // Thread-pool hop.
            return await Task.Run(() => _base.UpdateDeviceSettingValues(deviceId, edit));
        }

        /// <summary>
        /// Changes single Intune device template values, optionally renames it and moves it
        /// between the regular and baseline template lists (baseline keeps its Microsoft
        /// graphUpdateBaseline:: external id). Values are applied as an idempotent desired
        /// state (differs => update / add / delete; unchanged => no row churn). In case of
        /// failure the template rows are left untouched and a not-accepted result is raised
        /// with a readable error.
        /// </summary>
        /// <param name="templateId">The Intune device template id.</param>
        /// <param name="changes">The setting changes to apply.</param>
        /// <param name="name">The new template name, or null/blank to keep the current one.</param>
        /// <param name="baselinePolicy">Target list: true = baselines list, false = regular list, null = keep.</param>
        public async Task<Base.WindowsAgent.ProfileSettingsEditResult> UpdateIntuneDeviceTemplateSettingValuesAsync(int templateId, Base.WindowsAgent.IntuneSettingValueChange[] changes, string name = null, bool? baselinePolicy = null)
        {
            // Direct await. A null baselinePolicy is forwarded as null.
            return await _base.UpdateIntuneDeviceTemplateSettingValues(templateId, changes, name, baselinePolicy);
        }

        /// <summary>
        /// Creates an Intune device template, then applies the single-setting changes and the
        /// regular/baseline placement through the same desired-state merge as the editors.
        /// Creating a template ROW does not push it to Intune (sync happens on assignment);
        /// only real validation failures throw.
        /// </summary>
        public async Task<int> CreateIntuneDeviceTemplateWithSettingsAsync(string name, Base.WindowsAgent.IntuneSettingsPlatformType platform, bool baselinePolicy, Base.WindowsAgent.IntuneSettingValueChange[] settings)
        {
            // Direct await.
            return await _base.CreateIntuneDeviceTemplateWithSettings(name, platform, baselinePolicy, settings);
        }

        /// <summary>
        /// Changes single Intune agentless device profile values (custom settings only);
        /// name / platform / ownership stay editable on the profile form. Same desired-state
        /// merge and failure-safety as the device template editor.
        /// </summary>
        public async Task<Base.WindowsAgent.ProfileSettingsEditResult> UpdateIntuneAgentlessDeviceProfileSettingValuesAsync(int profileId, Base.WindowsAgent.IntuneSettingValueChange[] changes)
        {
            // Direct await.
            return await _base.UpdateIntuneAgentlessDeviceProfileSettingValues(profileId, changes);
        }

        /// <summary>
        /// Creates an agentless profile, then applies the single-setting changes through the
        /// same desired-state merge as the editor - so a profile is created from individual
        /// settings instead of whole Intune templates. Creating a profile ROW does not push
        /// it to Intune (sync happens on device/group assignment);
        /// only real validation failures throw.
        /// </summary>
        public async Task<int> CreateIntuneAgentlessDeviceProfileWithSettingsAsync(int orgItemId, Base.WindowsAgent.IntuneSettingsPlatformType platform, Base.WindowsAgent.IntuneDeviceOwnershipType ownership, Base.WindowsAgent.IntuneSettingValueChange[] settings)
        {
            // Direct await.
            return await _base.CreateIntuneAgentlessDeviceProfileWithSettings(orgItemId, platform, ownership, settings);
        }

        /// <summary>
        /// Changes single Intune compliance profile values, optionally renames it. Same
        /// desired-state merge and failure-safety as the device template editor. The Intune
        /// compliance data-model is not loaded or compared.
        /// </summary>
        public async Task<Base.WindowsAgent.ProfileSettingsEditResult> UpdateIntuneComplianceProfileSettingValuesAsync(int templateId, Base.WindowsAgent.IntuneSettingValueChange[] changes, string name = null)
        {
            // Direct await.
            return await _base.UpdateIntuneComplianceProfileSettingValues(templateId, changes, name);
        }

        /// <summary>
        /// Creates an Intune compliance profile, then applies the single-setting changes
        /// through the same desired-state merge as the editor. Creating a profile ROW does
        /// not push it to Intune (sync happens on device assignment); only real
        /// validation failures throw.
        /// </summary>
        public async Task<int> CreateIntuneComplianceProfileWithSettingsAsync(string name, Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform platform, Base.WindowsAgent.IntuneSettingValueChange[] settings)
        {
            // Direct await.
            return await _base.CreateIntuneComplianceProfileWithSettings(name, platform, settings);
        }

        /// <summary>
        /// Changes single Intune compliance agentless (Entra P1 no-agent-install) profile
        /// values; name / platform / ownership stay editable on the profile form.
        /// </summary>
        public async Task<Base.WindowsAgent.ProfileSettingsEditResult> UpdateIntuneComplianceAgentlessProfileSettingValuesAsync(int profileId, Base.WindowsAgent.IntuneSettingValueChange[] changes)
        {
            // Direct await.
            return await _base.UpdateIntuneComplianceAgentlessProfileSettingValues(profileId, changes);
        }

        /// <summary>
        /// Creates an Intune compliance agentless profile, then applies the single-setting
        /// changes through the same desired-state merge as the editor.
        /// </summary>
        public async Task<int> CreateIntuneComplianceAgentlessProfileWithSettingsAsync(int orgItemId, Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform platform, Base.WindowsAgent.IntuneDeviceOwnershipType ownership, Base.WindowsAgent.IntuneSettingValueChange[] settings)
        {
            // Direct await.
            return await _base.CreateIntuneComplianceAgentlessProfileWithSettings(orgItemId, platform, ownership, settings);
        }
        #endregion

        #endregion
    }
}
