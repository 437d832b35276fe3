/*
 * Configures Teams direct-routing PSTN objects by running Teams PowerShell cmdlets in a per-tenant
 * runspace, and passes Teams channel, document and usage-report calls through to Microsoft Graph
 * clients. Each PSTN create method runs a New-* cmdlet and then reads the objects back with the
 * matching Get-* cmdlet in the same runspace. It picks the entry whose Identity matches ignoring
 * case, or returns a stub holding only that Identity. The private Read* helpers turn loosely typed
 * PSObject properties into strings, ints, bools and lists, with fixed defaults when a value is
 * missing. The Graph methods build a new client from the tenant id on every call, and the report
 * methods share one log-and-rethrow wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Graph.Models;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using Microsoft.Graph.Users.Item.SendMail;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.ExchangeOnlineService,
        TalleRex.Providers.Base.MicrosoftOnlineServices.IMicrosoftOnlineServices,       
        TalleRex.Providers.Base.SharePointOnlineServices.ISharePointOnlineService,
        TalleRex.Providers.Base.ExchangeOnlineServices.IExchangeOnlineServer,
        TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.ITeamsService
    {

        /// <summary>
        /// Creates a PSTN gateway pointing at an SBC FQDN.  The gateway's identity is the
        /// SBC domain itself and the signaling port is fixed at 5067.
        /// Returns the created gateway as confirmed by Get-CsOnlinePSTNGateway.
        /// </summary>
        public TeamsPstnGatewayInfo CreateTeamsPstnGateway(string tenantId, string sbcDomain)
        {
            // Only sbcDomain is checked, and before any runspace is opened; tenantId goes
            // unchecked to GetTeamsRunspaceHelper.
            if (string.IsNullOrWhiteSpace(sbcDomain))
                throw new ArgumentException("sbcDomain is required.", nameof(sbcDomain));

            // The using block keeps one runspace open for both the create and the read-back, then
            // disposes it even if a cmdlet call throws.
            using (TeamsRunspaceHelper rs = GetTeamsRunspaceHelper(tenantId))
            {
                // The SBC domain becomes the gateway's Identity, so the read-back below can find
                // the new gateway by that same string.
                var cmd = new System.Management.Automation.Runspaces.Command("New-CsOnlinePSTNGateway");
                cmd.Parameters.Add("Identity", sbcDomain);
                // These settings are fixed and not exposed as arguments: port 5067, PAI and
                // call-history forwarding off, gateway enabled, and at most 25 concurrent
                // sessions.
                cmd.Parameters.Add("SIPSignalingPort", 5067);
                cmd.Parameters.Add("ForwardPAI", false);
                cmd.Parameters.Add("ForwardCallHistory", false);
                cmd.Parameters.Add("Enabled", true);
                cmd.Parameters.Add("MaxConcurrentSessions", 25);
                // The output of New-CsOnlinePSTNGateway is discarded; the returned data comes only
                // from the Get-CsOnlinePSTNGateway listing below.
                rs.ExecuteShellCommandWithException(cmd);

                // Every gateway in the tenant is listed and the first whose Identity equals
                // sbcDomain, ignoring case, is returned. If none matches, a stub with only
                // Identity set is returned, so the result is never null.
                return GetPstnGateways(rs).FirstOrDefault(g => string.Equals(g.Identity, sbcDomain, StringComparison.OrdinalIgnoreCase))
                    ?? new TeamsPstnGatewayInfo { Identity = sbcDomain };
            }
        }

        /// <summary>Adds the "Unrestricted" PstnUsage to the tenant-wide Global usage list.</summary>
        public void EnsureTeamsPstnUsageUnrestricted(string tenantId)
        {
            // Each call opens its own runspace for the tenant; nothing is shared with the other
            // create methods.
            using (TeamsRunspaceHelper rs = GetTeamsRunspaceHelper(tenantId))
            {
                // Server-side -Add on the Global scope: only the string "Unrestricted" is ever bound.
                string script = "Set-CsOnlinePstnUsage -Identity Global -Usage @{Add=\"Unrestricted\"}";
                // The command runs as script text so PowerShell parses the @{Add=...} hashtable.
                // The Add form appends to the Global usage list instead of replacing it.
                rs.ExecuteScriptWithException(script);
            }
        }

        /// <summary>
        /// Creates an all-number voice route on the given gateway using the tenant-wide
        /// Unrestricted usage: a match of <paramref name="minDigits"/> to 12 digits, Priority 1,
        /// OnlinePstnGateway = the SBC domain.
        /// </summary>
        public TeamsOnlineVoiceRouteInfo CreateTeamsVoiceRoute(string tenantId, string identity, string sbcDomain, int minDigits)
        {
            // Both strings must be non-blank; tenantId is passed on unchecked.
            if (string.IsNullOrWhiteSpace(identity))
                throw new ArgumentException("identity is required.", nameof(identity));
            if (string.IsNullOrWhiteSpace(sbcDomain))
                throw new ArgumentException("sbcDomain is required.", nameof(sbcDomain));
            // A zero or negative minDigits falls back to 4; no upper bound is applied here.
            if (minDigits < 1)
                minDigits = 4;

            using (TeamsRunspaceHelper rs = GetTeamsRunspaceHelper(tenantId))
            {
                var cmd = new System.Management.Automation.Runspaces.Command("New-CsOnlineVoiceRoute");
                cmd.Parameters.Add("Identity", identity);
                // The tripled braces give a literal brace around the interpolated value. For
                // example, minDigits 4 yields ^(\+?\d{4,12})$, which matches 4 to 12 digits with
                // an optional leading plus, and a value such as +4930123 matches.
                cmd.Parameters.Add("NumberPattern", $"^(\\+?\\d{{{minDigits},12}})$");
                // The route names its gateway by the SBC domain, the same string
                // CreateTeamsPstnGateway uses as the gateway Identity.
                cmd.Parameters.Add("OnlinePstnGateway", sbcDomain);
                cmd.Parameters.Add("Priority", 1);
                // The usage name must be the same "Unrestricted" string that
                // EnsureTeamsPstnUsageUnrestricted adds to Global and that
                // CreateTeamsVoiceRoutingPolicy attaches. This shared name is what links the route
                // and the policy.
                cmd.Parameters.Add("OnlinePstnUsages", new[] { "Unrestricted" });
                rs.ExecuteShellCommandWithException(cmd);

                // This follows the same read-back rule as the gateway: a case-insensitive Identity
                // match, or a stub carrying only Identity.
                return GetVoiceRoutes(rs).FirstOrDefault(r => string.Equals(r.Identity, identity, StringComparison.OrdinalIgnoreCase))
                    ?? new TeamsOnlineVoiceRouteInfo { Identity = identity };
            }
        }

        /// <summary>
        /// Creates a voice-routing policy carrying the Unrestricted usage.
        /// </summary>
        public TeamsOnlineVoiceRoutingPolicyInfo CreateTeamsVoiceRoutingPolicy(string tenantId, string identity)
        {
            // identity must be non-blank; the policy is given no other settings beyond its usage.
            if (string.IsNullOrWhiteSpace(identity))
                throw new ArgumentException("identity is required.", nameof(identity));

            using (TeamsRunspaceHelper rs = GetTeamsRunspaceHelper(tenantId))
            {
                var cmd = new System.Management.Automation.Runspaces.Command("New-CsOnlineVoiceRoutingPolicy");
                cmd.Parameters.Add("Identity", identity);
                // A policy reaches routes only through a shared usage, so this list must contain
                // the usage name used by the route.
                cmd.Parameters.Add("OnlinePstnUsages", new[] { "Unrestricted" });
                rs.ExecuteShellCommandWithException(cmd);

                // The policy is read back like the others, falling back to a stub with just
                // Identity when no listed policy matches.
                return GetVoiceRoutingPolicies(rs).FirstOrDefault(p => string.Equals(p.Identity, identity, StringComparison.OrdinalIgnoreCase))
                    ?? new TeamsOnlineVoiceRoutingPolicyInfo { Identity = identity };
            }
        }

        // ----------------------------------------------------------------- reflection helpers
        //
        // Returned PSObjects are inspected via Properties[...].Value rather than cast to a .NET type.
        // Values are unwrapped because the pipeline may hand back PSObjects wrapping other PSObjects.

        private static List<TeamsPstnGatewayInfo> GetPstnGateways(TeamsRunspaceHelper rs)
        {
            // Get-CsOnlinePSTNGateway runs without filters, so every gateway in the tenant is
            // returned and mapped.
            var cmd = new System.Management.Automation.Runspaces.Command("Get-CsOnlinePSTNGateway");
            var result = rs.ExecuteShellCommandWithException(cmd);
            var list = new List<TeamsPstnGatewayInfo>();
            foreach (var item in result)
            {
                // Each property is read by name through the Read* helpers. A property that is
                // absent or null becomes an empty string, 0 or false, so every field gets a value.
                list.Add(new TeamsPstnGatewayInfo
                {
                    Identity = ReadString(item, "Identity"),
                    SipSignalingPort = ReadInt(item, "SipSignalingPort"),
                    Enabled = ReadBool(item, "Enabled"),
                    ForwardPai = ReadBool(item, "ForwardPai"),
                    ForwardCallHistory = ReadBool(item, "ForwardCallHistory"),
                    MaxConcurrentSessions = ReadInt(item, "MaxConcurrentSessions"),
                    Fqdn = ReadString(item, "Fqdn"),
                    SendSipOptions = ReadBool(item, "SendSipOptions"),
                    MediaBypass = ReadBool(item, "MediaBypass"),
                    BypassMode = ReadString(item, "BypassMode"),
                    FailoverTimeSeconds = ReadInt(item, "FailoverTimeSeconds"),
                    FailoverResponseCodes = ReadString(item, "FailoverResponseCodes"),
                    GatewaySiteId = ReadString(item, "GatewaySiteId"),
                    PidfLoSupported = ReadBool(item, "PidfLoSupported"),
                    GenerateRingingWhileLocatingUser = ReadBool(item, "GenerateRingingWhileLocatingUser"),
                });
            }
            return list;
        }

        /// <summary>
        /// Returns the Usage list of the first object the cmdlet yields; the parameter name and
        /// value come from class members.
        /// </summary>
        private static List<string> GetGlobalPstnUsages(TeamsRunspaceHelper rs)
        {
            var cmd = new System.Management.Automation.Runspaces.Command("Get-CsOnlinePstnUsage");
            cmd.Parameters.Add(IdentityControlCategory, BackupBillingScope);
            var result = rs.ExecuteShellCommandWithException(cmd);
            // Only the first returned object is used, and a null or empty result gives an empty
            // list instead of an exception.
            var global = result?.FirstOrDefault();
            if (global == null)
                return new List<string>();

            return ReadStringList(global, "Usage");
        }

        /// <summary>
        /// Routes are listed in full; the usage and gateway properties are multi-valued, so they go
        /// through ReadStringList.
        /// </summary>
        private static List<TeamsOnlineVoiceRouteInfo> GetVoiceRoutes(TeamsRunspaceHelper rs)
        {
            var cmd = new System.Management.Automation.Runspaces.Command("Get-CsOnlineVoiceRoute");
            var result = rs.ExecuteShellCommandWithException(cmd);
            var list = new List<TeamsOnlineVoiceRouteInfo>();
            foreach (var item in result)
            {
                list.Add(new TeamsOnlineVoiceRouteInfo
                {
                    Identity = ReadString(item, "Identity"),
                    NumberPattern = ReadString(item, "NumberPattern"),
                    Priority = ReadInt(item, "Priority"),
                    OnlinePstnUsages = ReadStringList(item, "OnlinePstnUsages"),
                    OnlinePstnGatewayList = ReadStringList(item, "OnlinePstnGatewayList"),
                });
            }
            return list;
        }

        /// <summary>
        /// Policies are listed in full, keeping only Identity and the usage list that ties each
        /// policy to its routes.
        /// </summary>
        private static List<TeamsOnlineVoiceRoutingPolicyInfo> GetVoiceRoutingPolicies(TeamsRunspaceHelper rs)
        {
            var cmd = new System.Management.Automation.Runspaces.Command("Get-CsOnlineVoiceRoutingPolicy");
            var result = rs.ExecuteShellCommandWithException(cmd);
            var list = new List<TeamsOnlineVoiceRoutingPolicyInfo>();
            foreach (var item in result)
            {
                list.Add(new TeamsOnlineVoiceRoutingPolicyInfo
                {
                    Identity = ReadString(item, "Identity"),
                    OnlinePstnUsages = ReadStringList(item, "OnlinePstnUsages"),
                });
            }
            return list;
        }

        /// <summary>
        /// This is null-safe at each step: a null PSObject, a missing property or a null value all
        /// give an empty string. Otherwise it returns the unwrapped base object's ToString.
        /// </summary>
        private static string ReadString(System.Management.Automation.PSObject ps, string propertyName)
        {
            object v = Unwrap(ps?.Properties[propertyName]?.Value);
            return v == null ? string.Empty : v.ToString();
        }

        /// <summary>
        /// An int is returned as is and a long is narrowed by cast. Any other type is parsed from
        /// its text, so "25" gives 25 and "abc" gives 0.
        /// </summary>
        private static int ReadInt(System.Management.Automation.PSObject ps, string propertyName)
        {
            object v = Unwrap(ps?.Properties[propertyName]?.Value);
            if (v == null) return 0;
            if (v is int i) return i;
            if (v is long l) return (int)l;
            // A value that cannot be parsed returns 0, the same as a missing property, so callers
            // cannot tell the two apart.
            return int.TryParse(v.ToString(), out int parsed) ? parsed : 0;
        }

        /// <summary>
        /// A bool is returned as is, and other values are parsed from their text, so "True" or
        /// "false" in any case works. Anything else, such as "1", or a missing value gives false.
        /// </summary>
        private static bool ReadBool(System.Management.Automation.PSObject ps, string propertyName)
        {
            object v = Unwrap(ps?.Properties[propertyName]?.Value);
            if (v == null) return false;
            if (v is bool b) return b;
            return bool.TryParse(v.ToString(), out bool parsed) && parsed;
        }

        /// <summary>
        /// The string check comes before the IEnumerable check on purpose. A string is itself
        /// enumerable, and without this check "Unrestricted" would split into single characters
        /// instead of becoming one element.
        /// </summary>
        private static List<string> ReadStringList(System.Management.Automation.PSObject ps, string propertyName)
        {
            object v = Unwrap(ps?.Properties[propertyName]?.Value);
            if (v == null) return new List<string>();

            if (v is string s1) return new List<string> { s1 };

            // Each element of a collection is unwrapped on its own, because elements can be
            // PSObject wrappers even when the collection is not.
            if (v is IEnumerable enumerable)
            {
                var list = new List<string>();
                foreach (var e in enumerable)
                {
                    object u = Unwrap(e);
                    if (u == null) continue;
                    string s = u.ToString();
                    // Drop empty elements and bare .NET type names.
                    if (string.IsNullOrEmpty(s)) continue;
                    // Any element whose text starts with one of these prefixes is dropped,
                    // including a real value that happens to begin the same way.
                    if (s.StartsWith("Microsoft.", StringComparison.Ordinal)) continue;
                    if (s.StartsWith("Deserialized.", StringComparison.Ordinal)) continue;
                    list.Add(s);
                }
                return list;
            }

            // A non-enumerable scalar becomes a single-element list of its text; for example, the
            // int 5 gives ["5"], and empty text gives an empty list.
            string flat = v.ToString();
            return string.IsNullOrEmpty(flat) ? new List<string>() : new List<string> { flat };
        }

        /// <summary>
        /// This peels PSObject layers one at a time until the value is not a PSObject or its
        /// BaseObject is the same instance. That second stop prevents an endless loop on a PSObject
        /// that is its own base. A PSObject wrapping a PSObject wrapping "x" returns "x" after two
        /// passes.
        /// </summary>
        private static object Unwrap(object value)
        {
            while (value is System.Management.Automation.PSObject ps && !ReferenceEquals(ps.BaseObject, value))
                value = ps.BaseObject;
            return value;
        }

        /// <summary>
        /// This and the Graph methods below are thin pass-throughs: build a client for the tenant,
        /// await its method and return the result unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<TeamChannelSettings> AttachTeam(OrganizationO365Settings settings,
             string teamId, DocumentsPolicy documentsPolicy, string[] teamOwnerUserPrincipalNames)
        {
            // A null settings.TenantId makes the client factory throw ArgumentNullException before
            // any Graph call is made.
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            var settings2 = await apiClient.AttachTeam(teamId, documentsPolicy, teamOwnerUserPrincipalNames);
            return settings2;
        }

        public async System.Threading.Tasks.Task<List<TeamOwnerActionResult>> SyncTeamOwners(OrganizationO365Settings settings,
            string teamId, string[] teamOwnerUserPrincipalNames)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            var syncResult = await apiClient.SyncTeamOwners(teamId, teamOwnerUserPrincipalNames);
            return syncResult;
        }

        /// <summary>
        /// The tuple of base group id and hidden-owner results is returned as the client produces
        /// it.
        /// </summary>
        public async System.Threading.Tasks.Task<(string BaseGroupId, List<TeamOwnerActionResult> HiddenOwnerResult)> CreateTeamBaseGroup(OrganizationO365Settings settings,
            string teamBaseName, DocumentsPolicy documentsPolicy, string[] teamOwnerUserPrincipalNames)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            var result = await apiClient.CreateTeamBaseGroupAsync(teamBaseName,
                         documentsPolicy, teamOwnerUserPrincipalNames);
            return result;
        }

        /// <summary>
        /// No result is returned, so any failure reaches the caller only as an exception from the
        /// awaited client call.
        /// </summary>
        public async System.Threading.Tasks.Task HideGroupFromAddressLists(OrganizationO365Settings settings, string groupId)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            await apiClient.HideGroupFromAddressListsAsync(groupId);
        }

        /// <summary>
        /// The nullable result is passed through, so callers must handle a null
        /// TeamChannelSettings.
        /// </summary>
        public async System.Threading.Tasks.Task<TeamChannelSettings?> CreateTeamAndChannel(OrganizationO365Settings settings,
            string baseGroupId, string channelDisplayName)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            var result = await apiClient.CreateTeamAndChannelAsync(baseGroupId, channelDisplayName);
            return result;
        }


        /// <summary>
        /// The document methods from here on take drive and item ids exactly as given and leave all
        /// checks to the client.
        /// </summary>
        public async System.Threading.Tasks.Task<TeamChannelDocument[]> GetTeamsChannelDocumentsTree(
                OrganizationO365Settings settings, string driveId, string rootFolderId)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            return await apiClient.GetTeamsChannelDocumentsTree(driveId, rootFolderId);
        }

        public async System.Threading.Tasks.Task<TeamChannelDocument[]> GetTeamsChannelDocuments(
            OrganizationO365Settings settings, string driveId, string folderId)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            return await apiClient.GetTeamsChannelDocuments(driveId, folderId);
        }

        public async System.Threading.Tasks.Task<TeamChannelDocument[]> GetTeamsChannelDocumentsByDriveItemIds(
            OrganizationO365Settings settings, string driveId, string[] driveItemIds)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            return await apiClient.GetTeamsChannelDocumentsByDriveItemIds(driveId, driveItemIds);
        }

        public async System.Threading.Tasks.Task<TeamChannelDocument[]> GetTeamsChannelDocumentsByGroupedDriveItemIds(
            OrganizationO365Settings settings, string driveId, DriveItemParentGroup[] groupedDriveItemIds)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            return await apiClient.GetTeamsChannelDocumentsByGroupedDriveItemIds(driveId, groupedDriveItemIds);
        }

        public async System.Threading.Tasks.Task<TeamChannelDocumentsPaged> GetTeamsChannelDocumentsTablePaged(
        OrganizationO365Settings settings, string driveId, string folderId, DocumentsTablePagedFilter filter)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            return await apiClient.GetTeamsChannelDocumentsTablePaged(driveId, folderId, filter);
        }

        /// <summary>
        /// The whole file content arrives as one byte array, and the conflict behavior is passed on
        /// unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<TeamChannelDocument> UploadTeamsChannelDocument(OrganizationO365Settings settings,
            string driveId, string folderId, string fileName, byte[] buffer, DriveItemConflictBehavior conflictBehavior)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            TeamChannelDocument uploadedFile = await apiClient.UploadTeamsChannelDocument(driveId, folderId, fileName, buffer, conflictBehavior);
            return uploadedFile;
        }

        public async System.Threading.Tasks.Task<byte[]> DownloadTeamsChannelDocument(OrganizationO365Settings settings,
            string driveId, string fileId)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            var content = await apiClient.DownloadTeamsChannelDocument(driveId, fileId);
            return content;
        }

        public async System.Threading.Tasks.Task DeleteTeamsChannelDocument(OrganizationO365Settings settings,
            string driveId, string fileId)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            await apiClient.DeleteTeamsChannelDocument(driveId, fileId);
        }
        /// <summary>
        /// The parent folder id is passed along with the file id; the client decides how both are
        /// used for the rename.
        /// </summary>
        public async System.Threading.Tasks.Task<TeamChannelDocument> RenameTeamsChannelDocument(OrganizationO365Settings settings,
            string driveId, string parentFolderId, string fileId, string newFileName)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            var newFile = await apiClient.RenameTeamsChannelDocument(driveId, parentFolderId, fileId, newFileName);
            return newFile;
        }

        public async System.Threading.Tasks.Task<TeamChannelDocument> CreateFolder(OrganizationO365Settings settings,
            string driveId, string parentFolderId, string folderName)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            var newFolder = await apiClient.CreateFolder(driveId, parentFolderId, folderName);
            return newFolder;
        }

        /// <summary>
        /// Unlike CreateFolder, this looks a folder up by name under its parent and does not create
        /// one.
        /// </summary>
        public async System.Threading.Tasks.Task<TeamChannelDocument> GetFolder(OrganizationO365Settings settings,
                        string driveId, string parentFolderId, string folderName)
        {
            var apiClient = InitMicrosoftGraphApiClientTeamsChannels(settings.TenantId);
            return await apiClient.GetFolder(driveId, parentFolderId, folderName);
        }

        /// <summary>
        /// Every call builds a fresh client with the same application id and secret class members,
        /// changing only the tenant, so nothing is cached between calls.
        /// </summary>
        private MicrosoftGraphApiClientTeamsChannels InitMicrosoftGraphApiClientTeamsChannels(Guid? tenantId)
        {
            ArgumentNullException.ThrowIfNull(tenantId, nameof(tenantId));

            // The "D" format gives the 36-character hyphenated GUID form, and the invariant
            // culture keeps that text the same on every machine.
            var tenantIdString = tenantId.Value.ToString("D", CultureInfo.InvariantCulture);
            return new MicrosoftGraphApiClientTeamsChannels(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantIdString);
        }

        /// <summary>
        /// Shared wrapper for the CSV report methods: it logs start, resolves the tenant id through
        /// GetClientParameters, gets a reports client and runs the supplied delegate.
        /// </summary>
        private string GetUsageReportCsv(OrganizationO365Settings o365Settings, string methodName, Func<GraphRestApiClientReports, string> read)
        {
            Log.WriteStart(methodName);
            try
            {
                GetClientParameters(o365Settings, out string tenantId);
                var graphReportsClient = GetGraphReportsClient(tenantId);
                // Returning inside try still runs the finally block, so the end entry is logged on
                // success as well as on failure.
                return read(graphReportsClient);
            }
            catch (Exception ex)
            {
                Log.WriteError(methodName, ex);
                // A bare throw rethrows the same exception with its stack trace, after it has been
                // logged under the caller's method name.
                throw;
            }
            finally
            {
                Log.WriteEnd(methodName);
            }
        }

        public string GetOffice365ActiveUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            // Each report passes its own nameof, so log entries carry the public method name
            // rather than the wrapper's.
            return GetUsageReportCsv(o365Settings, nameof(GetOffice365ActiveUserDetailCsv), client => client.GetOffice365ActiveUserDetailCsv(period));
        }

        public string GetEmailActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return GetUsageReportCsv(o365Settings, nameof(GetEmailActivityUserDetailCsv), client => client.GetEmailActivityUserDetailCsv(period));
        }

        public string GetTeamsUserActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return GetUsageReportCsv(o365Settings, nameof(GetTeamsUserActivityUserDetailCsv), client => client.GetTeamsUserActivityUserDetailCsv(period));
        }

        public string GetOneDriveActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return GetUsageReportCsv(o365Settings, nameof(GetOneDriveActivityUserDetailCsv), client => client.GetOneDriveActivityUserDetailCsv(period));
        }

        public string GetSharePointActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            return GetUsageReportCsv(o365Settings, nameof(GetSharePointActivityUserDetailCsv), client => client.GetSharePointActivityUserDetailCsv(period));
        }

        public string GetOffice365ServicesUserCountsCsv(OrganizationO365Settings o365Settings, string period)
        {
            return GetUsageReportCsv(o365Settings, nameof(GetOffice365ServicesUserCountsCsv), client => client.GetOffice365ServicesUserCountsCsv(period));
        }

        public string GetMailboxUsageDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            // The public name and the reports-client method differ here (Mailbox versus
            // Mailboxes), so a search by one name will not find the other.
            return GetUsageReportCsv(o365Settings, nameof(GetMailboxUsageDetailCsv), client => client.GetMailboxesUsageDetailsCsv(period));
        }

        /// <summary>
        /// This repeats the wrapper's log-and-rethrow pattern inline because it returns a bool
        /// rather than CSV text.
        /// </summary>
        public bool GetReportNamesConcealed(OrganizationO365Settings o365Settings)
        {
            Log.WriteStart(nameof(GetReportNamesConcealed));
            try
            {
                GetClientParameters(o365Settings, out string tenantId);
                var graphReportsClient = GetGraphReportsClient(tenantId);
                var settings = graphReportsClient.GetAdminReportSettings();
                // A null settings object from the reports client is read as names not concealed,
                // returning false.
                return settings?.DisplayConcealedNames ?? false;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetReportNamesConcealed), ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(GetReportNamesConcealed));
            }
        }

        /// <summary>
        /// Failures are reported through the returned result instead of thrown; only the empty-name
        /// check returns early.
        /// </summary>
        public ResultObject SetO365UserPassword(OrganizationO365Settings settings, string userPrincipalName,
                                                string password, string azureObjectId)
        {
            Log.WriteStart(nameof(SetO365UserPassword));
            Log.WriteWarning("SetO365UserPassword userPrincipalName: {0}", userPrincipalName);
            var result = new IntResult() { IsSuccess = true };
            // Null and empty names are both rejected here, before any Graph client is created.
            if (string.IsNullOrEmpty(userPrincipalName))
            {
                // The NullReferenceException is built only for its Message text and is never
                // thrown.
                result.AddError(new NullReferenceException("userPrincipalName").Message);
                return result;
            }
            try
            {
                // The password and azureObjectId are passed on without checks, so their validation
                // is left to the Graph client.
                var graphapiclient = GetGraphApiClient(settings);
                graphapiclient.SetUserPassword(userPrincipalName, password, azureObjectId);
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(SetO365UserPassword), ex);
                // The exception is logged and then kept in the result, so callers must inspect the
                // returned ResultObject to detect failure.
                result.AddError("", ex);
            }
            finally
            {
                Log.WriteEnd(nameof(SetO365UserPassword));
            }
            return result;
        }
        

         }
}
