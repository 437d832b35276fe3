using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NodaTime;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Base;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using Group = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.GraphRestApiGroupJson;
using Application = TalleRex.Core.Providers.MicrosoftOnline.Intune.Api.Entities.GraphRestApiApplication;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using  TalleRex.Base.Log;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.SharePointOnlineServices;
using System.Data;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Collections;
using System.Collections.Concurrent;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;
using UserJson = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.UserJson;
using Task = System.Threading.Tasks.Task;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        public async Task<DefenderDevicePackageCollection> GetDefenderDevicePackages(OrganizationO365Settings o365Settings)
        {
            // A missing tenant id yields null, unlike an empty collection when the tenant has no
            // machines.
            if (o365Settings.TenantId is null) return null;

            var defenderDevicePackages = new DefenderDevicePackageCollection()
            {
                Log = new ExternalLog(),
                Items = []
            };

            try
            {
                GetClientParameters(o365Settings, out var tenantDomain);
                var defenderApiClient = new WindowsDefenderATPRestApiMachines(tenantDomain, TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory)
                {
                    Debug = false
                };
                var machines = await defenderApiClient.GetMachines();
                // No machines means nothing to enrich, so the criticality query is skipped and an
                // empty collection is returned.
                if (machines == null || machines.Length == 0) return defenderDevicePackages;
                // Returns null on any failure, so criticality is optional and never stops machine
                // collection.
                var machinesCriticalLevels = await GetMachinesCriticalLevels(tenantDomain, defenderDevicePackages.Log);
                foreach (var machine in machines ?? [])
                {
                    try
                    {
                        if (machine is null || string.IsNullOrEmpty(machine.Id))
                        {
                            defenderDevicePackages.Log?.Error($"Encountered a null machine or machine with null ID");
                            continue;
                        }
                        var vulnerabilities = await defenderApiClient.GetVulnerabilities(machine.Id) ?? [];
                        var recommendations = await defenderApiClient.GetRecommendations(machine.Id) ?? [];
                        var win10Machine = MapMachineJson(machine);
                        var machinePackage = new DefenderDevicePackage()
                        {
                            Machine = win10Machine,
                            Vulnerabilities = vulnerabilities.Select(MapVulnerabilityJson).ToList(),
                            Recommendations = recommendations.Select(MapRecommendationJson).ToList()
                        };

                        if (win10Machine is not null && !string.IsNullOrEmpty(win10Machine.ComputerDnsName))
                        {
                            var machineName = win10Machine.ComputerDnsName.ToLower();
                            // Keys in the criticality map are lowercased node names or rawData
                            // deviceName values, so the DNS name is lowercased to match. A missing
                            // entry or a null map (lookup failed) leaves the level null instead of
                            // failing the machine.
                            machinePackage.Machine.CriticalityLevel = machinesCriticalLevels is null || !machinesCriticalLevels.ContainsKey(machineName)
                                ? null
                                : machinesCriticalLevels[machineName];
                        }
                        else
                        {
                            defenderDevicePackages.Log.Info($"Machine {machine.Id} ComputerDnsName is null or empty");
                        }
                        defenderDevicePackages.Items.Add(machinePackage);
                    }
                    catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
                    {
                        defenderDevicePackages.Log?.Info($"Forbidden: {(ex as HttpRequestExceptionExt)?.ShortMessage ?? ex.Message}");
                        // We cannot call Defender API, escape the cycle
                        defenderDevicePackages.Items.Clear();
                        return defenderDevicePackages;
                    }
                    catch (Exception funcEx)
                    {
                        defenderDevicePackages.Log?.Warning($"Machine {machine?.Id ?? "unknown"} unexpected error: {funcEx}");
                        continue;
                    }
                }
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError(nameof(GetDefenderDevicePackages), ex);
                throw;
            }

            return defenderDevicePackages;
        }
        private async Task<IDictionary<string, int?>> GetMachinesCriticalLevels(string tenantId, ExternalLog log)
        {
            try
            {
                var apiClient = new GraphRestApiClientSecurity(
                    tenantId,
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory);

                var data = await apiClient.AdvancedQuery("ExposureGraphNodes | where NodeLabel == 'device'");

                // Several nodes can share a device name; the one with the latest lastSeen supplies
                // the level. Example: entries for "pc1" seen at 09:00 with level 2 and 10:00 with
                // level 0 give pc1 -> 0. A missing criticalityLevel gives null for that device.
                return data.Rows
                        .Cast<DataRow>()
                        .Select(x => new
                        {
                            NodeName = x["NodeName"].ToString().ToLower(),
                            NodeProperties = JsonConvert.DeserializeObject<JToken>(x["NodeProperties"].ToString())
                        })
                        .Select(x => new
                        {
                            DeviceName = x.NodeProperties["rawData"]?.Value<string>("deviceName") ?? x.NodeName,
                            CriticalityLevel = x.NodeProperties["rawData"]?.Value<JToken>("criticalityLevel")?.Value<int>("criticalityLevel"),
                            LastSeen = x.NodeProperties["rawData"]?.Value<DateTime>("lastSeen"),
                        })
                        .GroupBy(x => x.DeviceName)
                        .ToDictionary(x => x.Key, x => x.OrderByDescending(y => y.LastSeen).First().CriticalityLevel);

            }
            catch (HttpRequestExceptionExt ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
            {
                log?.Info($"GetMachinesCriticalLevels Forbidden for tenant '{tenantId}': {ex.ShortMessage}");
            }
            catch (Exception ex)
            {
                log?.Warning($"GetMachinesCriticalLevels unexpected error for tenant '{tenantId}': {ex}.");
            }

            return null;
        }

        /// <summary>
        /// Works out whether activating backup would take controllership from another controller,
        /// and fills result with our own app's status. Steps run in order: read serviceStatus, then
        /// list service apps, then decide. A failure reading serviceStatus other than
        /// AppNotRegistered is logged, not thrown; a failure listing service apps other than
        /// NotFound propagates to the caller.
        /// </summary>
        private async Task ReadBackupServiceAppStatusAsync(BackupRestoreGraphClient client, M365BackupServiceAppStatus result)
        {
            var serviceStatusRead = false;
            var appNotRegistered = false;

            try
            {
                var backupRestoreRoot = await client.GetBackupRestoreRootAsync();
                result.BackupServiceStatus = backupRestoreRoot?["serviceStatus"]?.ToString();
                serviceStatusRead = true;
                result.Log.Info($"GET /solutions/backupRestore/ -> serviceStatus={result.BackupServiceStatus ?? "<null>"}.");
            }
            catch (Exception ex) when (IsAppNotRegisteredException(ex))
            {
                appNotRegistered = true;
                result.Log.Info("GET /solutions/backupRestore/ -> no Backup Storage Controller registered on this tenant yet (AppNotRegistered).");
            }
            catch (Exception ex)
            {
                result.Log.Warning($"GET /solutions/backupRestore/ failed: {DescribeGraphException(ex)}");
            }

            List<M365BackupServiceAppInfo> serviceApps;
            try
            {
                serviceApps = await ReadServiceAppsAsync(client);
                result.Log.Info($"GET /solutions/backupRestore/serviceApps -> {DescribeServiceApps(serviceApps)}.");
            }
            catch (Exception ex) when (IsServiceAppNotFoundException(ex))
            {
                serviceApps = new List<M365BackupServiceAppInfo>();
                result.Log.Info("GET /solutions/backupRestore/serviceApps -> no service apps registered on this tenant yet (NotFound).");
            }

            result.ServiceApps = serviceApps;
            var ourApp = serviceApps.FirstOrDefault(x => x.IsOurApp);
            var existingController = FindExistingController(serviceApps);

            // Takeover checks are ordered from most to least certain. A foreign controller wins
            // first; then an unreadable status; then a live service with no active or pending app
            // of ours. Only the first matching branch sets the flags.
            if (existingController != null)
            {
                result.TakeoverRequired = true;
                result.ExistingControllerAppId = existingController.Id;
                result.ExistingControllerStatus = existingController.RawStatus;
                result.Log.Warning($"Tenant already has a third-party Backup Storage Controller that is not ours: {existingController}. Activating TalleRex would displace it irreversibly.");
            }
            else if (!serviceStatusRead && !appNotRegistered)
            {
                result.TakeoverRequired = true;
                result.Log.Warning("Could not read the tenant's Backup Storage service status, so it is not possible to tell whether a Backup Storage Controller already exists. Treating activation as a potential takeover, which requires explicit confirmation.");
            }
            else if (IsBackupServiceLive(result.BackupServiceStatus)
                     && ourApp?.Status != M365BackupServiceAppStatusType.Active
                     && ourApp?.Status != M365BackupServiceAppStatusType.PendingActive)
            {
                result.TakeoverRequired = true;
                result.ExistingControllerStatus = result.BackupServiceStatus;
                result.Log.Warning($"Microsoft 365 Backup is already live on this tenant (serviceStatus={result.BackupServiceStatus}) but no third-party service app holds controllership, so it is controlled by Microsoft's built-in first-party backup application. Activating TalleRex would take controllership away from it, and Microsoft does not support transferring it back.");
            }

            // Without our app, no ServiceAppId or dates are set, but takeover flags computed above
            // stay in place.
            if (ourApp == null)
            {
                result.Status = M365BackupServiceAppStatusType.NotRegistered;
                return;
            }

            result.ServiceAppId = ourApp.Id;
            result.Status = ourApp.Status;
            result.EffectiveDateTime = ourApp.EffectiveDateTime;
            // Only for PendingActive does EffectiveDateTime mark the grace period end; other
            // statuses leave GracePeriodEndDateTime unset.
            if (ourApp.Status == M365BackupServiceAppStatusType.PendingActive)
            {
                result.GracePeriodEndDateTime = ourApp.EffectiveDateTime;
            }
        }
    }
}
