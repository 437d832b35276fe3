/*
 * Client-side IDevicesController that forwards every call to the Post, Post<T> or PostNullable<T>
 * helper inherited from ProxyBase<IDevicesController>, each time with a route string under
 * Organizations/Organization/Devices/. Methods come in pairs: the shorter form passes only route
 * and body, and the longer form also passes a nullable CancellationToken and a nullable TimeSpan
 * timeout through unchanged. A body is either the single argument itself or an anonymous object
 * whose member names are taken from the parameter names. Calls without arguments send an empty
 * anonymous object. The class declares no fields, so nothing here links one call to another.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using AgentSettings = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;
/// <summary>
/// Each route literal is the shared prefix followed by a segment spelled exactly like the method
/// name. The route is a plain string, so renaming an interface method here does not change its
/// route. The literal has to be edited by hand to keep pointing at the intended endpoint, and a
/// wrong segment still compiles.
/// </summary>
public class DevicesProxy : ProxyBase<IDevicesController>, IDevicesController
{
    /// <summary>
    /// The two services are only passed to the ProxyBase constructor. This class adds no setup of
    /// its own, so client creation and any use of NavigationManager belong entirely to the base.
    /// </summary>
    public DevicesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The orgItemIds array itself is the request body, not wrapped in an object with an orgItemIds
    /// member. An empty array is sent as it is, because the proxy checks neither length nor null
    /// before calling Post&lt;T&gt;.
    /// </summary>
    public async Task<OrgEntitiesUi[]> GetAllOrgDevices(int[] orgItemIds)
    {
        return await Post<OrgEntitiesUi[]>("Organizations/Organization/Devices/GetAllOrgDevices", orgItemIds);
    }
    /// <summary>
    /// Uses the same route and body as the shorter overload. The token and the timeout are
    /// independent nullable values, so a caller can pass a timeout with a null token, or the
    /// reverse, and each goes to the helper as given.
    /// </summary>
    public async Task<OrgEntitiesUi[]> GetAllOrgDevices(int[] orgItemIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<OrgEntitiesUi[]>("Organizations/Organization/Devices/GetAllOrgDevices", orgItemIds, cancellationToken, timeout);
    }
    /// <summary>
    /// A single int is posted bare. For orgItemId 42 the body is the number 42 itself, not an
    /// object holding an orgItemId member. The multi-argument calls further down differ in this
    /// respect.
    /// </summary>
    public async Task<int> GetOrgDevicesCount(int orgItemId)
    {
        return await Post<int>("Organizations/Organization/Devices/GetOrgDevicesCount", orgItemId);
    }
    /// <summary>
    /// Same bare orgItemId body as the shorter overload. Only the extra token and timeout arguments
    /// separate the two, and the int result comes back through the same Post&lt;int&gt; helper.
    /// </summary>
    public async Task<int> GetOrgDevicesCount(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/GetOrgDevicesCount", orgItemId, cancellationToken, timeout);
    }
    /// <summary>
    /// The DeviceTablePagedFilter is posted directly as the body. The status-count and paged-table
    /// calls below take the same filter type, so one filter instance can be passed to all three
    /// routes.
    /// </summary>
    public async Task<DeviceFiltersModel> GetDevicesFilters(DeviceTablePagedFilter filter)
    {
        return await Post<DeviceFiltersModel>("Organizations/Organization/Devices/GetDevicesFilters", filter);
    }
    public async Task<DeviceFiltersModel> GetDevicesFilters(DeviceTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceFiltersModel>("Organizations/Organization/Devices/GetDevicesFilters", filter, cancellationToken, timeout);
    }
    /// <summary>
    /// Request type and result type both match GetDevicesFilters, and only the final route segment
    /// tells the two apart. A copy-and-paste edit that leaves the wrong segment in place would
    /// compile and call the other endpoint.
    /// </summary>
    public async Task<DeviceFiltersModel> GetDevicesStatusCount(DeviceTablePagedFilter filter)
    {
        return await Post<DeviceFiltersModel>("Organizations/Organization/Devices/GetDevicesStatusCount", filter);
    }
    public async Task<DeviceFiltersModel> GetDevicesStatusCount(DeviceTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceFiltersModel>("Organizations/Organization/Devices/GetDevicesStatusCount", filter, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns a TablePagedDataUi of DeviceRow for the same filter type that the filter and
    /// status-count calls accept. The page wrapper is generic, so the row type alone fixes what
    /// each element holds.
    /// </summary>
    public async Task<TablePagedDataUi<DeviceRow>> GetDevicesPaged(DeviceTablePagedFilter filter)
    {
        return await Post<TablePagedDataUi<DeviceRow>>("Organizations/Organization/Devices/GetDevicesPaged", filter);
    }
    public async Task<TablePagedDataUi<DeviceRow>> GetDevicesPaged(DeviceTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<DeviceRow>>("Organizations/Organization/Devices/GetDevicesPaged", filter, cancellationToken, timeout);
    }
    /// <summary>
    /// Uses the same filter type as GetDevicesPaged but a different route and a different row type,
    /// SettingsPageDeviceRow. The two page shapes are separate, so a change to one row type does
    /// not carry over to the other.
    /// </summary>
    public async Task<TablePagedDataUi<SettingsPageDeviceRow>> GetSettingsPageDevicesPaged(DeviceTablePagedFilter filter)
    {
        return await Post<TablePagedDataUi<SettingsPageDeviceRow>>("Organizations/Organization/Devices/GetSettingsPageDevicesPaged", filter);
    }
    public async Task<TablePagedDataUi<SettingsPageDeviceRow>> GetSettingsPageDevicesPaged(DeviceTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<SettingsPageDeviceRow>>("Organizations/Organization/Devices/GetSettingsPageDevicesPaged", filter, cancellationToken, timeout);
    }
    /// <summary>
    /// With no arguments an empty anonymous object is posted, so the helper still receives a body.
    /// The declared string? result allows a null version to reach the caller, and the proxy passes
    /// it through without checking.
    /// </summary>
    public async Task<string?> GetLatestAgentVersionNumber()
    {
        return await PostNullable<string?>("Organizations/Organization/Devices/GetLatestAgentVersionNumber", new { });
    }
    public async Task<string?> GetLatestAgentVersionNumber(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<string?>("Organizations/Organization/Devices/GetLatestAgentVersionNumber", new { }, cancellationToken, timeout);
    }
    /// <summary>
    /// Both arguments are wrapped in one anonymous object whose members, deviceId and friendlyName,
    /// take their names from the parameters. Renaming a parameter renames that body member, so the
    /// names must stay in step with what the endpoint binds. A null friendlyName stays a null
    /// member.
    /// </summary>
    public async Task SetFriendlyName(int deviceId, string? friendlyName)
    {
        await Post("Organizations/Organization/Devices/SetFriendlyName", new { deviceId, friendlyName });
    }
    /// <summary>
    /// Builds the same two-member object as the shorter overload. Each overload creates its own
    /// anonymous object, so a member added to one must also be added to the other.
    /// </summary>
    public async Task SetFriendlyName(int deviceId, string? friendlyName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SetFriendlyName", new { deviceId, friendlyName }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts orgItemId, packageId, directory and fileName as one object and returns the file
    /// content as a nullable byte array. directory and fileName may be null and go out as null
    /// members, with no defaults filled in here.
    /// </summary>
    public async Task<byte[]?> GenerateMissingUpdatesReportFile(int orgItemId, int packageId, string? directory, string? fileName)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateMissingUpdatesReportFile", new { orgItemId, packageId, directory, fileName });
    }
    public async Task<byte[]?> GenerateMissingUpdatesReportFile(int orgItemId, int packageId, string? directory, string? fileName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateMissingUpdatesReportFile", new { orgItemId, packageId, directory, fileName }, cancellationToken, timeout);
    }
    /// <summary>
    /// Takes the same four values as GenerateMissingUpdatesReportFile, in the same order and under
    /// the same body member names. Only the route differs, and the bytes come back through
    /// PostNullable in the same way.
    /// </summary>
    public async Task<byte[]?> GenerateDevicesSoftwareReportFile(int orgItemId, int packageId, string? directory, string? fileName)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateDevicesSoftwareReportFile", new { orgItemId, packageId, directory, fileName });
    }
    public async Task<byte[]?> GenerateDevicesSoftwareReportFile(int orgItemId, int packageId, string? directory, string? fileName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateDevicesSoftwareReportFile", new { orgItemId, packageId, directory, fileName }, cancellationToken, timeout);
    }
    /// <summary>
    /// Unlike the neighbouring report calls, this one takes only orgItemId and posts it bare. There
    /// are no directory or fileName members to send.
    /// </summary>
    public async Task<byte[]?> GenerateDevicesLocalUsersReportExcel(int orgItemId)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateDevicesLocalUsersReportExcel", orgItemId);
    }
    public async Task<byte[]?> GenerateDevicesLocalUsersReportExcel(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateDevicesLocalUsersReportExcel", orgItemId, cancellationToken, timeout);
    }
    /// <summary>
    /// Uses the same four-member body as the other file reports. The byte[]? result is returned
    /// without inspection, so a null result has to be handled by the caller.
    /// </summary>
    public async Task<byte[]?> GenerateUnknownLocationsDevicesReportFile(int orgItemId, int packageId, string? directory, string? fileName)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateUnknownLocationsDevicesReportFile", new { orgItemId, packageId, directory, fileName });
    }
    public async Task<byte[]?> GenerateUnknownLocationsDevicesReportFile(int orgItemId, int packageId, string? directory, string? fileName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateUnknownLocationsDevicesReportFile", new { orgItemId, packageId, directory, fileName }, cancellationToken, timeout);
    }
    /// <summary>
    /// Builds a seven-member body. For example, GenerateDevicesReportFile(3, 8, null, "r.xlsx",
    /// true, 0, false) sends orgItemId 3, packageId 8, directory null, fileName r.xlsx,
    /// excludeDeviceStorage true, organizationLocationId 0 and groupByLocation false.
    /// organizationLocationId is a plain int here, so it always carries a number, unlike the int?
    /// used by UpdateDeviceOrgLocationById.
    /// </summary>
    public async Task<byte[]?> GenerateDevicesReportFile(int orgItemId, int packageId, string? directory, string? fileName, bool excludeDeviceStorage, int organizationLocationId, bool groupByLocation)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateDevicesReportFile", new
        {
            orgItemId,
            packageId,
            directory,
            fileName,
            excludeDeviceStorage,
            organizationLocationId,
            groupByLocation
        });
    }
    /// <summary>
    /// Writes out the same seven members as the shorter overload in its own anonymous object. Both
    /// object literals must stay identical in names and content, or the two overloads would send
    /// different bodies to the same route.
    /// </summary>
    public async Task<byte[]?> GenerateDevicesReportFile(int orgItemId, int packageId, string? directory, string? fileName, bool excludeDeviceStorage, int organizationLocationId, bool groupByLocation, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<byte[]?>("Organizations/Organization/Devices/GenerateDevicesReportFile", new
        {
            orgItemId,
            packageId,
            directory,
            fileName,
            excludeDeviceStorage,
            organizationLocationId,
            groupByLocation
        }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the bare itemId and returns a DeviceUserlessCredentialsUi read through PostNullable,
    /// so the declared type allows null. The renewal call below is keyed by a parameter named
    /// orgItemId and sent inside an object instead.
    /// </summary>
    public async Task<DeviceUserlessCredentialsUi?> GetUserlessKey(int itemId)
    {
        return await PostNullable<DeviceUserlessCredentialsUi?>("Organizations/Organization/Devices/GetUserlessKey", itemId);
    }
    public async Task<DeviceUserlessCredentialsUi?> GetUserlessKey(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DeviceUserlessCredentialsUi?>("Organizations/Organization/Devices/GetUserlessKey", itemId, cancellationToken, timeout);
    }
    /// <summary>
    /// Sends orgItemId and the lifetime value together in one object. The method returns a plain
    /// Task, so finishing the Task is the only outcome the caller sees from this proxy.
    /// </summary>
    public async Task RenewUserlessKey(int orgItemId, UserlessKeyLifetimeUi lifetime)
    {
        await Post("Organizations/Organization/Devices/RenewUserlessKey", new { orgItemId, lifetime });
    }
    public async Task RenewUserlessKey(int orgItemId, UserlessKeyLifetimeUi lifetime, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RenewUserlessKey", new { orgItemId, lifetime }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts an empty anonymous object and returns string? from PostNullable. The value is handed
    /// back unchanged, with no parsing or validation of the text.
    /// </summary>
    public async Task<string?> GetDownloadAgentUrl()
    {
        return await PostNullable<string?>("Organizations/Organization/Devices/GetDownloadAgentUrl", new { });
    }
    public async Task<string?> GetDownloadAgentUrl(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<string?>("Organizations/Organization/Devices/GetDownloadAgentUrl", new { }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the bare deviceId and returns the int produced by Post&lt;int&gt;. The endpoint
    /// decides what that number means, and nothing here interprets it.
    /// </summary>
    public async Task<int> RebootDevice(int deviceId)
    {
        return await Post<int>("Organizations/Organization/Devices/RebootDevice", deviceId);
    }
    public async Task<int> RebootDevice(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/RebootDevice", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Has the same bare-id, int-result shape as RebootDevice, with only the route segment changed.
    /// The two can be told apart only by that string.
    /// </summary>
    public async Task<int> ResetAipSettings(int deviceId)
    {
        return await Post<int>("Organizations/Organization/Devices/ResetAipSettings", deviceId);
    }
    public async Task<int> ResetAipSettings(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/ResetAipSettings", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the bare deviceId and returns nothing. The non-generic Post is used because the
    /// interface method returns a plain Task, not a Task of a value.
    /// </summary>
    public async Task RunWindowsDiskCleanup(int deviceId)
    {
        await Post("Organizations/Organization/Devices/RunWindowsDiskCleanup", deviceId);
    }
    public async Task RunWindowsDiskCleanup(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RunWindowsDiskCleanup", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Puts six values in one object: email, deviceId, profile, generateDiagnosis, complaint and
    /// ticketId. complaint and ticketId are nullable and go out as null members when absent. email
    /// is a non-nullable string and is forwarded without any format check.
    /// </summary>
    public async Task SendLogs(string email, int deviceId, DiagnosticCollectionProfileUi profile, bool generateDiagnosis, string? complaint, int? ticketId)
    {
        await Post("Organizations/Organization/Devices/SendLogs", new { email, deviceId, profile, generateDiagnosis, complaint, ticketId });
    }
    /// <summary>
    /// Uses the same six-member body as the shorter overload. Any member added later must be added
    /// to both anonymous objects, because the two overloads do not share a builder.
    /// </summary>
    public async Task SendLogs(string email, int deviceId, DiagnosticCollectionProfileUi profile, bool generateDiagnosis, string? complaint, int? ticketId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SendLogs", new { email, deviceId, profile, generateDiagnosis, complaint, ticketId }, cancellationToken, timeout);
    }
    /// <summary>
    /// Sends deviceId together with the optional complaint text. The result is read through
    /// PostNullable rather than Post&lt;T&gt;, and the recommendation object is returned as
    /// received.
    /// </summary>
    public async Task<DiagnosticProfileRecommendationUi> GetRecommendedDiagnosticProfile(int deviceId, string? complaint)
    {
        return await PostNullable<DiagnosticProfileRecommendationUi>("Organizations/Organization/Devices/GetRecommendedDiagnosticProfile",
            new { deviceId, complaint });
    }
    public async Task<DiagnosticProfileRecommendationUi> GetRecommendedDiagnosticProfile(int deviceId, string? complaint, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DiagnosticProfileRecommendationUi>("Organizations/Organization/Devices/GetRecommendedDiagnosticProfile",
            new { deviceId, complaint }, cancellationToken, timeout);
    }
    /// <summary>
    /// Keyed by bundleId, not deviceId. The bare id is posted and a DeviceDiagnosisUi? comes back,
    /// so null is a permitted result.
    /// </summary>
    public async Task<DeviceDiagnosisUi?> GetLatestDiagnosis(int bundleId)
    {
        return await PostNullable<DeviceDiagnosisUi?>("Organizations/Organization/Devices/GetLatestDiagnosis", bundleId);
    }
    public async Task<DeviceDiagnosisUi?> GetLatestDiagnosis(int bundleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DeviceDiagnosisUi?>("Organizations/Organization/Devices/GetLatestDiagnosis", bundleId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts bundleId, complaint and ticketId in one object, and complaint and ticketId may each be
    /// null. This call and GetLatestDiagnosis share the bundleId key and the DeviceDiagnosisUi
    /// result type, and both read through PostNullable.
    /// </summary>
    public async Task<DeviceDiagnosisUi> RunDiagnosis(int bundleId, string? complaint, int? ticketId)
    {
        return await PostNullable<DeviceDiagnosisUi>("Organizations/Organization/Devices/RunDiagnosis",
            new { bundleId, complaint, ticketId });
    }
    public async Task<DeviceDiagnosisUi> RunDiagnosis(int bundleId, string? complaint, int? ticketId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DeviceDiagnosisUi>("Organizations/Organization/Devices/RunDiagnosis",
            new { bundleId, complaint, ticketId }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts signature, days and orgItemId. A null orgItemId is forwarded as a null member. days is
    /// sent with no range check, so 0 or a negative number reaches the endpoint unchanged.
    /// </summary>
    public async Task<DiagnosticSignatureFleetUi?> GetDiagnosticSignatureFleet(string signature, int days, int? orgItemId)
    {
        return await PostNullable<DiagnosticSignatureFleetUi?>("Organizations/Organization/Devices/GetDiagnosticSignatureFleet",
            new { signature, days, orgItemId });
    }
    public async Task<DiagnosticSignatureFleetUi?> GetDiagnosticSignatureFleet(string signature, int days, int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DiagnosticSignatureFleetUi?>("Organizations/Organization/Devices/GetDiagnosticSignatureFleet",
            new { signature, days, orgItemId }, cancellationToken, timeout);
    }
    /// <summary>
    /// Takes a bare deviceId and returns DeviceProcessRingInfoUi? through PostNullable. This class
    /// keeps no copy of the result, so every call goes to the route again.
    /// </summary>
    public async Task<DeviceProcessRingInfoUi?> GetDeviceProcessRing(int deviceId)
    {
        return await PostNullable<DeviceProcessRingInfoUi?>("Organizations/Organization/Devices/GetDeviceProcessRing", deviceId);
    }
    public async Task<DeviceProcessRingInfoUi?> GetDeviceProcessRing(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DeviceProcessRingInfoUi?>("Organizations/Organization/Devices/GetDeviceProcessRing", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// The refresh flag travels next to deviceId in the body. The proxy keeps no cache, so any
    /// difference between refresh true and refresh false is decided at the endpoint.
    /// </summary>
    public async Task<DeviceTicketInfoUi[]> GetDeviceTickets(int deviceId, bool refresh)
    {
        return await Post<DeviceTicketInfoUi[]>("Organizations/Organization/Devices/GetDeviceTickets", new { deviceId, refresh });
    }
    public async Task<DeviceTicketInfoUi[]> GetDeviceTickets(int deviceId, bool refresh, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceTicketInfoUi[]>("Organizations/Organization/Devices/GetDeviceTickets", new { deviceId, refresh }, cancellationToken, timeout);
    }
    /// <summary>
    /// Uses the same bare bundleId body as GetLatestDiagnosis and returns a nullable timeline
    /// object through PostNullable.
    /// </summary>
    public async Task<DiagnosticBundleTimelineUi?> GetDiagnosisTimeline(int bundleId)
    {
        return await PostNullable<DiagnosticBundleTimelineUi?>("Organizations/Organization/Devices/GetDiagnosisTimeline", bundleId);
    }
    public async Task<DiagnosticBundleTimelineUi?> GetDiagnosisTimeline(int bundleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DiagnosticBundleTimelineUi?>("Organizations/Organization/Devices/GetDiagnosisTimeline", bundleId, cancellationToken, timeout);
    }
    /// <summary>
    /// Sends bundleId and path together. path is a non-nullable string forwarded with no trimming
    /// or validation, and the artifact result may be null.
    /// </summary>
    public async Task<DiagnosticBundleArtifactUi?> GetBundleArtifact(int bundleId, string path)
    {
        return await PostNullable<DiagnosticBundleArtifactUi?>("Organizations/Organization/Devices/GetBundleArtifact",
            new { bundleId, path });
    }
    public async Task<DiagnosticBundleArtifactUi?> GetBundleArtifact(int bundleId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DiagnosticBundleArtifactUi?>("Organizations/Organization/Devices/GetBundleArtifact",
            new { bundleId, path }, cancellationToken, timeout);
    }
    /// <summary>
    /// Keyed by analysisId, while DeleteDiagnosticBundle below is keyed by bundleId. Both ids are
    /// ints, so passing one kind to the other call compiles without complaint. Both return the bool
    /// from Post&lt;bool&gt;.
    /// </summary>
    public async Task<bool> DeleteDiagnosis(int analysisId)
    {
        return await Post<bool>("Organizations/Organization/Devices/DeleteDiagnosis", analysisId);
    }
    public async Task<bool> DeleteDiagnosis(int analysisId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/DeleteDiagnosis", analysisId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the bare bundleId and returns the endpoint's bool unchanged. The proxy does not turn a
    /// false result into an exception or any other signal.
    /// </summary>
    public async Task<bool> DeleteDiagnosticBundle(int bundleId)
    {
        return await Post<bool>("Organizations/Organization/Devices/DeleteDiagnosticBundle", bundleId);
    }
    public async Task<bool> DeleteDiagnosticBundle(int bundleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/DeleteDiagnosticBundle", bundleId, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns an array of feedback entries for the bare analysisId. The array type carries no
    /// nullable marker, and the call goes through Post&lt;T&gt;.
    /// </summary>
    public async Task<DiagnosisFeedbackUi[]> GetDiagnosisFeedback(int analysisId)
    {
        return await Post<DiagnosisFeedbackUi[]>("Organizations/Organization/Devices/GetDiagnosisFeedback", analysisId);
    }
    public async Task<DiagnosisFeedbackUi[]> GetDiagnosisFeedback(int analysisId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DiagnosisFeedbackUi[]>("Organizations/Organization/Devices/GetDiagnosisFeedback", analysisId, cancellationToken, timeout);
    }
    /// <summary>
    /// Sends analysisId, verdict and the optional actualCause in one object. It returns
    /// DiagnosisFeedbackUi?, the same element type that GetDiagnosisFeedback lists.
    /// </summary>
    public async Task<DiagnosisFeedbackUi?> SubmitDiagnosisFeedback(int analysisId, DiagnosisFeedbackVerdictUi verdict, string? actualCause)
    {
        return await PostNullable<DiagnosisFeedbackUi?>("Organizations/Organization/Devices/SubmitDiagnosisFeedback",
            new { analysisId, verdict, actualCause });
    }
    public async Task<DiagnosisFeedbackUi?> SubmitDiagnosisFeedback(int analysisId, DiagnosisFeedbackVerdictUi verdict, string? actualCause, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DiagnosisFeedbackUi?>("Organizations/Organization/Devices/SubmitDiagnosisFeedback",
            new { analysisId, verdict, actualCause }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts a bare deviceId and returns nothing. The drive and repair calls that follow use the
    /// same shape and differ only in route.
    /// </summary>
    public async Task ReinstallScreenConnectClient(int deviceId)
    {
        await Post("Organizations/Organization/Devices/ReinstallScreenConnectClient", deviceId);
    }
    public async Task ReinstallScreenConnectClient(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/ReinstallScreenConnectClient", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// UnmapDrives and RemapDrives below post identical bare deviceId bodies. Only the route string
    /// separates them.
    /// </summary>
    public async Task UnmapDrives(int deviceId)
    {
        await Post("Organizations/Organization/Devices/UnmapDrives", deviceId);
    }
    public async Task UnmapDrives(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UnmapDrives", deviceId, cancellationToken, timeout);
    }
    public async Task RemapDrives(int deviceId)
    {
        await Post("Organizations/Organization/Devices/RemapDrives", deviceId);
    }
    public async Task RemapDrives(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RemapDrives", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns the int from Post&lt;int&gt; for a bare deviceId. Its meaning comes from the
    /// endpoint and is not checked here.
    /// </summary>
    public async Task<int> InstallUpdates(int deviceId)
    {
        return await Post<int>("Organizations/Organization/Devices/InstallUpdates", deviceId);
    }
    public async Task<int> InstallUpdates(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/InstallUpdates", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts deviceId with updateTitle in one object. The title is sent exactly as given, with no
    /// trimming or case change, and the int result is passed through.
    /// </summary>
    public async Task<int> HideWindowsUpdate(int deviceId, string updateTitle)
    {
        return await Post<int>("Organizations/Organization/Devices/HideWindowsUpdate", new { deviceId, updateTitle });
    }
    public async Task<int> HideWindowsUpdate(int deviceId, string updateTitle, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/HideWindowsUpdate", new { deviceId, updateTitle }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts a bare deviceId to its own route and returns no value.
    /// </summary>
    public async Task RemediateWindowsUpdate(int deviceId)
    {
        await Post("Organizations/Organization/Devices/RemediateWindowsUpdate", deviceId);
    }
    public async Task RemediateWindowsUpdate(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RemediateWindowsUpdate", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Same bare deviceId body and empty result as the neighbouring repair calls.
    /// </summary>
    public async Task RebuildWmiRepository(int deviceId)
    {
        await Post("Organizations/Organization/Devices/RebuildWmiRepository", deviceId);
    }
    public async Task RebuildWmiRepository(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RebuildWmiRepository", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts a bare deviceId and returns nothing, so the caller only learns that the Task finished.
    /// </summary>
    public async Task RecheckCloudUpdateStatus(int deviceId)
    {
        await Post("Organizations/Organization/Devices/RecheckCloudUpdateStatus", deviceId);
    }
    public async Task RecheckCloudUpdateStatus(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RecheckCloudUpdateStatus", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns an int from Post&lt;int&gt; for the bare deviceId. The value is passed back
    /// unchanged.
    /// </summary>
    public async Task<int> SendDeleteDeviceCommand(int deviceId)
    {
        return await Post<int>("Organizations/Organization/Devices/SendDeleteDeviceCommand", deviceId);
    }
    public async Task<int> SendDeleteDeviceCommand(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/SendDeleteDeviceCommand", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the bare deviceId and hands back the endpoint's int.
    /// </summary>
    public async Task<int> UpdateAgent(int deviceId)
    {
        return await Post<int>("Organizations/Organization/Devices/UpdateAgent", deviceId);
    }
    public async Task<int> UpdateAgent(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/UpdateAgent", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Same bare-id, int-result shape as UpdateAgent, with only the route segment changed.
    /// </summary>
    public async Task<int> RepairSettings(int deviceId)
    {
        return await Post<int>("Organizations/Organization/Devices/RepairSettings", deviceId);
    }
    public async Task<int> RepairSettings(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/RepairSettings", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// itemId is int? and posted bare, so a null itemId becomes a null body value, not an object
    /// with a null member. The settings array comes back through Post&lt;T&gt;.
    /// </summary>
    public async Task<WinAgentSettingsModel[]> GetWinAgentSettingsDataSource(int? itemId)
    {
        return await Post<WinAgentSettingsModel[]>("Organizations/Organization/Devices/GetWinAgentSettingsDataSource", itemId);
    }
    public async Task<WinAgentSettingsModel[]> GetWinAgentSettingsDataSource(int? itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<WinAgentSettingsModel[]>("Organizations/Organization/Devices/GetWinAgentSettingsDataSource", itemId, cancellationToken, timeout);
    }
    /// <summary>
    /// settingId is nullable and sits beside deviceId in the object, so a null settingId is sent as
    /// a null member.
    /// </summary>
    public async Task SetDeviceWinAgentSettings(int deviceId, int? settingId)
    {
        await Post("Organizations/Organization/Devices/SetDeviceWinAgentSettings", new { deviceId, settingId });
    }
    public async Task SetDeviceWinAgentSettings(int deviceId, int? settingId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SetDeviceWinAgentSettings", new { deviceId, settingId }, cancellationToken, timeout);
    }
    /// <summary>
    /// setLocationByUser defaults to true in this overload only. UpdateDeviceOrgLocationById(5, 12)
    /// therefore sends deviceId 5, organizationLocationId 12 and setLocationByUser true, and a null
    /// organizationLocationId is forwarded as a null member.
    /// </summary>
    public async Task UpdateDeviceOrgLocationById(int deviceId, int? organizationLocationId, bool setLocationByUser = true)
    {
        await Post("Organizations/Organization/Devices/UpdateDeviceOrgLocationById",
            new { deviceId, organizationLocationId, setLocationByUser });
    }
    /// <summary>
    /// This overload has no default for setLocationByUser, so a caller who passes a token or a
    /// timeout must also state the flag explicitly. The body is built the same way as in the
    /// shorter overload.
    /// </summary>
    public async Task UpdateDeviceOrgLocationById(int deviceId, int? organizationLocationId, bool setLocationByUser, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UpdateDeviceOrgLocationById",
            new { deviceId, organizationLocationId, setLocationByUser }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts deviceId with the disableIpBasedLocation flag. Neither is nullable, so both members
    /// carry a value on every call.
    /// </summary>
    public async Task UpdateDeviceDisableIpBasedLocation(int deviceId, bool disableIpBasedLocation)
    {
        await Post("Organizations/Organization/Devices/UpdateDeviceDisableIpBasedLocation",
            new { deviceId, disableIpBasedLocation });
    }
    public async Task UpdateDeviceDisableIpBasedLocation(int deviceId, bool disableIpBasedLocation, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UpdateDeviceDisableIpBasedLocation",
            new { deviceId, disableIpBasedLocation }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts three identifiers, deviceId, deviceGuid and screenConnectId, and returns string?
    /// through Post&lt;T&gt; rather than PostNullable.
    /// </summary>
    public async Task<string?> GetScreenConnectUrl(int deviceId, Guid deviceGuid, string screenConnectId)
    {
        return await Post<string?>("Organizations/Organization/Devices/GetScreenConnectUrl", new { deviceId, deviceGuid, screenConnectId });
    }
    public async Task<string?> GetScreenConnectUrl(int deviceId, Guid deviceGuid, string screenConnectId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string?>("Organizations/Organization/Devices/GetScreenConnectUrl", new { deviceId, deviceGuid, screenConnectId }, cancellationToken, timeout);
    }
    /// <summary>
    /// Sends deviceId and itemId as separate members. Both are ints, so swapping the arguments at a
    /// call site compiles and sends each value under the other's name.
    /// </summary>
    public async Task<DeviceUserInfoUi[]> GetDeviceUsers(int deviceId, int itemId)
    {
        return await Post<DeviceUserInfoUi[]>("Organizations/Organization/Devices/GetDeviceUsers", new { deviceId, itemId });
    }

    public async Task<DeviceUserInfoUi[]> GetDeviceUsers(int deviceId, int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceUserInfoUi[]>("Organizations/Organization/Devices/GetDeviceUsers", new { deviceId, itemId }, cancellationToken, timeout);
    }
    /// <summary>
    /// The body carries guid, id, packageId and withInfo. Both the Guid and the int id are sent on
    /// every call, even when the caller only means one of them.
    /// </summary>
    public async Task<DeviceInfoUi> GetDevice(Guid guid, int id, int packageId, bool withInfo)
    {
        return await Post<DeviceInfoUi>("Organizations/Organization/Devices/GetDevice", new { guid, id, packageId, withInfo });
    }
    public async Task<DeviceInfoUi> GetDevice(Guid guid, int id, int packageId, bool withInfo, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceInfoUi>("Organizations/Organization/Devices/GetDevice", new { guid, id, packageId, withInfo }, cancellationToken, timeout);
    }
    /// <summary>
    /// Uses PostNullable for the bare deviceId and returns a nullable firewall status.
    /// </summary>
    public async Task<FirewallStatusUi?> GetDeviceFirewallStatus(int deviceId)
    {
        return await PostNullable<FirewallStatusUi?>("Organizations/Organization/Devices/GetDeviceFirewallStatus", deviceId);
    }

    /// <summary>
    /// Has the same body and helper as the shorter overload. The call is only split over two lines
    /// to pass the token and the timeout.
    /// </summary>
    public async Task<FirewallStatusUi?> GetDeviceFirewallStatus(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<FirewallStatusUi?>("Organizations/Organization/Devices/GetDeviceFirewallStatus", deviceId,
            cancellationToken, timeout);
    }
    /// <summary>
    /// telemetryPeriod is nullable and sits beside deviceId. Leaving it out sends a null member,
    /// and no default period is chosen in the proxy.
    /// </summary>
    public async Task<TelemetryInfoUi[]> GetTelemetry(int deviceId, TelemetryPeriod? telemetryPeriod)
    {
        return await Post<TelemetryInfoUi[]>("Organizations/Organization/Devices/GetTelemetry", new { deviceId, telemetryPeriod });
    }
    public async Task<TelemetryInfoUi[]> GetTelemetry(int deviceId, TelemetryPeriod? telemetryPeriod, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TelemetryInfoUi[]>("Organizations/Organization/Devices/GetTelemetry", new { deviceId, telemetryPeriod }, cancellationToken, timeout);
    }
    /// <summary>
    /// With no arguments an empty anonymous object is the body. The result is read through
    /// PostNullable and typed as string.
    /// </summary>
    public async Task<string> GetLiveTelemetryProblem()
    {
        return await PostNullable<string>("Organizations/Organization/Devices/GetLiveTelemetryProblem", new { });
    }
    public async Task<string> GetLiveTelemetryProblem(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<string>("Organizations/Organization/Devices/GetLiveTelemetryProblem", new { }, cancellationToken, timeout);
    }
    /// <summary>
    /// Keys the request by deviceGuid and sessionId rather than the int deviceId that GetTelemetry
    /// uses, and adds the same optional telemetryPeriod.
    /// </summary>
    public async Task<ScreenConnectTelemetryUi[]> GetTimeLineTelemetryData(Guid deviceGuid, string sessionId, TelemetryPeriod? telemetryPeriod)
    {
        return await Post<ScreenConnectTelemetryUi[]>("Organizations/Organization/Devices/GetTimeLineTelemetryData", new { deviceGuid, sessionId, telemetryPeriod });
    }
    public async Task<ScreenConnectTelemetryUi[]> GetTimeLineTelemetryData(Guid deviceGuid, string sessionId, TelemetryPeriod? telemetryPeriod, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScreenConnectTelemetryUi[]>("Organizations/Organization/Devices/GetTimeLineTelemetryData", new { deviceGuid, sessionId, telemetryPeriod }, cancellationToken, timeout);
    }
    /// <summary>
    /// The whole properties dictionary is one member of the body, next to deviceId. The proxy does
    /// not filter or merge entries, so an empty dictionary is sent empty.
    /// </summary>
    public async Task UpdateIoTDesiredProperties(int deviceId, Dictionary<string, string> properties)
    {
        await Post("Organizations/Organization/Devices/UpdateIoTDesiredProperties", new { deviceId, properties });
    }
    public async Task UpdateIoTDesiredProperties(int deviceId, Dictionary<string, string> properties, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UpdateIoTDesiredProperties", new { deviceId, properties }, cancellationToken, timeout);
    }
    /// <summary>
    /// Pairs deviceId with the FirewallCommandUi value in one object and returns no result.
    /// </summary>
    public async Task SendFirewallCommand(int deviceId, FirewallCommandUi firewallCommand)
    {
        await Post("Organizations/Organization/Devices/SendFirewallCommand", new { deviceId, firewallCommand });
    }
    public async Task SendFirewallCommand(int deviceId, FirewallCommandUi firewallCommand, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SendFirewallCommand", new { deviceId, firewallCommand }, cancellationToken, timeout);
    }
    /// <summary>
    /// Reads DeviceSettingsUi? with Post&lt;T?&gt; for the bare deviceId. SetDeviceSettings further
    /// down posts the same type back, wrapped together with deviceId.
    /// </summary>
    public async Task<DeviceSettingsUi?> GetDeviceSettings(int deviceId)
    {
        return await Post<DeviceSettingsUi?>("Organizations/Organization/Devices/GetDeviceSettings", deviceId);
    }
    public async Task<DeviceSettingsUi?> GetDeviceSettings(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceSettingsUi?>("Organizations/Organization/Devices/GetDeviceSettings", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the bare deviceId and returns a nullable policy object through Post&lt;T?&gt;.
    /// </summary>
    public async Task<BackupReportPolicyUi?> GetDeviceBackupReportPolicy(int deviceId)
    {
        return await Post<BackupReportPolicyUi?>("Organizations/Organization/Devices/GetDeviceBackupReportPolicy", deviceId);
    }
    public async Task<BackupReportPolicyUi?> GetDeviceBackupReportPolicy(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<BackupReportPolicyUi?>("Organizations/Organization/Devices/GetDeviceBackupReportPolicy", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Same bare deviceId body and nullable policy result pattern as the backup-policy call above.
    /// </summary>
    public async Task<DeviceAutoDeepDivePolicyUi?> GetDeviceAutoDeepDivePolicy(int deviceId)
    {
        return await Post<DeviceAutoDeepDivePolicyUi?>("Organizations/Organization/Devices/GetDeviceAutoDeepDivePolicy", deviceId);
    }
    public async Task<DeviceAutoDeepDivePolicyUi?> GetDeviceAutoDeepDivePolicy(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceAutoDeepDivePolicyUi?>("Organizations/Organization/Devices/GetDeviceAutoDeepDivePolicy", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns the bool from Post&lt;bool&gt; for the bare deviceId.
    /// </summary>
    public async Task<bool> AnyMappedRemoteAdUser(int deviceId)
    {
        return await Post<bool>("Organizations/Organization/Devices/AnyMappedRemoteAdUser", deviceId);
    }
    public async Task<bool> AnyMappedRemoteAdUser(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/AnyMappedRemoteAdUser", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Wraps settings with deviceId instead of posting settings bare. The body therefore has two
    /// members, deviceId and settings, named after the parameters.
    /// </summary>
    public async Task SetDeviceSettings(int deviceId, DeviceSettingsUi settings)
    {
        await Post("Organizations/Organization/Devices/SetDeviceSettings", new { deviceId, settings });
    }

    public async Task SetDeviceSettings(int deviceId, DeviceSettingsUi settings, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SetDeviceSettings", new { deviceId, settings }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts a bare deviceId and returns nothing. ForceVeeamSync below has the same shape.
    /// </summary>
    public async Task ResetVeeamCheckpoint(int deviceId)
    {
        await Post("Organizations/Organization/Devices/ResetVeeamCheckpoint", deviceId);
    }

    public async Task ResetVeeamCheckpoint(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/ResetVeeamCheckpoint", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Identical body to ResetVeeamCheckpoint, and only the route segment differs.
    /// </summary>
    public async Task ForceVeeamSync(int deviceId)
    {
        await Post("Organizations/Organization/Devices/ForceVeeamSync", deviceId);
    }

    public async Task ForceVeeamSync(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/ForceVeeamSync", deviceId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the DeviceLocalUsersPagedFilter bare and returns a page of DeviceLocalUserUi.
    /// </summary>
    public async Task<TablePagedDataUi<DeviceLocalUserUi>> DeviceLocalUsersPaged(DeviceLocalUsersPagedFilter filter)
    {
        return await Post<TablePagedDataUi<DeviceLocalUserUi>>("Organizations/Organization/Devices/DeviceLocalUsersPaged", filter);
    }

    public async Task<TablePagedDataUi<DeviceLocalUserUi>> DeviceLocalUsersPaged(DeviceLocalUsersPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<DeviceLocalUserUi>>("Organizations/Organization/Devices/DeviceLocalUsersPaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// The local-user calls are keyed by a Guid userId, not by an int device id. The Guid alone is
    /// the body.
    /// </summary>
    public async Task DeleteLocalUserCommand(Guid userId)
    {
        await Post("Organizations/Organization/Devices/DeleteLocalUserCommand", userId);
    }

    public async Task DeleteLocalUserCommand(Guid userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteLocalUserCommand", userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the DeviceLocalUserUi object itself as the body. Its own members reach the endpoint
    /// directly, not inside a user wrapper.
    /// </summary>
    public async Task UpdateLocalUserCommand(DeviceLocalUserUi user)
    {
        await Post("Organizations/Organization/Devices/UpdateLocalUserCommand", user);
    }

    public async Task UpdateLocalUserCommand(DeviceLocalUserUi user, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UpdateLocalUserCommand", user, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a string array of group names for a Guid userId. GetDeviceLocalUserNamesForGroup
    /// below is the reverse lookup by groupId and returns list items rather than plain strings.
    /// </summary>
    public async Task<string[]> GetDeviceLocalGroupNamesForUser(Guid userId)
    {
        return await Post<string[]>("Organizations/Organization/Devices/GetDeviceLocalGroupNamesForUser", userId);
    }

    public async Task<string[]> GetDeviceLocalGroupNamesForUser(Guid userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string[]>("Organizations/Organization/Devices/GetDeviceLocalGroupNamesForUser", userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the bare groupId and returns DeviceLocalUserListItem entries, the same element type
    /// that GetDeviceLocalUsers returns for a device.
    /// </summary>
    public async Task<DeviceLocalUserListItem[]> GetDeviceLocalUserNamesForGroup(Guid groupId)
    {
        return await Post<DeviceLocalUserListItem[]>("Organizations/Organization/Devices/GetDeviceLocalUserNamesForGroup", groupId);
    }

    public async Task<DeviceLocalUserListItem[]> GetDeviceLocalUserNamesForGroup(Guid groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceLocalUserListItem[]>("Organizations/Organization/Devices/GetDeviceLocalUserNamesForGroup", groupId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a DeviceLocalUserUi for the bare userId, the same type that UpdateLocalUserCommand
    /// posts back.
    /// </summary>
    public async Task<DeviceLocalUserUi> GetDeviceLocalUser(Guid userId)
    {
        return await Post<DeviceLocalUserUi>("Organizations/Organization/Devices/GetDeviceLocalUser", userId);
    }

    public async Task<DeviceLocalUserUi> GetDeviceLocalUser(Guid userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceLocalUserUi>("Organizations/Organization/Devices/GetDeviceLocalUser", userId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends userId and password together in one object. The password string is forwarded as given,
    /// with no length or content check in the proxy.
    /// </summary>
    public async Task ResetPasswordLocalUserCommand(Guid userId, string password)
    {
        await Post("Organizations/Organization/Devices/ResetPasswordLocalUserCommand", new { userId, password });
    }

    public async Task ResetPasswordLocalUserCommand(Guid userId, string password, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/ResetPasswordLocalUserCommand", new { userId, password }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts four members: deviceId, excludeFromIntuneCompliance, exclusionReason and updatedBy.
    /// updatedBy is supplied by the caller, not filled in here, and a null exclusionReason is sent
    /// as a null member.
    /// </summary>
    public async Task UpdateDeviceExclusionReasonData(int deviceId, bool excludeFromIntuneCompliance, string? exclusionReason, int updatedBy)
    {
        await Post("Organizations/Organization/Devices/UpdateDeviceExclusionReasonData", new { deviceId, excludeFromIntuneCompliance, exclusionReason, updatedBy });
    }
    public async Task UpdateDeviceExclusionReasonData(int deviceId, bool excludeFromIntuneCompliance, string? exclusionReason, int updatedBy, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UpdateDeviceExclusionReasonData", new { deviceId, excludeFromIntuneCompliance, exclusionReason, updatedBy }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends deviceId and name. name is non-nullable and forwarded without trimming.
    /// </summary>
    public async Task RenameDevice(int deviceId, string name)
    {
        await Post("Organizations/Organization/Devices/RenameDevice", new { deviceId, name });
    }

    public async Task RenameDevice(int deviceId, string name, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RenameDevice", new { deviceId, name }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the bare settingId and returns no value.
    /// </summary>
    public async Task DeleteWinAgentSettings(int settingId)
    {
        await Post("Organizations/Organization/Devices/DeleteWinAgentSettings", settingId);
    }

    public async Task DeleteWinAgentSettings(int settingId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteWinAgentSettings", settingId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends orgItemId and templateId together in one object.
    /// </summary>
    public async Task DeleteDeviceProfileGroups(int orgItemId, int templateId)
    {
        await Post("Organizations/Organization/Devices/DeleteDeviceProfileGroups", new { orgItemId, templateId });
    }

    public async Task DeleteDeviceProfileGroups(int orgItemId, int templateId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteDeviceProfileGroups", new { orgItemId, templateId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts itemId and settingId as two members of one object.
    /// </summary>
    public async Task ResetWinAgentSettings(int itemId, int settingId)
    {
        await Post("Organizations/Organization/Devices/ResetWinAgentSettings", new { itemId, settingId });
    }

    public async Task ResetWinAgentSettings(int itemId, int settingId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/ResetWinAgentSettings", new { itemId, settingId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends id, itemId and copyFromId. All three are plain ints, so every member holds a number on
    /// each call.
    /// </summary>
    public async Task<WinAgentSettingsUi> GetWinAgentSettings(int id, int itemId, int copyFromId)
    {
        return await Post<WinAgentSettingsUi>("Organizations/Organization/Devices/GetWinAgentSettings", new { id, itemId, copyFromId });
    }

    public async Task<WinAgentSettingsUi> GetWinAgentSettings(int id, int itemId, int copyFromId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<WinAgentSettingsUi>("Organizations/Organization/Devices/GetWinAgentSettings", new { id, itemId, copyFromId }, cancellationToken, timeout);
    }

    /// <summary>
    /// itemId is nullable here, while GetWinAgentSettings takes it as a plain int. The body carries
    /// id, itemId, copyFromId, model and packageId, and the int from Post&lt;int&gt; is returned
    /// unchanged.
    /// </summary>
    public async Task<int> SaveWinAgentSettings(int id, int? itemId, int copyFromId, WinAgentSettingsUi model, int packageId)
    {
        return await Post<int>("Organizations/Organization/Devices/SaveWinAgentSettings", new { id, itemId, copyFromId, model, packageId });
    }

    public async Task<int> SaveWinAgentSettings(int id, int? itemId, int copyFromId, WinAgentSettingsUi model, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/SaveWinAgentSettings", new { id, itemId, copyFromId, model, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts an empty anonymous object and returns no value.
    /// </summary>
    public async Task AddIotSchedule()
    {
        await Post("Organizations/Organization/Devices/AddIotSchedule", new { });
    }

    public async Task AddIotSchedule(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/AddIotSchedule", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns an array of workspace objects for the bare orgItemId.
    /// </summary>
    public async Task<AzureLogAnalyticsWorkspaceUi[]> GetAzureLogAnalyticsWorkspaces(int orgItemId)
    {
        return await Post<AzureLogAnalyticsWorkspaceUi[]>("Organizations/Organization/Devices/GetAzureLogAnalyticsWorkspaces", orgItemId);
    }

    public async Task<AzureLogAnalyticsWorkspaceUi[]> GetAzureLogAnalyticsWorkspaces(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AzureLogAnalyticsWorkspaceUi[]>("Organizations/Organization/Devices/GetAzureLogAnalyticsWorkspaces", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts an empty anonymous object and returns the bool from Post&lt;bool&gt;.
    /// </summary>
    public async Task<bool> IsLogAnalyticsPolicyEnabled()
    {
        return await Post<bool>("Organizations/Organization/Devices/IsLogAnalyticsPolicyEnabled", new { });
    }

    public async Task<bool> IsLogAnalyticsPolicyEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/IsLogAnalyticsPolicyEnabled", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// AgentSettings.Location resolves through the using alias at the top of the file to Location
    /// under Dto.Organizations.Organization.Devices.AgentSettings. showOrgName defaults to false,
    /// so GetDevicesLocations(filter) sends the filter plus showOrgName false. Here the filter is
    /// wrapped in an object, whereas GetDevicesOrgLocations posts it bare.
    /// </summary>
    public async Task<AgentSettings.Location[]> GetDevicesLocations(DeviceTablePagedFilter filter, bool showOrgName = false)
    {
        return await Post<AgentSettings.Location[]>("Organizations/Organization/Devices/GetDevicesLocations", new { filter, showOrgName });
    }

    /// <summary>
    /// This overload has no default for showOrgName, so callers passing a token or a timeout must
    /// give the flag explicitly.
    /// </summary>
    public async Task<AgentSettings.Location[]> GetDevicesLocations(DeviceTablePagedFilter filter, bool showOrgName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AgentSettings.Location[]>("Organizations/Organization/Devices/GetDevicesLocations", new { filter, showOrgName }, cancellationToken, timeout);
    }

    /// <summary>
    /// The body carries both the organisation item id and the workspace id as separate members,
    /// orgItemId and id.
    /// </summary>
    public async Task DeleteAzureLogAnalyticsWorkspace(int orgItemId, int id)
    {
        await Post("Organizations/Organization/Devices/DeleteAzureLogAnalyticsWorkspace", new { orgItemId, id });
    }

    public async Task DeleteAzureLogAnalyticsWorkspace(int orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteAzureLogAnalyticsWorkspace", new { orgItemId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the same orgItemId and id pair as the delete call and returns one workspace object.
    /// </summary>
    public async Task<AzureLogAnalyticsWorkspaceUi> GetAzureLogAnalyticsWorkspace(int orgItemId, int id)
    {
        return await Post<AzureLogAnalyticsWorkspaceUi>("Organizations/Organization/Devices/GetAzureLogAnalyticsWorkspace", new { orgItemId, id });
    }

    public async Task<AzureLogAnalyticsWorkspaceUi> GetAzureLogAnalyticsWorkspace(int orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AzureLogAnalyticsWorkspaceUi>("Organizations/Organization/Devices/GetAzureLogAnalyticsWorkspace", new { orgItemId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// Wraps the model together with orgItemId and returns the int from Post&lt;int&gt; as
    /// received.
    /// </summary>
    public async Task<int> SaveAzureLogAnalyticsWorkspace(int orgItemId, AzureLogAnalyticsWorkspaceUi model)
    {
        return await Post<int>("Organizations/Organization/Devices/SaveAzureLogAnalyticsWorkspace", new { orgItemId, model });
    }

    public async Task<int> SaveAzureLogAnalyticsWorkspace(int orgItemId, AzureLogAnalyticsWorkspaceUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/SaveAzureLogAnalyticsWorkspace", new { orgItemId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the email string bare as the body and returns no value. The address is not checked
    /// here.
    /// </summary>
    public async Task SendMissingUpdatesReport(string email)
    {
        await Post("Organizations/Organization/Devices/SendMissingUpdatesReport", email);
    }

    public async Task SendMissingUpdatesReport(string email, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SendMissingUpdatesReport", email, cancellationToken, timeout);
    }

    /// <summary>
    /// Same bare email body as SendMissingUpdatesReport, sent to a different route.
    /// </summary>
    public async Task GenerateAllDevicesLocalUsersReportAndSendEmail(string email)
    {
        await Post("Organizations/Organization/Devices/GenerateAllDevicesLocalUsersReportAndSendEmail", email);
    }

    public async Task GenerateAllDevicesLocalUsersReportAndSendEmail(string email, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/GenerateAllDevicesLocalUsersReportAndSendEmail", email, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the packageName string bare and returns the string result.
    /// </summary>
    public async Task<string> GetAgentLatestVersion(string packageName)
    {
        return await Post<string>("Organizations/Organization/Devices/GetAgentLatestVersion", packageName);
    }

    public async Task<string> GetAgentLatestVersion(string packageName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Organizations/Organization/Devices/GetAgentLatestVersion", packageName, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts an empty anonymous object and returns a non-nullable string through Post&lt;T&gt;.
    /// </summary>
    public async Task<string> GetWinAgentPackageSetting()
    {
        return await Post<string>("Organizations/Organization/Devices/GetWinAgentPackageSetting", new { });
    }

    public async Task<string> GetWinAgentPackageSetting(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Organizations/Organization/Devices/GetWinAgentPackageSetting", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends orgItemId and locationId in one object and returns a string.
    /// </summary>
    public async Task<string> GetLocationName(int orgItemId, int locationId)
    {
        return await Post<string>("Organizations/Organization/Devices/GetLocationName", new { orgItemId, locationId });
    }

    public async Task<string> GetLocationName(int orgItemId, int locationId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Organizations/Organization/Devices/GetLocationName", new { orgItemId, locationId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Body members are model, azureWorkspaceId, orgItemId and subscriptionId. The delete and list
    /// calls below use the same identifiers but in different parameter positions, so the argument
    /// order must be checked against each signature.
    /// </summary>
    public async Task UpdateDataCollectionRule(DataCollectionRuleUi model, string azureWorkspaceId, int orgItemId, string subscriptionId)
    {
        await Post("Organizations/Organization/Devices/UpdateDataCollectionRule", new { model, azureWorkspaceId, orgItemId, subscriptionId });
    }

    public async Task UpdateDataCollectionRule(DataCollectionRuleUi model, string azureWorkspaceId, int orgItemId, string subscriptionId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UpdateDataCollectionRule", new { model, azureWorkspaceId, orgItemId, subscriptionId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes ruleName in place of the model and keeps azureWorkspaceId, orgItemId and
    /// subscriptionId in the same positions as the update call.
    /// </summary>
    public async Task DeleteDataCollectionRule(string ruleName, string azureWorkspaceId, int orgItemId, string subscriptionId)
    {
        await Post("Organizations/Organization/Devices/DeleteDataCollectionRule", new { ruleName, azureWorkspaceId, orgItemId, subscriptionId });
    }

    public async Task DeleteDataCollectionRule(string ruleName, string azureWorkspaceId, int orgItemId, string subscriptionId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteDataCollectionRule", new { ruleName, azureWorkspaceId, orgItemId, subscriptionId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Here orgItemId comes first, ahead of azureWorkspaceId and subscriptionId. The two string ids
    /// share a type, so swapping them compiles and sends each under the other's name.
    /// </summary>
    public async Task<DataCollectionRuleUi[]> GetDataCollectionRules(int orgItemId, string azureWorkspaceId, string subscriptionId)
    {
        return await Post<DataCollectionRuleUi[]>("Organizations/Organization/Devices/GetDataCollectionRules", new { orgItemId, azureWorkspaceId, subscriptionId });
    }

    public async Task<DataCollectionRuleUi[]> GetDataCollectionRules(int orgItemId, string azureWorkspaceId, string subscriptionId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DataCollectionRuleUi[]>("Organizations/Organization/Devices/GetDataCollectionRules", new { orgItemId, azureWorkspaceId, subscriptionId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the bare orgItemId and returns a string.
    /// </summary>
    public async Task<string> GetDefaultSubsciptionName(int orgItemId)
    {
        return await Post<string>("Organizations/Organization/Devices/GetDefaultSubsciptionName", orgItemId);
    }

    public async Task<string> GetDefaultSubsciptionName(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Organizations/Organization/Devices/GetDefaultSubsciptionName", orgItemId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the DeviceLocalGroupsPagedFilter bare and returns a page of DeviceLocalGroupRow.
    /// </summary>
    public async Task<TablePagedDataUi<DeviceLocalGroupRow>> DeviceLocalGroupsPaged(DeviceLocalGroupsPagedFilter filter)
    {
        return await Post<TablePagedDataUi<DeviceLocalGroupRow>>("Organizations/Organization/Devices/DeviceLocalGroupsPaged", filter);
    }

    public async Task<TablePagedDataUi<DeviceLocalGroupRow>> DeviceLocalGroupsPaged(DeviceLocalGroupsPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<DeviceLocalGroupRow>>("Organizations/Organization/Devices/DeviceLocalGroupsPaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the bare groupId Guid and returns no value.
    /// </summary>
    public async Task DeleteLocalGroupCommand(Guid groupId)
    {
        await Post("Organizations/Organization/Devices/DeleteLocalGroupCommand", groupId);
    }

    public async Task DeleteLocalGroupCommand(Guid groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteLocalGroupCommand", groupId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a DeviceLocalGroupUi for the bare groupId, the same type that
    /// UpdateLocalGroupCommand posts back.
    /// </summary>
    public async Task<DeviceLocalGroupUi> GetDeviceLocalGroup(Guid groupId)
    {
        return await Post<DeviceLocalGroupUi>("Organizations/Organization/Devices/GetDeviceLocalGroup", groupId);
    }

    public async Task<DeviceLocalGroupUi> GetDeviceLocalGroup(Guid groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceLocalGroupUi>("Organizations/Organization/Devices/GetDeviceLocalGroup", groupId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the group model itself as the body, not wrapped in another object.
    /// </summary>
    public async Task UpdateLocalGroupCommand(DeviceLocalGroupUi model)
    {
        await Post("Organizations/Organization/Devices/UpdateLocalGroupCommand", model);
    }

    public async Task UpdateLocalGroupCommand(DeviceLocalGroupUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UpdateLocalGroupCommand", model, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends deviceId, groupId and userId. The two Guids share a type, so passing them in the wrong
    /// order compiles and sends each under the other's name.
    /// </summary>
    public async Task DeleteUserFromGroupCommand(int deviceId, Guid groupId, Guid userId)
    {
        await Post("Organizations/Organization/Devices/DeleteUserFromGroupCommand", new { deviceId, groupId, userId });
    }

    public async Task DeleteUserFromGroupCommand(int deviceId, Guid groupId, Guid userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteUserFromGroupCommand", new { deviceId, groupId, userId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns DeviceLocalUserListItem entries for the bare deviceId.
    /// </summary>
    public async Task<DeviceLocalUserListItem[]> GetDeviceLocalUsers(int deviceId)
    {
        return await Post<DeviceLocalUserListItem[]>("Organizations/Organization/Devices/GetDeviceLocalUsers", deviceId);
    }

    public async Task<DeviceLocalUserListItem[]> GetDeviceLocalUsers(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceLocalUserListItem[]>("Organizations/Organization/Devices/GetDeviceLocalUsers", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same three members as DeleteUserFromGroupCommand, sent to a different route.
    /// </summary>
    public async Task AddUserToLocalGroupCommand(int deviceId, Guid groupId, Guid userId)
    {
        await Post("Organizations/Organization/Devices/AddUserToLocalGroupCommand", new { deviceId, groupId, userId });
    }

    public async Task AddUserToLocalGroupCommand(int deviceId, Guid groupId, Guid userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/AddUserToLocalGroupCommand", new { deviceId, groupId, userId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the filter bare and returns OrganizationLocationUi items, whereas GetDevicesLocations
    /// wraps the filter and returns AgentSettings.Location.
    /// </summary>
    public async Task<OrganizationLocationUi[]> GetDevicesOrgLocations(DeviceTablePagedFilter filter)
    {
        return await Post<OrganizationLocationUi[]>("Organizations/Organization/Devices/GetDevicesOrgLocations", filter);
    }

    public async Task<OrganizationLocationUi[]> GetDevicesOrgLocations(DeviceTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<OrganizationLocationUi[]>("Organizations/Organization/Devices/GetDevicesOrgLocations", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns OrganizationUserUi entries for the bare deviceId.
    /// </summary>
    public async Task<OrganizationUserUi[]> GetDeviceRemoteAccessUsers(int deviceId)
    {
        return await Post<OrganizationUserUi[]>("Organizations/Organization/Devices/GetDeviceRemoteAccessUsers", deviceId);
    }

    public async Task<OrganizationUserUi[]> GetDeviceRemoteAccessUsers(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<OrganizationUserUi[]>("Organizations/Organization/Devices/GetDeviceRemoteAccessUsers", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends one deviceId with the accountIds array. The Add and Remove calls below take arrays on
    /// both sides, for example deviceIds [1, 2] with accountIds [7] in a single request.
    /// </summary>
    public async Task SetDeviceRemoteAccessUsers(int deviceId, int[] accountIds)
    {
        await Post("Organizations/Organization/Devices/SetDeviceRemoteAccessUsers", new { deviceId, accountIds });
    }

    public async Task SetDeviceRemoteAccessUsers(int deviceId, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SetDeviceRemoteAccessUsers", new { deviceId, accountIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts deviceIds and accountIds together and returns no value. Empty arrays are forwarded
    /// without a check.
    /// </summary>
    public async Task AddDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds)
    {
        await Post("Organizations/Organization/Devices/AddDeviceRemoteAccessUsers", new { deviceIds, accountIds });
    }

    public async Task AddDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/AddDeviceRemoteAccessUsers", new { deviceIds, accountIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same two array members as AddDeviceRemoteAccessUsers, sent to the removal route.
    /// </summary>
    public async Task RemoveDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds)
    {
        await Post("Organizations/Organization/Devices/RemoveDeviceRemoteAccessUsers", new { deviceIds, accountIds });
    }

    public async Task RemoveDeviceRemoteAccessUsers(int[] deviceIds, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RemoveDeviceRemoteAccessUsers", new { deviceIds, accountIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the bool from Post&lt;bool&gt; for the bare orgItemId.
    /// </summary>
    public async Task<bool> CheckDevicesAccess(int orgItemId)
    {
        return await Post<bool>("Organizations/Organization/Devices/CheckDevicesAccess", orgItemId);
    }

    public async Task<bool> CheckDevicesAccess(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/CheckDevicesAccess", orgItemId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the UnmanagedDeviceTablePagedFilterUi bare, and the rows come back typed as
    /// ManagedDeviceUi.
    /// </summary>
    public async Task<TablePagedDataUi<ManagedDeviceUi>> GetUnmanagedDevices(UnmanagedDeviceTablePagedFilterUi filter)
    {
        return await Post<TablePagedDataUi<ManagedDeviceUi>>("Organizations/Organization/Devices/GetUnmanagedDevices", filter);
    }

    public async Task<TablePagedDataUi<ManagedDeviceUi>> GetUnmanagedDevices(UnmanagedDeviceTablePagedFilterUi filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<ManagedDeviceUi>>("Organizations/Organization/Devices/GetUnmanagedDevices", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Device ids here are strings, not ints, and they are sent as devicesIds next to orgItemId.
    /// </summary>
    public async Task DeleteUnmanagedDevices(int orgItemId, string[] devicesIds)
    {
        await Post("Organizations/Organization/Devices/DeleteUnmanagedDevices", new { orgItemId, devicesIds });
    }

    public async Task DeleteUnmanagedDevices(int orgItemId, string[] devicesIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteUnmanagedDevices", new { orgItemId, devicesIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the int from Post&lt;int&gt; for orgItemId and packageId.
    /// </summary>
    public async Task<int> StartResyncUnmanagedDevicesTask(int orgItemId, int packageId)
    {
        return await Post<int>("Organizations/Organization/Devices/StartResyncUnmanagedDevicesTask", new { orgItemId, packageId });
    }

    public async Task<int> StartResyncUnmanagedDevicesTask(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/StartResyncUnmanagedDevicesTask", new { orgItemId, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the bare localUserId Guid and returns an array of history items.
    /// </summary>
    public async Task<DeviceActiveUsersHistoryItemUi[]> GetLoginHistoryByLocalUserId(Guid localUserId)
    {
        return await Post<DeviceActiveUsersHistoryItemUi[]>("Organizations/Organization/Devices/GetLoginHistoryByLocalUserId", localUserId);
    }

    public async Task<DeviceActiveUsersHistoryItemUi[]> GetLoginHistoryByLocalUserId(Guid localUserId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceActiveUsersHistoryItemUi[]>("Organizations/Organization/Devices/GetLoginHistoryByLocalUserId", localUserId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts a bare deviceId and returns nothing.
    /// </summary>
    public async Task RunWingetUpdates(int deviceId)
    {
        await Post("Organizations/Organization/Devices/RunWingetUpdates", deviceId);
    }

    public async Task RunWingetUpdates(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RunWingetUpdates", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// This call and GetAssetDraftByDevice both post the bare deviceId. This one returns no value,
    /// so only completion of the Task reaches the caller.
    /// </summary>
    public async Task ValidateAssetCreationByDevice(int deviceId)
    {
        await Post("Organizations/Organization/Devices/ValidateAssetCreationByDevice", deviceId);
    }

    public async Task ValidateAssetCreationByDevice(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/ValidateAssetCreationByDevice", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns an AssetManagerAssetUi for the bare deviceId.
    /// </summary>
    public async Task<AssetManagerAssetUi> GetAssetDraftByDevice(int deviceId)
    {
        return await Post<AssetManagerAssetUi>("Organizations/Organization/Devices/GetAssetDraftByDevice", deviceId);
    }

    public async Task<AssetManagerAssetUi> GetAssetDraftByDevice(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AssetManagerAssetUi>("Organizations/Organization/Devices/GetAssetDraftByDevice", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Keyed by assetId alone, while LinkAsset and ValidateAssetLink send deviceId and assetId
    /// together.
    /// </summary>
    public async Task UnlinkAsset(int assetId)
    {
        await Post("Organizations/Organization/Devices/UnlinkAsset", assetId);
    }

    public async Task UnlinkAsset(int assetId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UnlinkAsset", assetId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends deviceId and assetId in one object and returns no value. Both are ints, so their order
    /// at the call site matters.
    /// </summary>
    public async Task ValidateAssetLink(int deviceId, int assetId)
    {
        await Post("Organizations/Organization/Devices/ValidateAssetLink", new { deviceId, assetId });
    }

    public async Task ValidateAssetLink(int deviceId, int assetId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/ValidateAssetLink", new { deviceId, assetId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same two members as ValidateAssetLink, sent to the link route.
    /// </summary>
    public async Task LinkAsset(int deviceId, int assetId)
    {
        await Post("Organizations/Organization/Devices/LinkAsset", new { deviceId, assetId });
    }

    public async Task LinkAsset(int deviceId, int assetId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/LinkAsset", new { deviceId, assetId }, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns an array of asset properties for the bare deviceId.
    /// </summary>
    public async Task<AssetManagerAssetPropertyUi[]> FillAssetPropertiesByDeviceId(int deviceId)
    {
        return await Post<AssetManagerAssetPropertyUi[]>("Organizations/Organization/Devices/FillAssetPropertiesByDeviceId", deviceId);
    }

    public async Task<AssetManagerAssetPropertyUi[]> FillAssetPropertiesByDeviceId(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AssetManagerAssetPropertyUi[]>("Organizations/Organization/Devices/FillAssetPropertiesByDeviceId", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns string? through Post&lt;T&gt; for the bare orgItemId.
    /// </summary>
    public async Task<string?> ExportHardwareHash(int orgItemId)
    {
        return await Post<string?>("Organizations/Organization/Devices/ExportHardwareHash", orgItemId);
    }

    public async Task<string?> ExportHardwareHash(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string?>("Organizations/Organization/Devices/ExportHardwareHash", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the bool from Post&lt;bool&gt; for the bare deviceId.
    /// </summary>
    public async Task<bool> EnableAzureAdMigration(int deviceId)
    {
        return await Post<bool>("Organizations/Organization/Devices/EnableAzureAdMigration", deviceId);
    }

    public async Task<bool> EnableAzureAdMigration(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/EnableAzureAdMigration", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same shape as EnableAzureAdMigration, with only the route changed.
    /// </summary>
    public async Task<bool> DisableAzureAdMigration(int deviceId)
    {
        return await Post<bool>("Organizations/Organization/Devices/DisableAzureAdMigration", deviceId);
    }

    public async Task<bool> DisableAzureAdMigration(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/DisableAzureAdMigration", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Keyed by orgItemId rather than deviceId, and returns the bool from Post&lt;bool&gt;.
    /// </summary>
    public async Task<bool> IsOrgAzureAdMigrationEnabled(int orgItemId)
    {
        return await Post<bool>("Organizations/Organization/Devices/IsOrgAzureAdMigrationEnabled", orgItemId);
    }

    public async Task<bool> IsOrgAzureAdMigrationEnabled(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/IsOrgAzureAdMigrationEnabled", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends templateId and orgItemId in that order and returns byte[]? through Post&lt;T&gt;.
    /// </summary>
    public async Task<byte[]?> GetDevicesTemplateReportData(int templateId, int orgItemId)
    {
        return await Post<byte[]?>("Organizations/Organization/Devices/GetDevicesTemplateReportData", new { templateId, orgItemId });
    }

    public async Task<byte[]?> GetDevicesTemplateReportData(int templateId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<byte[]?>("Organizations/Organization/Devices/GetDevicesTemplateReportData", new { templateId, orgItemId }, cancellationToken, timeout);
    }

    /// <summary>
    /// orgItemId is nullable and posted bare, so a null id becomes a null body value. The array
    /// result may itself be null.
    /// </summary>
    public async Task<WindowsAutopilotTemplateUi[]?> GetWindowsAutopilotTemplates(int? orgItemId)
    {
        return await Post<WindowsAutopilotTemplateUi[]?>("Organizations/Organization/Devices/GetWindowsAutopilotTemplates", orgItemId);
    }

    public async Task<WindowsAutopilotTemplateUi[]?> GetWindowsAutopilotTemplates(int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<WindowsAutopilotTemplateUi[]?>("Organizations/Organization/Devices/GetWindowsAutopilotTemplates", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Wraps the nullable orgItemId with the template id, and the result read through PostNullable
    /// may be null.
    /// </summary>
    public async Task<WindowsAutopilotTemplateUi?> GetWindowsAutopilotTemplate(int? orgItemId, int id)
    {
        return await PostNullable<WindowsAutopilotTemplateUi?>("Organizations/Organization/Devices/GetWindowsAutopilotTemplate", new { orgItemId, id });
    }

    public async Task<WindowsAutopilotTemplateUi?> GetWindowsAutopilotTemplate(int? orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<WindowsAutopilotTemplateUi?>("Organizations/Organization/Devices/GetWindowsAutopilotTemplate", new { orgItemId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the nullable orgItemId bare and returns a template that may be null.
    /// </summary>
    public async Task<WindowsAutopilotTemplateUi?> GetWindowsAutopilotTemplateDefault(int? orgItemId)
    {
        return await PostNullable<WindowsAutopilotTemplateUi?>("Organizations/Organization/Devices/GetWindowsAutopilotTemplateDefault", orgItemId);
    }

    public async Task<WindowsAutopilotTemplateUi?> GetWindowsAutopilotTemplateDefault(int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<WindowsAutopilotTemplateUi?>("Organizations/Organization/Devices/GetWindowsAutopilotTemplateDefault", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the template object itself. UpdateWindowsAutopilotTemplate below sends the same type
    /// bare to another route, and neither returns a value.
    /// </summary>
    public async Task AddWindowsAutopilotTemplate(WindowsAutopilotTemplateUi windowsAutopilotTemplateUi)
    {
        await Post("Organizations/Organization/Devices/AddWindowsAutopilotTemplate", windowsAutopilotTemplateUi);
    }

    public async Task AddWindowsAutopilotTemplate(WindowsAutopilotTemplateUi windowsAutopilotTemplateUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/AddWindowsAutopilotTemplate", windowsAutopilotTemplateUi, cancellationToken, timeout);
    }

    /// <summary>
    /// Same bare template body as the add call, with a different route.
    /// </summary>
    public async Task UpdateWindowsAutopilotTemplate(WindowsAutopilotTemplateUi windowsAutopilotTemplateUi)
    {
        await Post("Organizations/Organization/Devices/UpdateWindowsAutopilotTemplate", windowsAutopilotTemplateUi);
    }

    public async Task UpdateWindowsAutopilotTemplate(WindowsAutopilotTemplateUi windowsAutopilotTemplateUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/UpdateWindowsAutopilotTemplate", windowsAutopilotTemplateUi, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the bool from Post&lt;bool&gt; for the nullable orgItemId and the template id.
    /// </summary>
    public async Task<bool> RemoveWindowsAutopilotTemplate(int? orgItemId, int id)
    {
        return await Post<bool>("Organizations/Organization/Devices/RemoveWindowsAutopilotTemplate", new { orgItemId, id });
    }

    public async Task<bool> RemoveWindowsAutopilotTemplate(int? orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/RemoveWindowsAutopilotTemplate", new { orgItemId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns WindowsAutopilotTemplateUi? through PostNullable for the same orgItemId and id pair
    /// that the other template calls use.
    /// </summary>
    public async Task<WindowsAutopilotTemplateUi?> CopyWindowsAutopilotTemplate(int? orgItemId, int id)
    {
        return await PostNullable<WindowsAutopilotTemplateUi?>("Organizations/Organization/Devices/CopyWindowsAutopilotTemplate", new { orgItemId, id });
    }

    public async Task<WindowsAutopilotTemplateUi?> CopyWindowsAutopilotTemplate(int? orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<WindowsAutopilotTemplateUi?>("Organizations/Organization/Devices/CopyWindowsAutopilotTemplate", new { orgItemId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends orgItemId and id in one object and returns no value.
    /// </summary>
    public async Task ResetWindowsAutopilotTemplateToDefault(int? orgItemId, int id)
    {
        await Post("Organizations/Organization/Devices/ResetWindowsAutopilotTemplateToDefault", new { orgItemId, id });
    }

    public async Task ResetWindowsAutopilotTemplateToDefault(int? orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/ResetWindowsAutopilotTemplateToDefault", new { orgItemId, id }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts an empty anonymous object and returns an array of locale list items.
    /// </summary>
    public async Task<WindowsAutopilotTemplateLocaleListItemUi[]> GetWindowsAutopilotTemplateLocaleList()
    {
        return await Post<WindowsAutopilotTemplateLocaleListItemUi[]>("Organizations/Organization/Devices/GetWindowsAutopilotTemplateLocaleList", new { });
    }

    public async Task<WindowsAutopilotTemplateLocaleListItemUi[]> GetWindowsAutopilotTemplateLocaleList(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<WindowsAutopilotTemplateLocaleListItemUi[]>("Organizations/Organization/Devices/GetWindowsAutopilotTemplateLocaleList", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the settingId string bare and returns an array of settings.
    /// </summary>
    public async Task<IntuneSettingUi[]> GetChildIntuneCatalogSettings(string settingId)
    {
        return await Post<IntuneSettingUi[]>("Organizations/Organization/Devices/GetChildIntuneCatalogSettings", settingId);
    }

    public async Task<IntuneSettingUi[]> GetChildIntuneCatalogSettings(string settingId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneSettingUi[]>("Organizations/Organization/Devices/GetChildIntuneCatalogSettings", settingId, cancellationToken, timeout);
    }

    /// <summary>
    /// orgItemId is nullable, and the applicationIds array travels beside it.
    /// RemoveApplicationsFromBlockList below sends the same two members.
    /// </summary>
    public async Task AddApplicationsToBlockList(int? orgItemId, int[] applicationIds)
    {
        await Post("Organizations/Organization/Devices/AddApplicationsToBlockList", new { orgItemId, applicationIds });
    }

    public async Task AddApplicationsToBlockList(int? orgItemId, int[] applicationIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/AddApplicationsToBlockList", new { orgItemId, applicationIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same two members as the add call, sent to the removal route.
    /// </summary>
    public async Task RemoveApplicationsFromBlockList(int? orgItemId, int[] applicationIds)
    {
        await Post("Organizations/Organization/Devices/RemoveApplicationsFromBlockList", new { orgItemId, applicationIds });
    }

    public async Task RemoveApplicationsFromBlockList(int? orgItemId, int[] applicationIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/RemoveApplicationsFromBlockList", new { orgItemId, applicationIds }, cancellationToken, timeout);
    }
    /// <summary>
    /// Returns a nullable array through Post&lt;T&gt; for the bare deviceId.
    /// </summary>
    public async Task<DeviceDefenderVulnerabilityUi[]?> GetDeviceDefenderVulnerabilities(int deviceId)
    {
        return await Post<DeviceDefenderVulnerabilityUi[]?>("Organizations/Organization/Devices/GetDeviceDefenderVulnerabilities", deviceId);
    }

    public async Task<DeviceDefenderVulnerabilityUi[]?> GetDeviceDefenderVulnerabilities(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceDefenderVulnerabilityUi[]?>("Organizations/Organization/Devices/GetDeviceDefenderVulnerabilities", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the DeviceDexEventsPagedFilter bare and returns a page of events.
    /// </summary>
    public async Task<TablePagedDataUi<DeviceDexEventUi>> GetDeviceDexEventsPaged(DeviceDexEventsPagedFilter filter)
    {
        return await Post<TablePagedDataUi<DeviceDexEventUi>>("Organizations/Organization/Devices/GetDeviceDexEventsPaged", filter);
    }

    public async Task<TablePagedDataUi<DeviceDexEventUi>> GetDeviceDexEventsPaged(DeviceDexEventsPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<DeviceDexEventUi>>("Organizations/Organization/Devices/GetDeviceDexEventsPaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns DeviceStatsUi? through PostNullable for the bare deviceId.
    /// </summary>
    public async Task<DeviceStatsUi?> GetDeviceStats(int deviceId)
    {
        return await PostNullable<DeviceStatsUi?>("Organizations/Organization/Devices/GetDeviceStats", deviceId);
    }

    public async Task<DeviceStatsUi?> GetDeviceStats(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DeviceStatsUi?>("Organizations/Organization/Devices/GetDeviceStats", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same bare deviceId body as GetDeviceStats, returning the yearly variant.
    /// </summary>
    public async Task<DeviceStatsYearlyUi?> GetDeviceStatsYearly(int deviceId)
    {
        return await PostNullable<DeviceStatsYearlyUi?>("Organizations/Organization/Devices/GetDeviceStatsYearly", deviceId);
    }

    public async Task<DeviceStatsYearlyUi?> GetDeviceStatsYearly(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<DeviceStatsYearlyUi?>("Organizations/Organization/Devices/GetDeviceStatsYearly", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts an empty anonymous object and returns a non-nullable settings object.
    /// </summary>
    public async Task<DeviceDexEventSettingsUi> GetDexEventSettingsDefaults()
    {
        return await Post<DeviceDexEventSettingsUi>("Organizations/Organization/Devices/GetDexEventSettingsDefaults", new { });
    }

    public async Task<DeviceDexEventSettingsUi> GetDexEventSettingsDefaults(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceDexEventSettingsUi>("Organizations/Organization/Devices/GetDexEventSettingsDefaults", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a nullable recommendations array through Post&lt;T&gt; for the bare deviceId.
    /// </summary>
    public async Task<DeviceDefenderRecommendationUi[]?> GetDeviceDefenderRecommendations(int deviceId)
    {
        return await Post<DeviceDefenderRecommendationUi[]?>("Organizations/Organization/Devices/GetDeviceDefenderRecommendations", deviceId);
    }

    public async Task<DeviceDefenderRecommendationUi[]?> GetDeviceDefenderRecommendations(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceDefenderRecommendationUi[]?>("Organizations/Organization/Devices/GetDeviceDefenderRecommendations", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a nullable log array through Post&lt;T&gt; for the bare deviceId.
    /// </summary>
    public async Task<DeviceAzureAdMigrationLogUi[]?> GetDeviceAzureAdMigrationLog(int deviceId)
    {
        return await Post<DeviceAzureAdMigrationLogUi[]?>("Organizations/Organization/Devices/GetDeviceAzureAdMigrationLog", deviceId);
    }

    public async Task<DeviceAzureAdMigrationLogUi[]?> GetDeviceAzureAdMigrationLog(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceAzureAdMigrationLogUi[]?>("Organizations/Organization/Devices/GetDeviceAzureAdMigrationLog", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a non-nullable bundle array for the bare deviceId.
    /// </summary>
    public async Task<DeviceDiagnosticBundleUi[]> GetDeviceDiagnosticBundles(int deviceId)
    {
        return await Post<DeviceDiagnosticBundleUi[]>("Organizations/Organization/Devices/GetDeviceDiagnosticBundles", deviceId);
    }

    public async Task<DeviceDiagnosticBundleUi[]> GetDeviceDiagnosticBundles(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceDiagnosticBundleUi[]>("Organizations/Organization/Devices/GetDeviceDiagnosticBundles", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// Keyed by bundleId, and returns a nullable download object through Post&lt;T&gt;.
    /// </summary>
    public async Task<DiagnosticBundleDownloadUi?> GetDiagnosticBundleDownload(int bundleId)
    {
        return await Post<DiagnosticBundleDownloadUi?>("Organizations/Organization/Devices/GetDiagnosticBundleDownload", bundleId);
    }

    public async Task<DiagnosticBundleDownloadUi?> GetDiagnosticBundleDownload(int bundleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DiagnosticBundleDownloadUi?>("Organizations/Organization/Devices/GetDiagnosticBundleDownload", bundleId, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the DeviceTablePagedFilter bare but returns a plain array, not a TablePagedDataUi
    /// page.
    /// </summary>
    public async Task<T2TMigrationDeviceLinkUi[]> GetT2TMigrationDevices(DeviceTablePagedFilter filter)
    {
        return await Post<T2TMigrationDeviceLinkUi[]>("Organizations/Organization/Devices/GetT2TMigrationDevices", filter);
    }

    public async Task<T2TMigrationDeviceLinkUi[]> GetT2TMigrationDevices(DeviceTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<T2TMigrationDeviceLinkUi[]>("Organizations/Organization/Devices/GetT2TMigrationDevices", filter, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts the accountName string bare and returns ExchangeAccountType? through PostNullable.
    /// </summary>
    public async Task<ExchangeAccountType?> GetExchangeAccountTypeByName(string accountName)
    {
        return await PostNullable<ExchangeAccountType?>("Organizations/Organization/Devices/GetExchangeAccountTypeByName", accountName);
    }

    public async Task<ExchangeAccountType?> GetExchangeAccountTypeByName(string accountName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<ExchangeAccountType?>("Organizations/Organization/Devices/GetExchangeAccountTypeByName", accountName, cancellationToken, timeout);
    }

    /// <summary>
    /// Wraps the filter together with orgItemId instead of posting it bare as GetUnmanagedDevices
    /// does, and returns byte[]?.
    /// </summary>
    public async Task<byte[]?> ExportUnmanagedDevices(int orgItemId, UnmanagedDeviceTablePagedFilterUi filter)
    {
        return await Post<byte[]?>("Organizations/Organization/Devices/ExportUnmanagedDevices", new { orgItemId, filter });
    }

    public async Task<byte[]?> ExportUnmanagedDevices(int orgItemId, UnmanagedDeviceTablePagedFilterUi filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<byte[]?>("Organizations/Organization/Devices/ExportUnmanagedDevices", new { orgItemId, filter }, cancellationToken, timeout);
    }
    /// <summary>
    /// Posts an empty anonymous object and returns a string array.
    /// </summary>
    public async Task<string[]> GetIntuneSettingsCategories()
    {
        return await Post<string[]>("Organizations/Organization/Devices/GetIntuneSettingsCategories", new { });
    }

    public async Task<string[]> GetIntuneSettingsCategories(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string[]>("Organizations/Organization/Devices/GetIntuneSettingsCategories", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends filter, templateId, platform and category as four members. category is a non-nullable
    /// string forwarded as given.
    /// </summary>
    public async Task<TablePagedDataUi<IntuneSettingUi>> GetIntuneSettings(TableSearchPagedFilter filter, int templateId, IntuneSettingsPlatformTypeUi platform, string category)
    {
        return await Post<TablePagedDataUi<IntuneSettingUi>>("Organizations/Organization/Devices/GetIntuneSettings", new { filter, templateId, platform, category });
    }

    public async Task<TablePagedDataUi<IntuneSettingUi>> GetIntuneSettings(TableSearchPagedFilter filter, int templateId, IntuneSettingsPlatformTypeUi platform, string category, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<IntuneSettingUi>>("Organizations/Organization/Devices/GetIntuneSettings", new { filter, templateId, platform, category }, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the same four members and page type as GetIntuneSettings, sent to a different route.
    /// </summary>
    public async Task<TablePagedDataUi<IntuneSettingUi>> GetIntuneSettingsForTemplate(TableSearchPagedFilter filter, int templateId, IntuneSettingsPlatformTypeUi platform, string category)
    {
        return await Post<TablePagedDataUi<IntuneSettingUi>>("Organizations/Organization/Devices/GetIntuneSettingsForTemplate", new { filter, templateId, platform, category });
    }

    public async Task<TablePagedDataUi<IntuneSettingUi>> GetIntuneSettingsForTemplate(TableSearchPagedFilter filter, int templateId, IntuneSettingsPlatformTypeUi platform, string category, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<IntuneSettingUi>>("Organizations/Organization/Devices/GetIntuneSettingsForTemplate", new { filter, templateId, platform, category }, cancellationToken, timeout);
    }

    /// <summary>
    /// Wraps the template settings with platform and returns an array of settings.
    /// </summary>
    public async Task<IntuneSettingUi[]> LoadTemplateIntuneCatalogSettings(DeviceIntuneSettingsUi templateIntuneSettings, IntuneSettingsPlatformTypeUi platform)
    {
        return await Post<IntuneSettingUi[]>("Organizations/Organization/Devices/LoadTemplateIntuneCatalogSettings", new { templateIntuneSettings, platform });
    }

    public async Task<IntuneSettingUi[]> LoadTemplateIntuneCatalogSettings(DeviceIntuneSettingsUi templateIntuneSettings, IntuneSettingsPlatformTypeUi platform, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneSettingUi[]>("Organizations/Organization/Devices/LoadTemplateIntuneCatalogSettings", new { templateIntuneSettings, platform }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the array of setting ids bare.
    /// </summary>
    public async Task<IntuneSettingUi[]> LoadDependentIntuneCatalogSettings(string[] setingsIds)
    {
        return await Post<IntuneSettingUi[]>("Organizations/Organization/Devices/LoadDependentIntuneCatalogSettings", setingsIds);
    }

    public async Task<IntuneSettingUi[]> LoadDependentIntuneCatalogSettings(string[] setingsIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneSettingUi[]>("Organizations/Organization/Devices/LoadDependentIntuneCatalogSettings", setingsIds, cancellationToken, timeout);
    }

    /// <summary>
    /// The file bytes are one member of the body object, next to platform, so the whole file
    /// content is held in that object.
    /// </summary>
    public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromFile(byte[] fileContent, IntuneSettingsPlatformTypeUi platform)
    {
        return await Post<ImportedIntuneSettingsUi>("Organizations/Organization/Devices/LoadIntuneCatalogSettingsFromFile", new { fileContent, platform });
    }

    public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromFile(byte[] fileContent, IntuneSettingsPlatformTypeUi platform, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ImportedIntuneSettingsUi>("Organizations/Organization/Devices/LoadIntuneCatalogSettingsFromFile", new { fileContent, platform }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the templateIds array with platform and returns the same ImportedIntuneSettingsUi type
    /// as the file import.
    /// </summary>
    public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromTemplates(int[] templateIds, IntuneSettingsPlatformTypeUi platform)
    {
        return await Post<ImportedIntuneSettingsUi>("Organizations/Organization/Devices/LoadIntuneCatalogSettingsFromTemplates", new { templateIds, platform });
    }

    public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromTemplates(int[] templateIds, IntuneSettingsPlatformTypeUi platform, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ImportedIntuneSettingsUi>("Organizations/Organization/Devices/LoadIntuneCatalogSettingsFromTemplates", new { templateIds, platform }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the platform value bare, with no other member.
    /// </summary>
    public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromBaselineTemplates(IntuneSettingsPlatformTypeUi platform)
    {
        return await Post<ImportedIntuneSettingsUi>("Organizations/Organization/Devices/LoadIntuneCatalogSettingsFromBaselineTemplates", platform);
    }

    public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromBaselineTemplates(IntuneSettingsPlatformTypeUi platform, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ImportedIntuneSettingsUi>("Organizations/Organization/Devices/LoadIntuneCatalogSettingsFromBaselineTemplates", platform, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the IntuneTemplatesPagedFilter bare and returns a page of templates.
    /// </summary>
    public async Task<TablePagedDataUi<IntuneDeviceTemplateUi>> GetIntuneDeviceTemplates(IntuneTemplatesPagedFilter filter)
    {
        return await Post<TablePagedDataUi<IntuneDeviceTemplateUi>>("Organizations/Organization/Devices/GetIntuneDeviceTemplates", filter);
    }

    public async Task<TablePagedDataUi<IntuneDeviceTemplateUi>> GetIntuneDeviceTemplates(IntuneTemplatesPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<IntuneDeviceTemplateUi>>("Organizations/Organization/Devices/GetIntuneDeviceTemplates", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns an array of profiles for the bare orgItemId.
    /// </summary>
    public async Task<IntuneDevicesProfileUi[]> GetIntuneDevicesProfiles(int orgItemId)
    {
        return await Post<IntuneDevicesProfileUi[]>("Organizations/Organization/Devices/GetIntuneDevicesProfiles", orgItemId);
    }

    public async Task<IntuneDevicesProfileUi[]> GetIntuneDevicesProfiles(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneDevicesProfileUi[]>("Organizations/Organization/Devices/GetIntuneDevicesProfiles", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the settings array bare and returns the validation result object.
    /// </summary>
    public async Task<IntuneSettingValidationResult> ValidateIntunePolicySettings(IntuneDeviceTemplateSettingUi[] settings)
    {
        return await Post<IntuneSettingValidationResult>("Organizations/Organization/Devices/ValidateIntunePolicySettings", settings);
    }

    public async Task<IntuneSettingValidationResult> ValidateIntunePolicySettings(IntuneDeviceTemplateSettingUi[] settings, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneSettingValidationResult>("Organizations/Organization/Devices/ValidateIntunePolicySettings", settings, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a nullable template through Post&lt;T&gt; for the bare templateId.
    /// </summary>
    public async Task<IntuneDeviceTemplateUi?> GetIntuneDeviceTemplate(int templateId)
    {
        return await Post<IntuneDeviceTemplateUi?>("Organizations/Organization/Devices/GetIntuneDeviceTemplate", templateId);
    }

    public async Task<IntuneDeviceTemplateUi?> GetIntuneDeviceTemplate(int templateId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneDeviceTemplateUi?>("Organizations/Organization/Devices/GetIntuneDeviceTemplate", templateId, cancellationToken, timeout);
    }

    /// <summary>
    /// The template object is the body itself, and the int from Post&lt;int&gt; is returned
    /// unchanged.
    /// </summary>
    public async Task<int> SetIntuneDeviceTemplate(IntuneDeviceTemplateUi template)
    {
        return await Post<int>("Organizations/Organization/Devices/SetIntuneDeviceTemplate", template);
    }

    public async Task<int> SetIntuneDeviceTemplate(IntuneDeviceTemplateUi template, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/SetIntuneDeviceTemplate", template, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the bare templateId and returns no value.
    /// </summary>
    public async Task DeleteIntuneDeviceTemplate(int templateId)
    {
        await Post("Organizations/Organization/Devices/DeleteIntuneDeviceTemplate", templateId);
    }

    public async Task DeleteIntuneDeviceTemplate(int templateId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteIntuneDeviceTemplate", templateId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns nullable deploy settings through Post&lt;T&gt; for the bare orgItemId.
    /// </summary>
    public async Task<WindowsAgentIntuneDeploySettingsViewUi?> GetWindowsAgentIntuneDeploySettings(int orgItemId)
    {
        return await Post<WindowsAgentIntuneDeploySettingsViewUi?>("Organizations/Organization/Devices/GetWindowsAgentIntuneDeploySettings", orgItemId);
    }

    public async Task<WindowsAgentIntuneDeploySettingsViewUi?> GetWindowsAgentIntuneDeploySettings(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<WindowsAgentIntuneDeploySettingsViewUi?>("Organizations/Organization/Devices/GetWindowsAgentIntuneDeploySettings", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Wraps the settings with orgItemId. The same settings type that the getter returns is posted
    /// back here.
    /// </summary>
    public async Task SetWindowsAgentIntuneDeploySettings(int orgItemId, WindowsAgentIntuneDeploySettingsViewUi settings)
    {
        await Post("Organizations/Organization/Devices/SetWindowsAgentIntuneDeploySettings", new { orgItemId, settings });
    }

    public async Task SetWindowsAgentIntuneDeploySettings(int orgItemId, WindowsAgentIntuneDeploySettingsViewUi settings, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SetWindowsAgentIntuneDeploySettings", new { orgItemId, settings }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the bool from Post&lt;bool&gt; for the bare orgItemId.
    /// </summary>
    public async Task<bool> OrgHasIntuneOffer(int orgItemId)
    {
        return await Post<bool>("Organizations/Organization/Devices/OrgHasIntuneOffer", orgItemId);
    }

    public async Task<bool> OrgHasIntuneOffer(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/Devices/OrgHasIntuneOffer", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Wraps the filter with orgItemId, whereas GetIntuneDeviceTemplates posts the same filter type
    /// bare.
    /// </summary>
    public async Task<TablePagedDataUi<IntuneAgentlessDeviceProfileUi>> GetIntuneAgentlessDeviceProfiles(IntuneTemplatesPagedFilter filter, int orgItemId)
    {
        return await Post<TablePagedDataUi<IntuneAgentlessDeviceProfileUi>>("Organizations/Organization/Devices/GetIntuneAgentlessDeviceProfiles", new { filter, orgItemId });
    }

    public async Task<TablePagedDataUi<IntuneAgentlessDeviceProfileUi>> GetIntuneAgentlessDeviceProfiles(IntuneTemplatesPagedFilter filter, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<IntuneAgentlessDeviceProfileUi>>("Organizations/Organization/Devices/GetIntuneAgentlessDeviceProfiles", new { filter, orgItemId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a nullable profile through Post&lt;T&gt; for the bare profileId.
    /// </summary>
    public async Task<IntuneAgentlessDeviceProfileUi?> GetIntuneAgentlessDeviceProfile(int profileId)
    {
        return await Post<IntuneAgentlessDeviceProfileUi?>("Organizations/Organization/Devices/GetIntuneAgentlessDeviceProfile", profileId);
    }

    public async Task<IntuneAgentlessDeviceProfileUi?> GetIntuneAgentlessDeviceProfile(int profileId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneAgentlessDeviceProfileUi?>("Organizations/Organization/Devices/GetIntuneAgentlessDeviceProfile", profileId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the profile itself and returns the int from Post&lt;int&gt;.
    /// </summary>
    public async Task<int> SetIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfileUi profile)
    {
        return await Post<int>("Organizations/Organization/Devices/SetIntuneAgentlessDeviceProfile", profile);
    }

    public async Task<int> SetIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfileUi profile, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Organization/Devices/SetIntuneAgentlessDeviceProfile", profile, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the bare profileId and returns no value.
    /// </summary>
    public async Task DeleteIntuneAgentlessDeviceProfile(int profileId)
    {
        await Post("Organizations/Organization/Devices/DeleteIntuneAgentlessDeviceProfile", profileId);
    }

    public async Task DeleteIntuneAgentlessDeviceProfile(int profileId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/DeleteIntuneAgentlessDeviceProfile", profileId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends settings and platform together and returns byte[]?.
    /// ExportIntuneDevicesPolicyFromDeviceSettings below posts a DeviceIntuneSettingsUi bare
    /// instead.
    /// </summary>
    public async Task<byte[]?> ExportIntuneDevicesPolicy(IntuneDeviceTemplateSettingUi[] settings, IntuneSettingsPlatformTypeUi platform)
    {
        return await Post<byte[]?>("Organizations/Organization/Devices/ExportIntuneDevicesPolicy", new { settings, platform });
    }

    public async Task<byte[]?> ExportIntuneDevicesPolicy(IntuneDeviceTemplateSettingUi[] settings, IntuneSettingsPlatformTypeUi platform, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<byte[]?>("Organizations/Organization/Devices/ExportIntuneDevicesPolicy", new { settings, platform }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the settings object bare and returns byte[]? through Post&lt;T&gt;.
    /// </summary>
    public async Task<byte[]?> ExportIntuneDevicesPolicyFromDeviceSettings(DeviceIntuneSettingsUi settings)
    {
        return await Post<byte[]?>("Organizations/Organization/Devices/ExportIntuneDevicesPolicyFromDeviceSettings", settings);
    }

    public async Task<byte[]?> ExportIntuneDevicesPolicyFromDeviceSettings(DeviceIntuneSettingsUi settings, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<byte[]?>("Organizations/Organization/Devices/ExportIntuneDevicesPolicyFromDeviceSettings", settings, cancellationToken, timeout);
    }

    /// <summary>
    /// Keyed by packageId, and the schedule read through PostNullable may be null.
    /// </summary>
    public async Task<WindowsAgentPolicyReport?> GetWindowsAgentPolicyReportSchedule(int packageId)
    {
        return await PostNullable<WindowsAgentPolicyReport?>("Organizations/Organization/Devices/GetWindowsAgentPolicyReportSchedule", packageId);
    }

    public async Task<WindowsAgentPolicyReport?> GetWindowsAgentPolicyReportSchedule(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<WindowsAgentPolicyReport?>("Organizations/Organization/Devices/GetWindowsAgentPolicyReportSchedule", packageId, cancellationToken, timeout);
    }

    /// <summary>
    /// This call and SaveWindowsAgentPolicyReport below post the same packageId and model members
    /// to different routes.
    /// </summary>
    public async Task SendWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model)
    {
        await Post("Organizations/Organization/Devices/SendWindowsAgentPolicyReport", new { packageId, model });
    }

    public async Task SendWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SendWindowsAgentPolicyReport", new { packageId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same two members as the send call, and no value is returned.
    /// </summary>
    public async Task SaveWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model)
    {
        await Post("Organizations/Organization/Devices/SaveWindowsAgentPolicyReport", new { packageId, model });
    }

    public async Task SaveWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/Devices/SaveWindowsAgentPolicyReport", new { packageId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns int? through PostNullable, so the result can be null.
    /// </summary>
    public async Task<int?> GetDeviceIdByAssetId(int assetId)
    {
        return await PostNullable<int?>("Organizations/Organization/Devices/GetDeviceIdByAssetId", assetId);
    }

    public async Task<int?> GetDeviceIdByAssetId(int assetId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<int?>("Organizations/Organization/Devices/GetDeviceIdByAssetId", assetId, cancellationToken, timeout);
    }
    /// <summary>
    /// deviceType is nullable and sent beside userId. A null deviceType goes out as a null member
    /// with no type chosen in the proxy, and the array result may be null.
    /// </summary>
    public async Task<DeviceInfoUi[]?> GetDevicesByUserId(int userId, DeviceTypeUi? deviceType)
    {
        return await Post<DeviceInfoUi[]?>("Organizations/Organization/Devices/GetDevicesByUserId", new { userId, deviceType });
    }

    public async Task<DeviceInfoUi[]?> GetDevicesByUserId(int userId, DeviceTypeUi? deviceType, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceInfoUi[]?>("Organizations/Organization/Devices/GetDevicesByUserId", new { userId, deviceType }, cancellationToken, timeout);
    }

}
