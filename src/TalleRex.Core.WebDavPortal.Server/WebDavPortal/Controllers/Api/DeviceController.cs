/*
 * Serves the HTTP endpoints that a device agent calls: heartbeats, command acknowledgement,
 * settings and policy reads, API key issue, AD user sync, log upload, address lookup and rename.
 * Nearly every action first builds or receives an AgentAccount and passes it to an
 * AuthenticationService check. It then reads or writes through the ProxyProvider services
 * (WindowsAgent, ExchangeServer, Organizations) or the injected DeviceManager, and returns what
 * they give. Several reads look up organization device settings by login and device type when the
 * device guid is empty, and by device guid otherwise. Beyond its injected services, the controller
 * keeps no state between requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Commands;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Core.WebDavPortal.Server.Common;

namespace TalleRex.WebDavPortal.Controllers.Api
{
    /// <summary>
    /// Zero duration with NoStore marks each response as not to be stored by clients or proxies,
    /// which matters for per-device answers such as API keys and settings.
    /// </summary>
    [ResponseCache(Duration = 0, NoStore = true)]
    public class DeviceController : TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base.BaseApiController
    {
        /// <summary>
        /// Handed as the item argument to every settings lookup by device guid in this class; it
        /// stays null.
        /// </summary>
        private static readonly int? DeviceOwnItem = null;

        private const string RemoteAppFolderSettingName = "RemoteApp Folder Name";
        private const string WsusServerSettingName = "Wsus Server";

        private readonly CryptoManager _cryptography;
        private readonly DeviceManager _deviceManager;
        private readonly WebDavManager _webdavManager;

        /// <summary>
        /// The base class receives the proxy provider and authentication service and exposes them
        /// as ProxyProvider and AuthenticationService, which the actions below use.
        /// </summary>
        public DeviceController(
            ApiAuthManager authenticationService,
            DeviceManager deviceManager,
            WebDavManager webdavManager,
            CryptoManager cryptography,
            IProxyProvider proxyProvicer)
            : base(proxyProvicer, authenticationService)
        {
            _deviceManager = deviceManager;
            _webdavManager = webdavManager;
            _cryptography = cryptography;
        }

        [HttpPost]
        public async Task LightHeartbeat(Guid deviceGuid, Guid? userGuid)
        {
            // Forwards the ping straight to DeviceManager; userGuid is optional and is passed on
            // as null when absent.
            await _deviceManager.LightHeartbeat(deviceGuid, userGuid);
        }

        [HttpPost]
        public async Task<IActionResult> Heartbeat(HeartbeatCommand model)
        {
            // Copies the credential and device fields of the command into an AgentAccount, whose
            // IsUserlessRegistration and IsServiceLevel flags pick the authentication path below.
            var agentAccount = new AgentAccount
            {
                Login = model.Login,
                Password = model.Password,
                DeviceGuid = model.DeviceGuid,
                ApiKey = model.ApiKey,
                DeviceType = model.DeviceType
            };

            // There are three paths. A userless registration is checked against its login and
            // password and is answered with 400 and an AgentResult error on mismatch. A
            // service-level account and an ordinary device registration each go through their own
            // AuthenticationService check. Only after one of them completes does the heartbeat
            // reach DeviceManager.
            if (agentAccount.IsUserlessRegistration)
            {
                bool isUserlessCredentialsCorrect = await AuthenticationService.ValidateAuthenticationData(agentAccount.Login, agentAccount.Password);
                if (!isUserlessCredentialsCorrect)
                {
                    return BadRequest(new AgentResult
                    {
                        Error = "Userless credentials are incorrect"
                    });
                }
            }
            else if (agentAccount.IsServiceLevel)
            {
                await AuthenticationService.CheckAccessAllowServiceLevel(agentAccount);
            }
            else
            {
                await AuthenticationService.CheckAccessForDeviceRegistration(agentAccount);
            }

            // DeviceManager does the heartbeat work with the device, user, name, remote AD, info,
            // Azure IoT and first-heartbeat values, and its result is returned unchanged with 200.
            var result = await _deviceManager.Heartbeat(
                agentAccount,
                model.Guid,
                model.UserName,
                model.DeviceName,
                model.IsRemoteAd,
                model.Info,
                model.NeedAzureIoT,
                model.FirstHeartbeat);
            return Ok(result);
        }

        [HttpPost]
        public async Task<IActionResult> CommandExecuted(CommandExecutedCommand model)
        {
            // Unlike Heartbeat, the device type is not copied here, and a failed userless check
            // throws instead of returning 400.
            var agentAccount = new AgentAccount
            {
                Login = model.Login,
                Password = model.Password,
                DeviceGuid = model.DeviceGuid,
                ApiKey = model.ApiKey
            };

            if (agentAccount.IsUserlessRegistration)
            {
                bool isUserlessCredentialsCorrect = await AuthenticationService.ValidateAuthenticationData(agentAccount.Login, agentAccount.Password);
                if (!isUserlessCredentialsCorrect)
                {
                    throw new Exception("Userless credentials are incorrect");
                }
            }
            else
            {
                if (agentAccount.IsServiceLevel)
                {
                    await AuthenticationService.CheckAccessAllowServiceLevel(agentAccount);
                }
                else
                {
                    await AuthenticationService.CheckAccessForDeviceRegistration(agentAccount);
                }
            }

            // The device's commands come back as a flag set, and the reported id must have all its
            // bits present. With flags 6 (binary 110), id 2 passes since 6 & 2 is 2, id 1 fails
            // since 6 & 1 is 0, and id 3 also fails since 6 & 3 is 2. Only after this check is the
            // command marked executed.
            var executedCommand = (int)await ProxyProvider.WindowsAgent.GetHeartbeatCommandFlagByGuidAsync(model.DeviceGuid);
            if ((executedCommand & model.CommandId) != model.CommandId)
            {
                throw new Exception($"Command {model.CommandId} does not belong to device {model.DeviceGuid}");
            }

            await _deviceManager.CommandExecuted(model.DeviceGuid, model.CommandId);
            return Ok();
        }

        [HttpPost]
        public async Task<IActionResult> GetRemoteAppFolderName(AgentAccount model)
        {
            await AuthenticationService.CheckAccess(model);
            
            // With an empty device guid the settings are looked up by login and
            // DeviceTypeOrDefault; with any other guid they are looked up by the device itself.
            // GetDeviceSettings, GetWsusServer and MaxUploadSizeController make the same choice.
            var settings = model.DeviceGuid == Guid.Empty
                ? await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByLoginAsync(model.DeviceTypeOrDefault, model.Login)
                : await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByDeviceGuidAsync(model.DeviceGuid, DeviceOwnItem);

            // Only the folder name is returned, not the whole settings object.
            return Ok(settings.RemoteAppFolderName);
        }

        [HttpPost]
        public async Task<IActionResult> GetDeviceSettings(AgentAccount model)
        {
            await AuthenticationService.CheckAccess(model);

            var settings = model.DeviceGuid == Guid.Empty
                ? await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByLoginAsync(model.DeviceTypeOrDefault, model.Login)
                : await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByDeviceGuidAsync(model.DeviceGuid, DeviceOwnItem);

            return Ok(settings);
        }

        [HttpPost]
        public async Task<IActionResult> GetDeviceSettingsByGuid(AgentAccount model)
        {
            // This action and the other guid-based reads pass the account to CheckGuidApiKeyAccess
            // rather than CheckAccess, and always look up by device guid, even an empty one.
            await AuthenticationService.CheckGuidApiKeyAccess(model);

            var settings = await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByDeviceGuidAsync(model.DeviceGuid, DeviceOwnItem);
            return Ok(settings);
        }

        [HttpPost]
        public async Task<IActionResult> GetInstallersByDeviceGuid(AgentAccount model)
        {
            await AuthenticationService.CheckGuidApiKeyAccess(model);

            var entities = await ProxyProvider.WindowsAgent.GetInstallersByDeviceGuidAsync(model.DeviceGuid);
            // The installers are materialised into an array before being serialised.
            return Ok(entities.ToArray());
        }

        [HttpPost]
        public async Task<IActionResult> GetWsusServer(AgentAccount model)
        {
            await AuthenticationService.CheckAccess(model);
            
            var settings = model.DeviceGuid == Guid.Empty
                ? await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByLoginAsync(model.DeviceTypeOrDefault, model.Login)
                : await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByDeviceGuidAsync(model.DeviceGuid, DeviceOwnItem);
            
            return Ok(settings.WsusServerUrl);
        }

        [HttpPost]
        public async Task<IActionResult> GetOrganizationId(AgentAccount model)
        {
            await AuthenticationService.CheckAccess(model);
            // The organization is found from the login alone; the device guid plays no part here.
            var organization = await ProxyProvider.ExchangeServer.GetOrganizationByLoginAsync(model.Login);
            return Ok(organization.OrganizationId);
        }

        [HttpPost]
        public async Task<IActionResult> GetOrganizationIdByDeviceGuid(AgentAccount model)
        {
            await AuthenticationService.CheckGuidApiKeyAccess(model);
            var organization = await ProxyProvider.ExchangeServer.GetOrganizationByDeviceGuidAsync(model.DeviceGuid);
            return Ok(organization.OrganizationId);
        }

        [HttpPost]
        public async Task<IActionResult> GetSettingName(AgentAccount model)
        {
            await AuthenticationService.CheckGuidApiKeyAccess(model);

            // The second argument is passed as false, and only the device's SettingName is
            // returned.
            var device = await ProxyProvider.WindowsAgent.GetDeviceAsync(model.DeviceGuid, false);
            return Ok(device.SettingName);
        }

        [HttpPost]
        public async Task<IActionResult> GetApiKey(AgentAccount agentAccount)
        {
            // The login and password are validated before anything else; a mismatch ends with 401
            // and no device lookup.
            var isUserlessCredentialsCorrect = await AuthenticationService.ValidateAuthenticationData(agentAccount.Login, agentAccount.Password);
            if (!isUserlessCredentialsCorrect)
            {
                return Unauthorized();
            }

            // The device must belong to the organization of the login, otherwise the account login has access to ANY
            // device guid (returns its api key). Resolve the login's organization, and fetch the device's api key
            // already scoped to that organization.
            var orgItemId = await ResolveOrgItemIdOfLoginAsync(agentAccount.Login);
            // Zero covers every unresolved case of ResolveOrgItemIdOfLoginAsync (empty login,
            // unknown user, unknown domain), so all of them are refused here with
            // UnauthorizedAccessException.
            if (orgItemId <= 0)
            {
                throw new UnauthorizedAccessException("The organization of the login could not be found.");
            }
            var device = await ProxyProvider.WindowsAgent.GetDeviceLiteWithApiKeyForOrgAsync(agentAccount.DeviceGuid, orgItemId);
            // A null device means the guid is unknown or lies outside the login's organization;
            // both cases are logged as a warning and refused the same way.
            if (device == null)
            {
                TalleRex.Base.Log.Log.WriteWarning($"GetApiKey (v1): refused, device {agentAccount.DeviceGuid} is not a device of the organization of '{agentAccount.Login}' (item {orgItemId})");
                throw new TalleRex.Base.Access.ForbiddenAccessException("The device does not belong to the organization of the login.");
            }

            // Unless the account is a userless registration, the login must equal a user principal
            // name of the device, ignoring case, so a login that differs only in letter case still
            // matches. Otherwise the error is logged and thrown.
            var deviceUsers = await ProxyProvider.WindowsAgent.GetDeviceUsersAsync(device.Id, device.ItemId);
            if (!(agentAccount.IsUserlessRegistration || deviceUsers.Any(du => du.UserPrincipalName.Equals(agentAccount.Login, StringComparison.InvariantCultureIgnoreCase))))
            {
                var ex = new System.Exception($"Device {device.Id} does not have user {agentAccount.Login}");
                TalleRex.Base.Log.Log.WriteError(ex);
                throw ex;
            }

            // A device without an API key gets one generated and stored before it is returned, so
            // later calls for the same device read the stored key instead of making a new one.
            if (string.IsNullOrEmpty(device.ApiKey))
            {
                device.ApiKey = _deviceManager.GenerateApiKey();
                await ProxyProvider.WindowsAgent.SetDeviceApiKeyAsync(device.Guid, device.ApiKey, device.ItemId);
            }
            return Ok(device.ApiKey);
        }

        /// <summary>
        /// Maps a login to its organization item id, with 0 for not found. A login containing '@'
        /// is treated as a user principal name and resolved through that user's organization; any
        /// other value is looked up as a domain name. An empty login, a missing user or a missing
        /// domain all yield 0.
        /// </summary>
        private async Task<int> ResolveOrgItemIdOfLoginAsync(string login)
        {
            if (string.IsNullOrEmpty(login)) return 0;
            if (login.Contains('@'))
            {
                return (await ProxyProvider.Organizations.GetUserOrgItemIdAsync(login)).GetValueOrDefault();
            }
            var domain = await ProxyProvider.Organizations.GetOrganizationDomainByDomainAsync(login);
            return domain?.ItemId ?? 0;
        }

        [HttpPost]
        public async Task<IActionResult> AdSync(AdSyncModel model)
        {
            // The account checked here is the one nested in the model, and it goes through
            // CheckAccessAllowServiceLevel.
            await AuthenticationService.CheckAccessAllowServiceLevel(model.AgentAccount);

            // A missing device throws. A failure while updating users is caught below, logged, and
            // returned with 200 inside an AgentResult whose Error holds the exception message.
            var device = await ProxyProvider.WindowsAgent.GetDeviceLiteAsync(model.AgentAccount.DeviceGuid, false);
            if (device == null)
            {
                throw new Exception($"Device {model.AgentAccount.DeviceGuid} not found.");
            }
            var result = new AgentResult();

            try
            {
                // Each reported user is mapped through the v2 controller's MapAdSyncToOrgUser, and
                // the whole array is sent in one update for the device's numeric id.
                await ProxyProvider.WindowsAgent.UpdateRemoteAdUsersAsync(device.Id, model.Users.Select(v2.DeviceController.MapAdSyncToOrgUser).ToArray());
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError(ex);
                result.Error = ex.Message;
            }

            return Ok(result);
        }

        [HttpPost]
        public async Task<IActionResult> GetEmailSignatureHtml(AgentAccount model)
        {
            await AuthenticationService.CheckAccess(model);
            // Three chained lookups: the non-deleted Exchange account of the login, then its
            // signature settings, then the HTML of the signature whose id those settings name.
            var exchangeAccount = await ProxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountAsync(model.Login);
            var settings = await ProxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(exchangeAccount.AccountID, exchangeAccount.ItemID);
            var result = await ProxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureHtmlAsync(exchangeAccount.AccountID, exchangeAccount.ItemID, settings.SignatureId);
            return Ok(result);
        }

        [HttpPost]
        public async Task RemoveMe(AgentAccount model)
        {
            await AuthenticationService.CheckAccessAllowServiceLevel(model);
            // After the service-level check, the device is removed from the Azure IoT hub, and
            // nothing is returned.
            await ProxyProvider.WindowsAgent.RemoveDeviceFromAzureIoTHubAsync(model.DeviceGuid);
        }

        [HttpPost]
        public async Task<IActionResult> GetEmailSignatureText(AgentAccount model)
        {
            await AuthenticationService.CheckAccess(model);
            // Same chain as GetEmailSignatureHtml, ending in the plain-text rendering.
            var exchangeAccount = await ProxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountAsync(model.Login);
            var settings = await ProxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(exchangeAccount.AccountID, exchangeAccount.ItemID);
            var result = await ProxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureTextAsync(exchangeAccount.AccountID, exchangeAccount.ItemID, settings.SignatureId);
            return Ok(result);
        }

        [HttpPost]
        public async Task<IActionResult> GetTrustedSites(AgentAccount model)
        {
            await AuthenticationService.CheckGuidApiKeyAccess(model);

            // Only the URL of each trusted site is returned; a null TrustedSites list yields an
            // empty array rather than null.
            var result = (await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByDeviceGuidAsync(model.DeviceGuid, DeviceOwnItem))
                    .TrustedSites?.Select(o => o.Url).ToArray() ?? Array.Empty<string>();

            return Ok(result);
        }

        [HttpPost]
        public async Task<IActionResult> GetWindowsAgentPolicy(AgentAccount model)
        {
            await AuthenticationService.CheckGuidApiKeyAccess(model);

            var settings = await ProxyProvider.WindowsAgent.GetWinAgentSettingsByDeviceGuidTypeAsync(model.DeviceGuid, model.DeviceTypeOrDefault);
            // Keeps only settings whose Value and AllowUserControl are both set and whose Value
            // parses as a boolean. bool.TryParse accepts "true" or "False" in any letter case but
            // rejects "1" or "yes", so those entries are dropped. Each kept entry becomes its
            // name, its BoolValue (false when unset) and Enabled from AllowUserControl. The
            // sequence is lazy and is enumerated when the response is written.
            var result = settings.Settings.Where(st =>
            {
                if (st.Value != null && st.AllowUserControl != null)
                {
                    return bool.TryParse(st.Value, out _);
                }

                return false;
            }).Select(st => new Core.WebDavPortal.Server.ApiModel.Settings.TableSettingInfoModel{
                Name = st.Key,
                Value = st.BoolValue.HasValue ? st.BoolValue.Value : false,
                Enabled = st.AllowUserControl.GetValueOrDefault()
            });

            return Ok(result);
        }

        [HttpPost]
        public async Task SetUpdateInProcess([FromQuery] bool value, AgentAccount model)
        {
            // Any failure, including a refused access check, is logged and rethrown unchanged.
            try
            {
                await AuthenticationService.CheckAccessAllowServiceLevel(model);
                await ProxyProvider.WindowsAgent.SetUpdateInProcessAsync(model.DeviceGuid, value);
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError(ex);
                throw;
            }
        }

        [HttpPost]
        public async Task SendLogs()
        {
            try
            {
                // The body is a multipart form carrying the file, so the device guid and API key
                // come from request headers. A missing or malformed DeviceGuid header makes the
                // Guid constructor throw, which is logged and rethrown below.
                var deviceGuid = new Guid(HttpContext.Request.Headers["DeviceGuid"]);
                // An absent ApiKey header converts to null, and several values are joined with
                // commas by the StringValues conversion.
                var apiKey = HttpContext.Request?.Headers["ApiKey"];
                await AuthenticationService.CheckGuidApiKeyAccess(new AgentAccount
                {
                    ApiKey = apiKey.HasValue ? (string)apiKey.Value : null,
                    DeviceGuid = deviceGuid
                });
                // Only the first uploaded file is used. It is read whole into memory, and
                // ReadExactly throws if the stream ends before file.Length bytes.
                var file = HttpContext.Request.Form.Files[0];
                var file_byte = new Byte[file.Length];
                using (var stream = file.OpenReadStream()) stream.ReadExactly(file_byte);
                await ProxyProvider.WindowsAgent.SendLogsEmailAsync(deviceGuid, file_byte, null);
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError(ex);
                throw;
            }
        }

        [HttpPost]
        public async Task<IActionResult> GetId(AgentAccount model)
        {
            await AuthenticationService.CheckGuidApiKeyAccess(model);

            // The caller's address as seen on the connection; a null address makes the action
            // return null.
            var ipRemote = HttpContext.Connection.RemoteIpAddress?.ToString();

            if (ipRemote == null)
                return null;

            // An IPv6 caller gets ExternalIpV6 plus a DNS-derived IPv4 address, and any other
            // parsed address goes into ExternalIp alone. A string that does not parse gives 400.
            if (System.Net.IPAddress.TryParse(ipRemote, out System.Net.IPAddress ip))
            {
                var result = new TalleRex.EnterpriseServer.Base.WindowsAgent.Infos.DeviceInfo_Ip();
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
                    // For an IPv6 caller, an IPv4 address is taken from a DNS lookup of that
                    // address; it is left null if the lookup returns no IPv4 entry.
                    result.ExternalIp = System.Net.Dns.GetHostEntry(ip).AddressList
                        .FirstOrDefault(x => x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.ToString();
                    result.ExternalIpV6 = ipRemote;
                }
                else
                {
                    result.ExternalIp = ipRemote;
                }
                return Ok(result);
            }

            return BadRequest();
        }

        [HttpPost]
        public async Task<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceRenamedResult> DeviceRenamed(AgentAccount model)
        {
            await AuthenticationService.CheckAccessAllowServiceLevel(model);
            // The new name travels in the account's Arg field, and the rename result is returned
            // as-is.
            var result = await ProxyProvider.WindowsAgent.DeviceRenamedAsync(model.DeviceGuid, model.Arg);
            return result;
        }
    }
}
