/*
 * An ASP.NET Core API controller whose POST actions serve the device agent, an Outlook signature
 * add-in and an RD Web Access feed handler, each gated by a JWT role. Actions take the caller's
 * identity (user name, device GUID, organization item id) from the validated token through
 * inherited members, forward the work to a back-end service reached through the injected proxy
 * provider, and shape the reply. Most device actions first resolve the organization item id and
 * pass it on as null when it is not positive. Every signature add-in action first resolves the
 * sender mailbox and answers 403 before reading any account data when access is denied. Some
 * actions turn failures into an empty or error-flagged result, while others log and rethrow so the
 * caller gets an HTTP error.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Device;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.CustomAttributes;
using TalleRex.Core.WebDavPortal.Server.Extensions;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.WebDavPortal.Controllers.Api.v2
{
    /// <summary>
    /// The fields hold injected collaborators only; nothing here stores per-request data, so the
    /// actions share no mutable state through the controller.
    /// </summary>
    public class DeviceController : BaseApi2Controller
    {
        /// <summary>
        /// Used for two things only: generating fresh API keys in GetApiKey and checking a login
        /// and password against an organization in IsUserValidForAadMigration.
        /// </summary>
        DeviceManager deviceManager;
        IProxyProvider proxyProvider;
        /// <summary>
        /// Called synchronously and wrapped in Task.Run by the RDS token and migration actions; its
        /// token setter is also handed to the RDS feed service as a callback.
        /// </summary>
        TalleRex.EnterpriseServer.Code.HostedSolution.IOrganizationController organizationController;
        /// <summary>
        /// Only passed through to the RDS feed service in GetUserRemoteApps.
        /// </summary>
        Microsoft.Extensions.Caching.Distributed.IDistributedCache distributedCache;
        /// <summary>
        /// Only used to construct the RDS feed service in GetUserRemoteApps.
        /// </summary>
        TalleRex.EnterpriseServer.Code.DnsServers.External.IExternalDnsResolver externalDnsResolver;
        /// <summary>
        /// Decides, for each signature add-in call, which Exchange account the stated sender maps
        /// to and whether the signed-in add-in user may use it.
        /// </summary>
        private TalleRex.Core.WebDavPortal.Server.Services.SignatureAddinMailboxResolver _signatureAddinMailboxResolver;
        /// <summary>
        /// Only consulted by GetUserDrivesResult to check the password sent in the request body.
        /// </summary>
        private readonly TalleRex.Core.WebDavPortal.Server.Services.ApiAuthManager _auth;

        /// <summary>
        /// Stores each dependency as given; no argument is checked here, so a missing registration
        /// surfaces only when an action uses it.
        /// </summary>
        public DeviceController(TalleRex.Core.WebDavPortal.Server.Services.ApiAuthManager auth, DeviceManager deviceManager, IProxyProvider proxyProvider, TalleRex.EnterpriseServer.Code.HostedSolution.IOrganizationController organizationController, Microsoft.Extensions.Caching.Distributed.IDistributedCache distributedCache, TalleRex.EnterpriseServer.Code.DnsServers.External.IExternalDnsResolver externalDnsResolver, TalleRex.Core.WebDavPortal.Server.Services.SignatureAddinMailboxResolver signatureAddinMailboxResolver)
        {
            this.deviceManager = deviceManager;
            this.proxyProvider = proxyProvider;
            this.organizationController = organizationController;
            this.distributedCache = distributedCache;
            this.externalDnsResolver = externalDnsResolver;
            this._signatureAddinMailboxResolver = signatureAddinMailboxResolver;
            _auth = auth;
        }

        [NotForAutopilot("not called by the current agent (it calls GetUserDrivesWithErrors)")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.User)]
        public async Task<IActionResult> GetUserDrives()
        {
            var folders = (await proxyProvider.CynedexCloudFolders.GetUserFoldersAsync(this.UserName, true));
            // Each folder is reduced to its URL and drive letter; no other folder property reaches
            // the agent.
            var foldersInfo = folders.Select(folder => new RootFolderModel
            {
                Url = folder.Url,
                DriveLetter = folder.DriveLetter
            });
            return Ok(foldersInfo);
        }

        /// <summary>
        /// Reports every outcome through the Error flags of the result instead of an HTTP status.
        /// Maintenance mode is checked first, then the token user name together with the body
        /// password, and only after both pass is the folder service called, so neither case ever
        /// touches the folders.
        /// </summary>
        [HttpPost]
        [JwtAuthorize(AgentRoles.User)]
        public async Task<TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesResult> GetUserDrivesResult([FromBody] string? password)
        {
            try
            {
                // Gate the lazy MS365 auto-placement provisioning behind the user's password,
                // so an unauthenticated caller can't trigger it and enumerate which users
                // have Personal Cloud.
                var maintenanceMode = await proxyProvider.System.GetMaintenanceModeAsync();
                // Any mode other than Off blocks the call, not just one particular maintenance
                // state.
                if (maintenanceMode != TalleRex.EnterpriseServer.Base.System.MaintenanceMode.Off)
                    return new TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesResult()
                        { Error = TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesError.MaintenanceMode };

                var userName = this.UserName;
                // An empty token user name, a null or empty password and a failed validation all
                // give the same InvalidCredentials error, so the reply does not tell the caller
                // which check failed.
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password)
                    || !await _auth.ValidateAuthenticationData(userName, password))
                    return new TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesResult()
                        { Error = TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesError.InvalidCredentials };

                // Error is a flag set combined with |=; it starts at None, so a clean read returns
                // None together with the drive list.
                var error = TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesError.None;
                TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrive[]? cloudFoldersDrives = null;
                try
                {
                    // A folder that can't be read throws here, into the error flag below;
                    // GetUserDrivesWithErrors lists such folders instead.
                    var foldersOutcome = await proxyProvider.CynedexCloudFolders.GetUserFoldersWithErrorsAsync(
                        this.UserName, true, null, throwOnError: true);
                    // Each drive id is the folder id with a "C" prefix, for example folder id 42
                    // becomes "C42"; URL and drive letter are copied unchanged.
                    cloudFoldersDrives = foldersOutcome.Folders.Select(x => new TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrive
                    {
                        DriveLetter = x.DriveLetter,
                        Url = x.Url,
                        Id = $"C{x.Id}"
                    }).ToArray();
                }
                catch
                {
                    // On a folder failure cloudFoldersDrives stays null, so the caller receives a
                    // null drive list together with the CloudFoldersError flag rather than a
                    // partial list.
                    error |= TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesError.CloudFoldersError;
                }

                return new TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesResult
                {
                    Error = error,
                    CloudFoldersDrives = cloudFoldersDrives
                };
            }
            catch (Exception ex)
            {
                // This outer catch covers the maintenance and credential lookups as well; their
                // failures are logged and reported as CloudFoldersError, the same flag as a folder
                // read failure.
                TalleRex.Base.Log.Log.WriteError(ex);
                return new TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesResult
                {
                    Error = TalleRex.EnterpriseServer.Base.StorageSpaces.UserDrivesError.CloudFoldersError
                };
            }
        }

        [NotForAutopilot("not called by the current agent")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.User)]
        public async Task<IActionResult> GetUserDrivesWithErrors(string[] mappedDrivesUrls)
        {
            // With throwOnError false, folders that cannot be read come back in the Errors list
            // next to the readable ones, and the mapped drive URLs the agent already has are
            // passed along to the service.
            var folders = (await proxyProvider.CynedexCloudFolders.GetUserFoldersWithErrorsAsync(this.UserName, true, mappedDrivesUrls, throwOnError: false));
            var foldersInfo = folders.Folders.Select(folder => new RootFolderModel
            {
                Url = folder.Url,
                DriveLetter = folder.DriveLetter
            });
            // Failed folders are reduced to the same URL and drive-letter shape as readable ones,
            // so the caller can match both lists against its mapped drives.
            var errorsInfo = folders.Errors.Select(folder => new RootFolderModel
            {
                Url = folder.Url,
                DriveLetter = folder.DriveLetter
            });
            // The anonymous object serializes with the lower-case keys folders and errors, which
            // the client must read under exactly those names.
            return Ok(new
            {
                folders = foldersInfo,
                errors = errorsInfo
            });
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<string[]> GetTrustedSites()
        {
            // The token's organization item id is passed only when positive; a zero id becomes
            // null and the settings are looked up by device GUID.
            var deviceSettings = await proxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByDeviceGuidAsync(this.DeviceGuid, this.OrgItemId > 0 ? this.OrgItemId : (int?)null);
            // A null TrustedSites list yields an empty array, so the agent always receives an
            // array of URLs and never null.
            return (deviceSettings.TrustedSites ?? new TalleRex.EnterpriseServer.Base.WindowsAgent.TrustedSite[] { }).Select(o => o.Url).ToArray();
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.UserOrApiKey)]
        public async Task<ActionResult<string>> GetApiKey()
        {
            // Starts from the token's organization item id; zero is treated as absent and triggers
            // the domain lookup below.
            int orgItemId = this.OrgItemId;

            // UPN-based fallback: used when the org item id claim is absent
            if (orgItemId == 0 && !string.IsNullOrEmpty(this.UserName))
            {
                string emailDomain = this.IsUserlessRegistration
                    ? this.UserName // userless UPN is the email domain itself
                    : this.UserName.Split('@').Last();

                // When no organization domain matches, orgItemId stays zero and the device is
                // looked up by GUID alone.
                var orgDomain = await proxyProvider.Organizations.GetOrganizationDomainByDomainAsync(emailDomain);
                if (orgDomain != null)
                    orgItemId = orgDomain.ItemId;
            }

            // Telemetry gets the resolved organization id, or null when none was found, before any
            // device lookup or creation.
            this.HttpContext.SetAgentTelemetry(this.DeviceGuid, this.UserName, orgItemId > 0 ? orgItemId : null);

            TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceInfoLiteApiKey device;
            // With a known organization the device is looked up within it; otherwise by GUID only.
            if (orgItemId > 0)
                device = await this.proxyProvider.WindowsAgent.GetDeviceLiteWithApiKeyForOrgAsync(this.DeviceGuid, orgItemId);
            else
                device = await this.proxyProvider.WindowsAgent.GetDeviceLiteWithApiKeyAsync(this.DeviceGuid);

            if (device == null)
            {
                // A device cannot be created without an organization, so an unknown device with no
                // resolvable organization gets 401 and no record is written.
                if (orgItemId == 0)
                    return Unauthorized("OrgItemId not available — cannot create device.");
                // The newly built record has no API key, so the association check below is skipped
                // and the empty-key branch generates and stores the first key.
                device = new DeviceInfoLiteApiKey
                {
                    Id = await this.proxyProvider.WindowsAgent.CreateDeviceForApiKeyAsync(this.DeviceGuid, orgItemId),
                    Guid = this.DeviceGuid,
                    ItemId = orgItemId,
                };
            }

            // Only for a user registration with an existing key: if the signed-in UPN is not among
            // the device's users (compared case-insensitively), the stored key is replaced, so an
            // unassociated user never receives the key already on record.
            if (!this.IsUserlessRegistration && !string.IsNullOrEmpty(device.ApiKey))
            {
                var users = await this.proxyProvider.WindowsAgent.GetDeviceUsersAsync(device.Id, device.ItemId);
                if (!users.Any(du => du.UserPrincipalName.Equals(this.UserName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // The replacement key is written back under the device GUID and organization
                    // before it is returned; the earlier stored value is overwritten.
                    device.ApiKey = this.deviceManager.GenerateApiKey();
                    await this.proxyProvider.WindowsAgent.SetDeviceApiKeyAsync(device.Guid, device.ApiKey, device.ItemId);
                    this.HttpContext.SetAgentTelemetry(action: "apikey_regenerated_user_not_associated");
                }
            }

            // Handles both a newly created device and a stored device with no key. After a
            // regeneration above the key is no longer empty, so one call never generates twice.
            if (string.IsNullOrEmpty(device.ApiKey))
            {
                device.ApiKey = this.deviceManager.GenerateApiKey();
                await this.proxyProvider.WindowsAgent.SetDeviceApiKeyAsync(device.Guid, device.ApiKey, device.ItemId);
                this.HttpContext.SetAgentTelemetry(action: "apikey_generated");
            }

            // The key is returned as the plain string body of the response.
            return device.ApiKey;
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.Base.AgentResult> AdSync(TalleRex.EnterpriseServer.Base.WindowsAgent.Base.AdSyncModel model)
        {
            // Only a device not marked deleted counts; a missing device throws outside the try
            // below, so the agent gets an HTTP error rather than an AgentResult.
            var device = await this.proxyProvider.WindowsAgent.GetDeviceLiteAsync(this.DeviceGuid, deleted: false);
            if (device == null)
                throw new Exception($"Device {this.DeviceGuid} not found.");

            // Error stays unset on success, which is how the agent tells success from failure.
            var result = new TalleRex.EnterpriseServer.Base.WindowsAgent.Base.AgentResult();
            try
            {
                // Mapping and the update both run inside the try, so any failure, including one
                // while mapping users, is logged and returned as the message in Error instead of
                // failing the request.
                await this.proxyProvider.WindowsAgent.UpdateRemoteAdUsersAsync(device.Id, model.Users.Select(MapAdSyncToOrgUser).ToArray());
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError(ex);
                result.Error = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Copies the synced directory fields one by one into an organization user; the Manager is
        /// mapped recursively, so the result nests as deep as the manager chain, and a null manager
        /// stays null.
        /// </summary>
        public static TalleRex.Providers.Base.HostedSolution.OrganizationUser MapAdSyncToOrgUser(TalleRex.EnterpriseServer.Base.WindowsAgent.Base.AdSyncUser user)
        {
            return new TalleRex.Providers.Base.HostedSolution.OrganizationUser()
            {
                FirstName = user.FirstName,
                LastName = user.LastName,
                DisplayName = user.DisplayName,
                Initials = user.Initials,
                JobTitle = user.JobTitle,
                Company = user.Company,
                Department = user.Department,
                Office = user.Office,
                BusinessPhone = user.BusinessPhone,
                Fax = user.Fax,
                HomePhone = user.HomePhone,
                MobilePhone = user.MobilePhone,
                Pager = user.Pager,
                WebPage = user.WebPage,
                Address = user.Address,
                City = user.City,
                State = user.State,
                Zip = user.Zip,
                Country = user.Country,
                Notes = user.Notes,
                ExternalEmail = user.ExternalEmail,
                Disabled = user.Disabled,
                Manager = user.Manager == null ? null : MapAdSyncToOrgUser(user.Manager),
                SamAccountName = user.SamAccountName,
                DistinguishedName = user.DistinguishedName,
                Locked = user.Locked,
                UserPrincipalName = user.UserPrincipalName,
                UserMustChangePassword = user.UserMustChangePassword,
                PasswordNeverExpires = user.PasswordNeverExpires,
                AccountName = user.AccountName
            };
        }

        /// <summary>
        /// Finds the not-deleted Exchange account of the token user, reads its signature settings
        /// and returns the HTML of the default signature; the reply signature is never used here.
        /// </summary>
        [HttpPost]
        [JwtAuthorize(AgentRoles.User)]
        public async Task<string> GetEmailSignatureHtml()
        {
            var exchangeAccount = await proxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountAsync(this.UserName);
            var setting = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(exchangeAccount.AccountID, exchangeAccount.ItemID);
            var emailsignature = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureHtmlAsync(exchangeAccount.AccountID, exchangeAccount.ItemID, setting.SignatureId);
            return emailsignature;
        }

        /// <summary>
        /// Same path as the HTML action but returns the plain-text form of the default signature.
        /// </summary>
        [HttpPost]
        [JwtAuthorize(AgentRoles.User)]
        public async Task<string> GetEmailSignatureText()
        {
            var exchangeAccount = await proxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountAsync(this.UserName);
            var setting = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(exchangeAccount.AccountID, exchangeAccount.ItemID);
            var emailsignature = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureTextAsync(exchangeAccount.AccountID, exchangeAccount.ItemID, setting.SignatureId);
            return emailsignature;
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task RemoveMe()
        {
            // Autopilot removal runs first and any failure is only logged, so the IoT hub removal
            // below still runs; a failure of the hub removal is not caught and reaches the agent.
            try { await proxyProvider.MicrosoftOnline.DeleteAutopilotDeviceAsync(this.DeviceGuid); }
            catch (Exception ex) { TalleRex.Base.Log.Log.WriteError(ex); }

            // The organization id is resolved only after the Autopilot step and sent as null when
            // not positive.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            await proxyProvider.WindowsAgent.RemoveDeviceFromAzureIoTHubAsync(this.DeviceGuid, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceRenamedResult> DeviceRenamed([FromBody] string newName)
        {
            // The new name comes from the body; the device itself is identified only by the
            // token's GUID.
            int itemId = await ResolveOrgItemIdAsync(proxyProvider);
            return await proxyProvider.WindowsAgent.DeviceRenamedAsync(this.DeviceGuid, newName, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task SetUpdateInProcess([FromBody] bool value)
        {
            // The update flag from the body is stored for the token's device within its resolved
            // organization.
            int itemId = await ResolveOrgItemIdAsync(proxyProvider);
            await proxyProvider.WindowsAgent.SetUpdateInProcessAsync(this.DeviceGuid, value, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task SendLogs()
        {
            try
            {
                // Only the first uploaded form file is read; it is buffered whole in memory, sized
                // from its reported length.
                var files = this.HttpContext.Request.Form.Files;
                var file = files[0];
                byte[] bytes;
                using (var fileStream = file.OpenReadStream())
                {
                    bytes = new byte[file.Length];
                    // ReadExactlyAsync fills the buffer completely or throws when the stream ends
                    // early, so a truncated upload fails instead of sending a partly zero buffer.
                    await fileStream.ReadExactlyAsync(bytes);
                }

                // The organization is resolved after the upload is read, so a read failure stops
                // the call before any back-end lookup.
                var itemId = await ResolveOrgItemIdAsync(proxyProvider);
                // The optional request GUID from the headers is forwarded so the log mail can be
                // tied to an earlier request; null when no header holds one.
                await proxyProvider.WindowsAgent.SendLogsEmailAsync(this.DeviceGuid, bytes, MailRequestGuidOf(this.HttpContext.Request), itemId > 0 ? itemId : null);
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown, so the agent sees an HTTP error.
                TalleRex.Base.Log.Log.WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Checks the MailRequestGuid header, then Email, and returns the first that parses as a
        /// non-empty GUID. A missing header gives an empty string that fails to parse, so with
        /// neither header present the result is null; an unparsable first header falls through to
        /// the second.
        /// </summary>
        internal static Guid? MailRequestGuidOf(HttpRequest request)
        {
            foreach (var headerName in new[] { "MailRequestGuid", "Email" })
                if (Guid.TryParse(request.Headers[headerName].ToString(), out var guid) && guid != Guid.Empty)
                    return guid;
            return null;
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticBundleUploadTicket> BeginDiagnosticBundleUpload(
            [FromBody] TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticBundleUploadBeginRequest? request)
        {
            // The begin request may be null and is forwarded as is; the returned ticket describes
            // the upload the agent should perform.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            return await proxyProvider.WindowsAgent.BeginDiagnosticBundleUploadAsync(this.DeviceGuid, request, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<bool> CompleteDiagnosticBundleUpload(
            [FromBody] TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticBundleUploadCompleteRequest? request)
        {
            // Unlike the begin step, completion passes no organization id, only the token's device
            // GUID and the request.
            return await proxyProvider.WindowsAgent.CompleteDiagnosticBundleUploadAsync(this.DeviceGuid, request);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task ReportDiagnosticBundleProgress(
            [FromBody] TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticBundleProgressRequest? request)
        {
            // Progress reports are forwarded for the token's device with no organization id.
            await proxyProvider.WindowsAgent.ReportDiagnosticBundleProgressAsync(this.DeviceGuid, request);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task AbandonDiagnosticBundleUpload(
            [FromBody] TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosticBundleUploadAbandonRequest? request)
        {
            // Only the bundle GUID and the reason from the request are forwarded.
            await proxyProvider.WindowsAgent.AbandonDiagnosticBundleUploadAsync(
                this.DeviceGuid, request.BundleGuid, request.Reason);
        }

        [NotForAutopilot("not called by the current agent (it sends DEX events through Azure IoT)")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public Task ReportDeviceDexEvents([FromBody] TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceDexEventReport? report)
        {
            // Deliberate no-op: nothing is persisted or exported.
            return Task.CompletedTask;
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<DeviceInfo_Ip> GetIp()
        {
            // The log collects a trace of each step and is returned to the agent in result.Log, so
            // diagnosis is possible from the client side.
            var log = new TalleRex.Providers.Base.Common.ExternalLog();
            var result = new DeviceInfo_Ip();

            try
            {
                // This is the connection's remote address as the hosting pipeline reports it; null
                // is logged as "<null>".
                var remoteIp = this.HttpContext.Connection.RemoteIpAddress;
                var ipAddressString = remoteIp?.ToString();
                log.Info("HttpContext.Connection.RemoteIpAddress = " + (ipAddressString ?? "<null>"));

                // The string form is parsed again so that both the null and the unparsable case
                // fall to the "not parsed" branch.
                if (ipAddressString != null
                    && System.Net.IPAddress.TryParse(ipAddressString, out var ipAddress))
                {
                    log.Info($"AddressFamily={ipAddress.AddressFamily}");

                    if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        try
                        {
                            // Resolves the address through DNS and takes the first IPv4 entry of
                            // the host's address list as the external IPv4; when there is none,
                            // ExternalIp stays null.
                            var hostEntry = await System.Net.Dns.GetHostEntryAsync(ipAddress);
                            log.Info("AddressList: " +
                                string.Join(", ", hostEntry.AddressList.Select(x =>
                                    $"{x.ToString()} ({x.AddressFamily})")));

                            result.ExternalIp = hostEntry.AddressList
                                .FirstOrDefault(x => x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                ?.ToString();
                        }
                        catch (Exception ex)
                        {
                            // A lookup failure is only logged; ExternalIp stays null while the
                            // IPv6 address is still set below.
                            log.Error("Determing ExternalIp error: " + ex?.ToString());
                        }

                        // For an IPv6 peer the raw address is always returned as ExternalIpV6,
                        // whether or not an IPv4 was found.
                        result.ExternalIpV6 = ipAddressString;
                    }
                    else
                    {
                        // For an IPv4 peer only ExternalIp is set and ExternalIpV6 stays empty.
                        result.ExternalIp = ipAddressString;
                    }
                }
                else
                {
                    log.Info("IP was not parsed");
                }
            }
            catch (Exception ex)
            {
                // Any other failure is logged and the partly filled result is still returned
                // rather than an HTTP error.
                log.Error(ex.ToString());
            }

            // The trace is attached on every path, including failures.
            result.Log = log.ToString();
            return result;
        }

        // Audit + refuse an Outlook add-in call whose stamped sender mailbox the signed-in UPN may not use.
        private ObjectResult SignatureAddinMailboxDenied(
            TalleRex.Core.WebDavPortal.Server.Services.SignatureAddinMailbox mailbox, string? sender,
            [System.Runtime.CompilerServices.CallerMemberName] string action = "")
        {
            // The add-in UPN claim may be absent, in which case the audit text shows an empty
            // name.
            var upn = this.User.FindFirst("signature_addin_upn")?.Value;
            // The action name is filled in by CallerMemberName, e.g. "GetEmailSignature", so the
            // audit record shows which endpoint refused the mailbox.
            SignatureAddinAudit.Write(this.HttpContext, AuditLogSeverity.Warning, "SignatureAddinMailboxDenied",
                $"{action}: {upn} may not use the mailbox {sender}: {mailbox.Denial}.");
            // The caller gets a fixed 403 text; the denial reason is written only to the audit
            // log.
            return StatusCode(403, "The signature add-in may not use this mailbox");
        }

        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.SignatureAddin)]
        public async Task<IActionResult> GetEmailSignature(TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureAddinRequest request)
        {
            // Resolve the sender -> the Exchange account whose signature Outlook wants. The mailbox is
            // declared in the request, but the caller must be allowed to use it; a denied mailbox
            // gets a 403.
            var mailbox = await this._signatureAddinMailboxResolver.ResolveAsync(this.User, request.Sender);
            // Access is checked before the account is read, so a denied mailbox never reaches the
            // Exchange calls.
            if (mailbox.Access == SignatureAddinMailboxAccess.Denied)
                return this.SignatureAddinMailboxDenied(mailbox, request.Sender);

            // An allowed mailbox may still have no account; the caller then gets an empty
            // signature with status 200.
            var exchangeAccount = mailbox.Account;
            if (exchangeAccount == null)
                return Ok(string.Empty);

            // Settings may be missing for an account, which also yields an empty signature rather
            // than an error.
            var emailSignatureSettings = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(exchangeAccount.AccountID, exchangeAccount.ItemID);
            if (emailSignatureSettings == null)
                return Ok(string.Empty);

            // A ComposeType of "reply" in any letter case picks the reply signature; any other
            // value, e.g. "newMail", picks the default signature.
            var signatureId = request.ComposeType.Equals("reply", StringComparison.InvariantCultureIgnoreCase)
                ? emailSignatureSettings.ReplySignatureId
                : emailSignatureSettings.SignatureId;

            string emailSignature;
            // A CoercionType of "html" in any letter case returns HTML; every other value returns
            // plain text. A null signature from the service becomes an empty string.
            if (request.CoercionType.Equals("html", StringComparison.InvariantCultureIgnoreCase))
            {
                var emailsignature = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureHtmlAsync(exchangeAccount.AccountID, exchangeAccount.ItemID, signatureId);
                emailSignature = emailsignature ?? string.Empty;
            }
            else
            {
                var emailsignature = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureTextAsync(exchangeAccount.AccountID, exchangeAccount.ItemID, signatureId);
                emailSignature = emailsignature ?? string.Empty;
            }

            return Ok(emailSignature);
        }

        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.SignatureAddin)]
        public async Task<IActionResult> GetEmailSignatureInfo(TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureAddinRequest request)
        {
            // Same mailbox resolution and 403 refusal as GetEmailSignature.
            var mailbox = await this._signatureAddinMailboxResolver.ResolveAsync(this.User, request.Sender);
            if (mailbox.Access == SignatureAddinMailboxAccess.Denied)
                return this.SignatureAddinMailboxDenied(mailbox, request.Sender);

            var exchangeAccount = mailbox.Account;
            // This default response is what is returned when the settings are missing.
            var response = new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureAddinResponse();

            // With no account the caller is told to block local signatures, unlike the
            // missing-settings case, which returns the defaults.
            if (exchangeAccount == null)
                return Ok(new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureAddinResponse { BlockLocalSignatures = true });

            var emailSignatureSettings = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(exchangeAccount.AccountID, exchangeAccount.ItemID);
            // Missing settings return the default response with no content and no enabled flag.
            if (emailSignatureSettings == null)
                return Ok(response);

            var signatureId = request.ComposeType.Equals("reply", StringComparison.InvariantCultureIgnoreCase)
                ? emailSignatureSettings.ReplySignatureId
                : emailSignatureSettings.SignatureId;
            // Copied before the id check, so the block setting is reported even when no signature
            // is selected.
            response.BlockLocalSignatures = emailSignatureSettings.BlockLocalSignatures;

            // A zero or negative signature id means none is selected: the response carries only
            // the block setting, with no content and SignatureEnabled left unset.
            if (signatureId <= 0)
                return Ok(response);

            // Same HTML or text choice as GetEmailSignature, with a null service result turned
            // into an empty string.
            response.SignatureContent = request.CoercionType.Equals("html", StringComparison.InvariantCultureIgnoreCase)
                ? (await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureHtmlAsync(exchangeAccount.AccountID, exchangeAccount.ItemID, signatureId)) ?? string.Empty
                : (await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureTextAsync(exchangeAccount.AccountID, exchangeAccount.ItemID, signatureId)) ?? string.Empty;
            // SignatureEnabled is set only on this path, after content was fetched.
            response.SignatureEnabled = true;

            return Ok(response);
        }

        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.SignatureAddin)]
        public async Task<IActionResult> GetEmailSignatures(TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignaturesAddinRequest request)
        {
            // Same mailbox resolution and 403 refusal as the other add-in actions.
            var mailbox = await this._signatureAddinMailboxResolver.ResolveAsync(this.User, request.Sender);
            if (mailbox.Access == SignatureAddinMailboxAccess.Denied)
                return this.SignatureAddinMailboxDenied(mailbox, request.Sender);

            var exchangeAccount = mailbox.Account;
            // No account gives an empty list response rather than an error.
            if (exchangeAccount == null)
                return Ok(new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignaturesAddinResponse());

            // The request's IsPersonal flag is passed to the lookup to choose which of the
            // account's signatures are listed; there is no paging, so Total is the full array
            // length.
            var emailSignatures = await proxyProvider.Organizations.GetEmailSignaturesByAccountIdAsync(exchangeAccount.ItemID, exchangeAccount.AccountID, request.IsPersonal);
            // Each entry carries id, name and HTML only; SignatureContent is always the HTML form
            // here.
            return Ok(new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignaturesAddinResponse
            {
                Total = emailSignatures.Length,
                Signatures = emailSignatures.Select(signature => new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureAddinInfo
                {
                    SignatureId = signature.ID,
                    SignatureName = signature.Name,
                    SignatureContent = signature.Html,
                }).ToArray()
            });
        }

        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.SignatureAddin)]
        public async Task<IActionResult> GetSignatureSettings(TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignaturesAddinRequest request)
        {
            // Same mailbox resolution and 403 refusal as the other add-in actions.
            var mailbox = await this._signatureAddinMailboxResolver.ResolveAsync(this.User, request.Sender);
            if (mailbox.Access == SignatureAddinMailboxAccess.Denied)
                return this.SignatureAddinMailboxDenied(mailbox, request.Sender);

            var exchangeAccount = mailbox.Account;
            // Both a missing account and missing settings give a default settings response with
            // status 200.
            if (exchangeAccount == null)
                return Ok(new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureSettingsResponse());

            var emailSignatureSettings = await proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(exchangeAccount.AccountID, exchangeAccount.ItemID);
            if (emailSignatureSettings == null)
                return Ok(new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureSettingsResponse());

            // A null AutoSignatureEnabled is reported as false; the other values are copied from
            // the stored settings unchanged.
            return Ok(new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureSettingsResponse
            {
                AutoSignature = emailSignatureSettings.AutoSignatureEnabled.GetValueOrDefault(),
                BlockLocalSignatures = emailSignatureSettings.BlockLocalSignatures,
                ReplySignatureId = emailSignatureSettings.ReplySignatureId,
                SignatureId = emailSignatureSettings.SignatureId
            });
        }

        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.SignatureAddin)]
        public async Task<IActionResult> GetAllEmailSignatures(TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignaturesAddinRequest request)
        {
            // Same mailbox resolution and 403 refusal as the other add-in actions.
            var mailbox = await this._signatureAddinMailboxResolver.ResolveAsync(this.User, request.Sender);
            if (mailbox.Access == SignatureAddinMailboxAccess.Denied)
                return this.SignatureAddinMailboxDenied(mailbox, request.Sender);

            var exchangeAccount = mailbox.Account;
            if (exchangeAccount == null)
                return Ok(new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignaturesAddinResponse());

            // Unlike GetEmailSignatures, this lookup takes no IsPersonal flag, so the request's
            // flag has no effect here.
            var emailSignatures = await proxyProvider.Organizations.GetAllEmailSignaturesByAccountIdAsync(exchangeAccount.ItemID, exchangeAccount.AccountID);
            return Ok(new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignaturesAddinResponse
            {
                Total = emailSignatures.Length,
                Signatures = emailSignatures.Select(signature => new TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureAddinInfo
                {
                    SignatureId = signature.ID,
                    SignatureName = signature.Name,
                    SignatureContent = signature.Html,
                }).ToArray()
            });
        }

        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.SignatureAddin)]
        public async Task<IActionResult> SetDefaultSignature(TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SetDefaultSignatureRequest request)
        {
            // Same mailbox resolution and 403 refusal as the other add-in actions.
            var mailbox = await this._signatureAddinMailboxResolver.ResolveAsync(this.User, request.Sender);
            if (mailbox.Access == SignatureAddinMailboxAccess.Denied)
                return this.SignatureAddinMailboxDenied(mailbox, request.Sender);

            var exchangeAccount = mailbox.Account;
            // Unlike the read actions, a write with no account answers 400 rather than an empty
            // 200.
            if (exchangeAccount == null)
                return BadRequest("Exchange account was not found");

            // Argument order here is account id, signature id, then organization item id, which
            // differs from the read calls that take the item id second.
            await proxyProvider.ExchangeServer.SetExchangeAccountDefaultSignatureAsync(exchangeAccount.AccountID, request.SignatureId, exchangeAccount.ItemID);
            return Ok();
        }

        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.SignatureAddin)]
        public async Task<IActionResult> SetReplyDefaultSignature(TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SetDefaultSignatureRequest request)
        {
            // Same mailbox resolution and 403 refusal as the other add-in actions.
            var mailbox = await this._signatureAddinMailboxResolver.ResolveAsync(this.User, request.Sender);
            if (mailbox.Access == SignatureAddinMailboxAccess.Denied)
                return this.SignatureAddinMailboxDenied(mailbox, request.Sender);

            var exchangeAccount = mailbox.Account;
            // No account answers 400, as in SetDefaultSignature.
            if (exchangeAccount == null)
                return BadRequest("Exchange account was not found");

            // Sets the reply signature, with the same argument order as the default-signature
            // write.
            await proxyProvider.ExchangeServer.SetExchangeAccountReplySignatureAsync(exchangeAccount.AccountID, request.SignatureId, exchangeAccount.ItemID);
            return Ok();
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public TalleRex.EnterpriseServer.Base.WindowsAgent.DataCollectionRuleAssociation AssociateDataCollectionRule()
        {
            // Returns a newly constructed association without calling any service or reading the
            // device.
            return new TalleRex.EnterpriseServer.Base.WindowsAgent.DataCollectionRuleAssociation();
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public void RemoveDataCollectionRuleAssociation(RemoveRuleAssociationRequest request)
        {
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<string> SyncDevceWithWindowsAutopilot()
        {
            // The organization id is sent as null when not positive; the service's reply string is
            // returned to the agent unchanged.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            return await proxyProvider.MicrosoftOnline.SyncDeviceWithWindowsAutopilotAsync(this.DeviceGuid, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<byte[]> GenerateJoinAadPackage()
        {
            // The package bytes are returned as the response body; with the default JSON
            // serializer a byte array is written as a base64 string.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            return await proxyProvider.WindowsAgent.GenerateJoinAadPackageAsync(this.DeviceGuid, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task CleanupSourceTenantDevice()
        {
            // Forwards the cleanup for the token's device, with the organization id as null when
            // not positive.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            await proxyProvider.WindowsAgent.CleanupSourceTenantDeviceAsync(this.DeviceGuid, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task OffboardMdeDevice()
        {
            // Forwards the offboarding for the token's device, with the organization id as null
            // when not positive.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            await proxyProvider.WindowsAgent.OffboardMdeDeviceAsync(this.DeviceGuid, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<bool> IsDeviceAutopilotRegistered()
        {
            // The registration check runs for the token's device within its resolved organization.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            return await proxyProvider.WindowsAgent.IsDeviceAutopilotRegisteredAsync(this.DeviceGuid, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.Base.CloudUpdateRingConfirmation> ConfirmCloudUpdateRing()
        {
            // The service's confirmation object is returned to the agent unchanged.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            return await proxyProvider.WindowsAgent.ConfirmCloudUpdateRingAsync(this.DeviceGuid, itemId > 0 ? itemId : null);
        }

        [NotForAutopilot("not called by the current agent")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task SetupTargetTenantDevice()
        {
            // Forwards the target-tenant setup for the token's device, with the organization id as
            // null when not positive.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            await proxyProvider.WindowsAgent.SetupTargetTenantDeviceAsync(this.DeviceGuid, itemId > 0 ? itemId : null);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.ApiKey)]
        public async Task SetAzureAdMigrationStatus(TalleRex.Core.WebDavPortal.Server.ApiModel.Device.SetAzureAdMigrationStatusRequest request)
        {
            // Status and description come from the body; the device and organization come from the
            // token.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            await proxyProvider.WindowsAgent.SetAzureAdMigrationStatusAsync(
                this.DeviceGuid,
                request.Status,
                request.Description,
                itemId > 0 ? itemId : null
            );
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.UserOrApiKey)]
        public async Task<bool> IsUserValidForAadMigration(TalleRex.Core.WebDavPortal.Server.ApiModel.Auth.AccountModel model)
        {
            // The organization used for the checks below is the device's own, read from the
            // not-deleted device record, not one taken from the request.
            var device = await this.proxyProvider.WindowsAgent.GetDeviceLiteAsync(this.DeviceGuid, deleted: false);

            var validCredentials = await this.deviceManager.ValidateCredentials(
                model.Login,
                model.Password,
                device.ItemId
            );

            // Bad credentials return false without the domain check, so the caller cannot tell a
            // wrong password from a non-O365 account.
            if (!validCredentials)
                return false;

            // Valid credentials alone are not enough; the result is true only when the login also
            // uses the organization's O365 domain.
            var useO365Domain = await this.proxyProvider.MicrosoftOnline.IsAccountUseO365DomainAsync(
                device.ItemId,
                model.Login
            );

            return useO365Domain;
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.UserOrApiKey)]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DeviceProblemReportResult> ReportDeviceProblem([FromBody] TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DeviceProblemReport? report)
        {
            // The organization is resolved from the caller's token before any report is sent.
            var itemId = await ResolveOrgItemIdAsync(proxyProvider);
            // Identity comes only from the validated token (never the body): the signed-in UPN for a
            // regular device, or none for a userless one.
            var user = this.UserName != null && this.UserName.Contains('@') ? this.UserName : null;

            // The log line shows "(userless)" when no UPN-shaped user name is present.
            TalleRex.Base.Log.Log.WriteInfo($"ReportDeviceProblem: device {this.DeviceGuid}, org {itemId}, reporter {user ?? "(userless)"}");

            // Without an organization no service call is made; the agent gets a result with a
            // user-facing message and status 200.
            if (itemId <= 0)
                return new TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DeviceProblemReportResult
                {
                    Message = "This computer is not registered with your organization, so the report could not be sent. Please use Get Help."
                };

            // A null report is forwarded with a null description, not rejected.
            return await proxyProvider.WindowsAgent.ReportDeviceProblemAsync(this.DeviceGuid, itemId, user, report?.Description);
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.User)]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps.UserRemoteAppsResult> GetUserRemoteApps([FromBody] TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps.GetUserRemoteAppsRequest? request = null)
        {
            try
            {
                // Logs the token user and registration type before any lookup.
                TalleRex.Base.Log.Log.WriteInfo($"GetUserRemoteApps: UserName={this.UserName}, IsUserless={this.IsUserlessRegistration}");


                // The account is found by the token user name; none means the user gets an empty
                // app list, not an error.
                var exchangeAccount = await proxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountAsync(this.UserName);
                if (exchangeAccount == null)
                {
                    TalleRex.Base.Log.Log.WriteWarning("GetUserRemoteApps: Exchange account not found for '" + this.UserName + "'");
                    return new TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps.UserRemoteAppsResult();
                }

                TalleRex.Base.Log.Log.WriteInfo($"GetUserRemoteApps: Found exchange account ID={exchangeAccount.AccountID} for '{this.UserName}'");

                // A new feed service is built per call with the DNS resolver; it receives the
                // account id, the user name, a callback that stores a token hash for the account
                // through the organization controller, the shared distributed cache and the
                // optional request.
                var result = await new TalleRex.Core.WebDavPortal.Server.Services.RdsFeedService(externalDnsResolver).GetUserRemoteAppsFromFeedAsync(
                    exchangeAccount.AccountID,
                    this.UserName,
                    (accountId, hash) => this.organizationController.SetExchangeAccountsRdsToken(accountId, hash),
                    this.distributedCache,
                    request);

                // A null result or null app list is logged as 0 apps, and the result is returned
                // as is.
                TalleRex.Base.Log.Log.WriteInfo($"GetUserRemoteApps: RdsFeedService returned {result?.Apps?.Count ?? 0} apps");

                return result;
            }
            catch (Exception ex)
            {
                // Any failure is logged with the user name and turned into an empty result, so the
                // agent sees no apps instead of an HTTP error.
                TalleRex.Base.Log.Log.WriteError("GetUserRemoteApps failed for '" + this.UserName + "'", ex);
                return new TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps.UserRemoteAppsResult();
            }
        }

        [NotForAutopilot("the RD Web Access feed login handler (TalleRex.WebDavPortal.RDWAWebFeedLoginHandler)")]
        [HttpPost]
        [JwtAuthorize(AgentRoles.UserOrApiKey)]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps.ValidateRdsTokenResult> ValidateRdsToken([FromBody] TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps.ValidateRdsTokenRequest request)
        {
            // The login comes from the body, but the organization comes from the token.
            TalleRex.Base.Log.Log.WriteInfo($"ValidateRdsToken: Login={request.Login}, OrgItemId={this.OrgItemId}");

            // Task.Run moves the synchronous validation off the request thread; the organization
            // check uses the token's id, not a value from the body.
            return await Task.Run(() => organizationController.ValidateRdsToken(request.Login, request.TokenHash, OrgItemId));
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.UserOrApiKey)]
        public async Task<string> GetMigrationDestinationUpn([FromBody] string currentUserName)
        {
            try
            {
                // The user name comes from the request body, not the token, which is why the
                // organization check below is needed.
                TalleRex.Base.Log.Log.WriteInfo($"GetMigrationDestinationUpn: UserName={currentUserName}, IsUserless={this.IsUserlessRegistration}");


                // An unknown account returns an empty string, the same answer as a refusal.
                var exchangeAccount = await proxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountAsync(currentUserName);
                if (exchangeAccount == null)
                {
                    TalleRex.Base.Log.Log.WriteWarning("GetMigrationDestinationUpn: Exchange account not found for '" + currentUserName + "'");
                    return "";
                }

                // Only answer for a user of the agent's own organization — never for an arbitrary UPN.
                var callerOrgItemId = await ResolveOrgItemIdAsync(proxyProvider);
                // Both the caller's organization and the account's must match: e.g. caller 12 with
                // an account in 12 passes; an account in 40, or a caller resolving to 0, is
                // refused.
                if (callerOrgItemId <= 0 || exchangeAccount.ItemID != callerOrgItemId)
                {
                    TalleRex.Base.Log.Log.WriteWarning(
                        $"GetMigrationDestinationUpn: refused, '{currentUserName}' is not in the caller's organization (item {callerOrgItemId}), device {this.DeviceGuid}");
                    return "";
                }

                TalleRex.Base.Log.Log.WriteInfo($"GetMigrationDestinationUpn: Found exchange account ID={exchangeAccount.AccountID} for '{currentUserName}'");

                // Task.Run moves the synchronous lookup off the request thread.
                var upnResult = await Task.Run(() => this.organizationController.GetMigrationDestinationUpn(exchangeAccount.AccountID));
                TalleRex.Base.Log.Log.WriteInfo("GetMigrationDestinationUpn: returned upn '" + upnResult + "'");
                return upnResult;
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("GetMigrationDestinationUpn failed for '" + currentUserName + "'", ex);
                // Every failure returns an empty string, so the agent cannot tell an error from a
                // refusal or a missing account.
                return "";
            }
        }

        [HttpPost]
        [JwtAuthorize(AgentRoles.UserOrApiKey)]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceUserlessCredentials> GetMigrationDestinationUserlessKey([FromBody] string newUserName)
        {
            try
            {
                // The user name comes from the body; the organization checks below rely on the
                // token only.
                TalleRex.Base.Log.Log.WriteInfo($"GetMigrationDestinationUserlessKey: UserName={newUserName}, IsUserless={this.IsUserlessRegistration}");


                // An unknown account throws; the catch below logs and rethrows it, so the agent
                // gets an HTTP error.
                var exchangeAccount = await proxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountAsync(newUserName);
                if (exchangeAccount == null)
                    throw new InvalidOperationException("GetMigrationDestinationUserlessKey: Exchange account not found for '" + newUserName + "'");

                TalleRex.Base.Log.Log.WriteInfo($"GetMigrationDestinationUserlessKey: Found exchange account ID={exchangeAccount.AccountID} for '{newUserName}' (org item id {exchangeAccount.ItemID})");

                // Only hand out a key the caller may already have: the userless key of its own
                // organization, otherwise a key of a migration destination of its own organization.
                // Never an arbitrary organization's key.
                var callerOrgItemId = await this.ResolveOrgItemIdAsync(this.proxyProvider);
                // The destination check runs only when the organizations differ: e.g. caller 12
                // with an account in 12 passes at once, while an account in 40 passes only if it
                // is a migration destination of 12; a caller resolving to 0 is always refused.
                if (callerOrgItemId <= 0 || (exchangeAccount.ItemID != callerOrgItemId
                    && !await Task.Run(() => this.organizationController.IsMigrationDestinationOfOrganization(callerOrgItemId, exchangeAccount.AccountID))))
                {
                    TalleRex.Base.Log.Log.WriteWarning(
                        $"GetMigrationDestinationUserlessKey: refused, '{newUserName}' (org item {exchangeAccount.ItemID}) is not in the caller's organization (item {callerOrgItemId}) and is not a migration destination of it, device {this.DeviceGuid}");
                    throw new TalleRex.Base.Access.ForbiddenAccessException(
                        "The userless key of that organization is not available to this device.");
                }

                // The userless values of the user's organization
                var result = await this.proxyProvider.WindowsAgent.GetUserlessKeyAsync(exchangeAccount.ItemID);

                // An organization without stored userless values throws rather than returning
                // null.
                if (result == null)
                    throw new InvalidOperationException($"GetMigrationDestinationUserlessKey: Userless key not found for org ItemId={exchangeAccount.ItemID}");

                // Only the domain name of the key is logged, not the key values.
                TalleRex.Base.Log.Log.WriteInfo("GetMigrationDestinationUserlessKey: returned userless key for domain '" + result.DomainName + "'");

                return result;
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("GetMigrationDestinationUserlessKey failed for '" + newUserName + "'", ex);
                // Every failure, the access refusal included, is logged and rethrown with its
                // stack, so the agent sees an HTTP error.
                throw;
            }
        }
    }
}
