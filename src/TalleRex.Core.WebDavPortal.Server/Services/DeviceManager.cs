/*
 * Handles calls from device agents. The full heartbeat works out the device's organization and
 * account, registers the device, stores its reported inventory and location, and returns pending
 * server commands. Smaller pass-through calls cover command acknowledgement, antivirus status,
 * light heartbeats and credential checks. Credential checks go through the injected
 * PasswordCheckThrottle, which can refuse an attempt by throwing before any check runs. Failures
 * in the application, local-user and location updates are swallowed, so one bad report does not
 * fail the heartbeat.
 */
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public class DeviceManager : IScopedService
    {
        private readonly IProxyProvider _proxyProvider;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly PasswordCheckThrottle _passwordCheckThrottle;

        public DeviceManager(IProxyProvider proxyProvider, IHttpContextAccessor httpContextAccessor, PasswordCheckThrottle passwordCheckThrottle)
        {
            _proxyProvider = proxyProvider;
            _httpContextAccessor = httpContextAccessor;
            _passwordCheckThrottle = passwordCheckThrottle;
        }

        /// <summary>
        /// Returns an AgentResult with Error set on any rejection; rejections before registration
        /// leave ResultCode at its default, and only a full success fills CommandsToExecute. Any
        /// other exception is logged and rethrown, including exceptions from SetInfoAsync and
        /// SendRebootRequiredLetterAsync, which have no local catch.
        /// </summary>
        public async Task<AgentResult> Heartbeat(
            AgentAccount agentAccount,
            Guid userGuid,
            string userName,
            string deviceName,
            bool isRemoteAd,
            AgentInfo modelInfo,
            bool modelNeedAzureIoT,
            bool firstHeartbeat)
        {
            Log.WriteStart(nameof(Heartbeat));

            try
            {
                var agentResult = new AgentResult();
                Log.WriteInfo("Do Heartbeat");

                var orgItemId = 0;
                var accountId = 0;

                int? deviceProfileOverride = null;

                // The Lazy wraps the Task, so every await of device.Value shares one lookup. This
                // unscoped lookup is awaited early only in the service-level branch, where the
                // device record supplies the organization.
                var device = new Lazy<Task<DeviceInfoLite>>(() =>
                    _proxyProvider.WindowsAgent.GetDeviceLiteAsync(agentAccount.DeviceGuid, false));

                // Login holds an organization domain name here, not a user name, and that domain's
                // ItemId becomes the organization.
                if (agentAccount.IsUserlessRegistration)
                {
                    var org = await _proxyProvider.Organizations.GetOrganizationDomainByDomainAsync(agentAccount.Login);
                    if (org == null)
                    {
                        agentResult.Error = "Organization domain " + agentAccount.Login + " wasn't found.";
                        return agentResult;
                    }
                    orgItemId = org.ItemId;
                    accountId = 0; // skip login restricted
                }
                else if (agentAccount.IsServiceLevel)
                {
                    // An OrgItemId on the account is used first; otherwise it comes from the
                    // existing device record, and an unknown device is rejected before
                    // registration.
                    if (agentAccount.OrgItemId > 0)
                        orgItemId = agentAccount.OrgItemId;
                    else
                    {
                        var deviceInfo = await device.Value;

                        if (deviceInfo == null)
                        {
                            agentResult.Error = "Device not registred.";
                            return agentResult;
                        }

                        orgItemId = deviceInfo.ItemId;
                    }

                    accountId = 0; // skip login restricted
                }
                else
                {
                    // Only a user login reaches this branch and only it supplies a
                    // DeviceProfileOverride; a missing or deleted account rejects the heartbeat.
                    var account = await _proxyProvider.ExchangeServer.GetNotDeletedSimpleExchangeAccountLiteAsync(agentAccount.Login);

                    if (account == null)
                    {
                        agentResult.Error = "User " + agentAccount.Login + " wasn't found.";
                        return agentResult;
                    }

                    accountId = account.AccountID;
                    orgItemId = account.ItemID;
                    
                    // Device Profile Override only for SimpleExchangeAccountLite (user login)
                    deviceProfileOverride = account.DeviceProfileOverride;
                }

                Log.WriteInfo($"AccountId: {accountId}, ItemId: {orgItemId}");

                // Replaces the lookup with one scoped to the resolved organization. It is first
                // awaited after RegisterDeviceAsync, so it finds the device just registered. When
                // orgItemId is 0 the unscoped lookup is kept.
                if (orgItemId > 0)
                {
                    var orgItemIdCopy = orgItemId;
                    device = new Lazy<Task<DeviceInfoLite>>(() =>
                        _proxyProvider.WindowsAgent.GetDeviceLiteForOrgAsync(agentAccount.DeviceGuid, orgItemIdCopy));
                }

                var result = await _proxyProvider.WindowsAgent.RegisterDeviceAsync(
                    userGuid,
                    agentAccount.DeviceGuid,
                    agentAccount.DeviceTypeOrDefault,
                    userName,
                    deviceName,
                    orgItemId,
                    accountId,
                    modelNeedAzureIoT,
                    firstHeartbeat,
                    deviceProfileOverride == 0 ? null : deviceProfileOverride);

                Log.WriteInfo("Check errors");

                agentResult.ResultCode = result;

                // The two specific codes must be tested before the generic result < 0 branch or
                // their messages would never be used. -3704 is reported to the agent as -3703;
                // zero or positive codes carry on.
                if (result == -3700)
                {
                    agentResult.Error = $"Device quota is exhausted in your organization. Please contact system administrator.";
                    return agentResult;
                }

                if (result == -3704)
                {
                    agentResult.Error = $"Your organization has been deleted. Please contact system administrator.";
                    agentResult.ResultCode = -3703;
                    return agentResult;
                }

				if (result < 0)
                {
                    agentResult.Error = $"Error code: {result}.";
                    return agentResult;
                }

                // Registration can succeed while the lookup still finds nothing, and every later
                // step needs the device's Id.
                if (await device.Value == null)
                {
                    agentResult.Error = $"Device not registred.";
                    return agentResult;
                }

                if (modelInfo != null)
                {
                    Log.WriteInfo("Set info");

                    var d = await device.Value;

                    // The newline trim changes modelInfo itself before serialization, so the
                    // stored info and the later location lookup both use the trimmed address.
                    if (modelInfo.SystemInfo?.Ip != null)
                    {
                        if (modelInfo.SystemInfo?.Ip?.ExternalIp != null)
                            modelInfo.SystemInfo.Ip.ExternalIp = modelInfo.SystemInfo.Ip.ExternalIp.Trim('\n');
                    }

                    var modelInfoStr = JsonConvert.SerializeObject(modelInfo);

                    await _proxyProvider.WindowsAgent.SetInfoAsync(d.Id, modelInfoStr);

                    // Best effort: any exception from the application update is discarded and the
                    // heartbeat continues, as with local users below.
                    try
                    {
                        await _proxyProvider.WindowsAgent.SetDeviceApplicationsAsync(
                            d.Id,
                            modelInfo.SystemInfo?.Software?.Apps?.ToArray());
                    }
                    catch
                    {
                        // ignored
                    }

                    await SetDeviceLocation(modelInfo.SystemInfo?.Ip?.ExternalIp, d);

                    if (modelInfo.LocalUsersInfo != null)
                    {
                        try
                        {
                            await _proxyProvider.WindowsAgent.SetLocalUsersInfoAsync(
                                d.Id,
                                modelInfo.LocalUsersInfo);
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    // A reboot-required letter goes out only when the report lists at least one
                    // app update.
                    if (modelInfo.SystemInfo?.Software is { } swInfo && 
                        swInfo.AppUpdates is not null &&
                        swInfo.AppUpdates.Any())
                    {
                        await _proxyProvider.WindowsAgent.SendRebootRequiredLetterAsync(
                            modelInfo.SystemInfo.Software.AppUpdates.ToArray(), d.Id);
                    }
                }

                var device2 = await device.Value;

                if (device2.IsRemoteAd != isRemoteAd)
                {
                    await _proxyProvider.WindowsAgent.SetDeviceRemoteAdAsync(device2.Id, isRemoteAd);
                }

                // A userless device gets an API key only while it has none, then is marked
                // userless-registered on every heartbeat.
                if (agentAccount.IsUserlessRegistration)
                {
                    if (!device2.IsApiKeySet)
                        await _proxyProvider.WindowsAgent.SetDeviceApiKeyAsync(device2.Guid, GenerateApiKey(), device2.ItemId);

                    await _proxyProvider.WindowsAgent.SetUserlessRegistredAsync(device2.Id);
                }

                Log.WriteInfo("Return commands");

                agentResult.CommandsToExecute = await GetAgentCommands(device2.Id);

                return agentResult;
            }
            catch (Exception ex)
            {
                Log.WriteError("Error Heartbeat", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(Heartbeat));
            }
        }

        /// <summary>
        /// Stops without change when the IP is empty, IP-based location is disabled, no location
        /// matches (id &lt;= 0), the device is already at that location, or the location belongs to
        /// another organization. Exceptions are logged with the IP and device, not rethrown.
        /// </summary>
        private async Task SetDeviceLocation(string externalIp, DeviceInfoLite device)
        {
            try
            {
                if (string.IsNullOrEmpty(externalIp))
                    return;

                if (device.DisableIpBasedLocation)
                    return;

                var locationId = await _proxyProvider.WindowsAgent.GetLocationByIPAddressAsync(externalIp, device.ItemId);

                if (locationId <= 0 || device.OrganizationLocationId == locationId)
                    return;

                var location = await _proxyProvider.Organizations.GetOrganizationLocationFastAsync(locationId);

                if (location.ItemId != device.ItemId)
                    return;

                await _proxyProvider.WindowsAgent.UpdateDeviceOrgLocationByIdAsync(device.Id, locationId, false);
            }
            catch (Exception ex)
            {
                Log.WriteError($"Can't set location (ip {externalIp}) for device {device.Name} ({device.Id})", ex);
            }
        }

        /// <summary>
        /// 64 random bytes encode to 88 Base64 characters: 22 four-character groups, the last
        /// ending in "==". A new generator is created and disposed on each call.
        /// </summary>
        public string GenerateApiKey()
        {
            byte[] bytes = new byte[64];

            using (var rngCsp = RandomNumberGenerator.Create())
            {
                rngCsp.GetBytes(bytes);
            }

            var result = Convert.ToBase64String(bytes);

            return result;
        }

        /// <summary>
        /// commandId is cast straight to HeartbeatCommandFlag, so the agent's number must match
        /// that enum's values to clear the intended flag.
        /// </summary>
        public async Task CommandExecuted(Guid deviceGuid, int commandId)
        {
            await _proxyProvider.WindowsAgent.RemoveHeartbeatCommandFlagByGuidAsync(deviceGuid, (HeartbeatCommandFlag)commandId);
        }

        public async Task SetAntivirusStatus(Guid guid, string status)
        {
            await _proxyProvider.WindowsAgent.SetDeviceAntivirusStatusAsync(guid, status);
        }

        public async Task LightHeartbeat(Guid deviceGuid, Guid? userGuid, int? orgItemId = default)
        {
            await _proxyProvider.WindowsAgent.LightHeartbeatAsync(deviceGuid, userGuid, orgItemId);
        }
        
        /// <summary>
        /// A null or empty login returns false before the throttle, so it is never counted. A login
        /// containing "@" is checked as an organization account, any other as userless credentials,
        /// both with the same orgItemId. A PasswordCheckThrottledException from the throttle
        /// reaches the caller.
        /// </summary>
        public async Task<bool> ValidateCredentials(string login, string password, int? orgItemId = null)
        {
            if (string.IsNullOrEmpty(login))
                return false;

            // The throttle caps wrong-password attempts so a password that is valid for one
            // account cannot be brute-forced across two login endpoints; a locked-out attempt is
            // rejected outright, without being checked against either account type.
            return await _passwordCheckThrottle.CheckAsync(_httpContextAccessor.HttpContext, login, password, async () =>
            {
                if (login.Contains("@"))
                    return await _proxyProvider.Organizations.ValidateCredentialsWithExceptionsAsync(login, password, orgItemId);
                return await _proxyProvider.WindowsAgent.CheckUserlessCredentialsWithExceptionsAsync(login, password, orgItemId);
            });
        }

        /// <summary>
        /// Keeps only commands whose DeviceUserId is 0 and copies id, type and serialized content
        /// into AgentCommand; no commands gives an empty array.
        /// </summary>
        private async Task<AgentCommand[]> GetAgentCommands(int deviceId)
        {
            // экспортируем команды, которые выполняются одноразово с сервером.
            // Пользовательские команды выполняются самостоятельно и не желательно их синхронизировать с клиентом каждую минуту.

            var commands = await _proxyProvider.WindowsAgent.GetDeviceCommandsByDeviceIdAsync(deviceId);

            return commands
                .Where(dc => dc.DeviceUserId == 0)
                .Select(dc => new AgentCommand
                {
                    Id = dc.ID,
                    CommandType = dc.CommandType,
                    SerializedContent = dc.SerializedContent
                })
                .ToArray();
        }
    }
}
