/*
 * Reads and changes Azure and Microsoft Defender for Endpoint resources for one organization:
 * Sentinel watchlist items, subscriptions, Log Analytics workspaces, Recovery Services and Data
 * Protection backup vaults, Defender recommendations and device packages, and device offboarding.
 * Each public method builds a REST client from the caller token and subscription that
 * GetClientParameters takes from the settings, plus the tenant application credentials and
 * HttpClientFactory. It then maps the API result into provider models. Most methods log failures
 * and rethrow them; AggregateException is unwrapped to its inner exception first.
 * OffboardMdeDevice logs failures and returns false instead. GetDefenderDevicePackages merges MDE
 * machines with externally reported machines and criticality levels into a single collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Base.Log;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnline.ExchangeOnlineService, IMicrosoftOnlineServices
    {
        #region Azure Sentinel Watch List Items

        /// <summary>
        /// Lists the items of one Sentinel watchlist. The subscription comes from the request, not
        /// from the organization settings, so one organization can be queried across several
        /// subscriptions.
        /// </summary>
        public List<SentinelWatchlistItem> GetSentinelWatchListItems(
            OrganizationO365Settings o365Settings,
            GetSentinelWatchlistItemsRequest request)
        {
            // Stays null unless the API returns at least one item, so callers must treat null as
            // "no items".
            List<SentinelWatchlistItem> results = null;

            try
            {
                var apiClient = GetAzureRestApiClientSentinelWatchlists(o365Settings, request.SubscriptionId);
                var watchlistItemsApiResult = apiClient.GetWatchListItems(
                    request.ResourceGroupName,
                    request.WorkspaceName,
                    request.WatchlistAlias);

                // A missing response, a missing Value or an empty Value all give null, not an
                // empty list.
                if (watchlistItemsApiResult == null ||
                    watchlistItemsApiResult.Value == null ||
                    !watchlistItemsApiResult.Value.Any())
                    return results;

                // Each API item becomes one model using its WatchlistItemId. A null ItemsKeyValue
                // becomes an empty pair list, so consumers can enumerate ItemsKeyValue without a
                // null check.
                results = watchlistItemsApiResult.Value
                    .Select(x => new SentinelWatchlistItem()
                    {
                        Id = x.Properties.WatchlistItemId,
                        ItemsKeyValue = x.Properties.ItemsKeyValue?
                            .Select(p => new SentinelWatchlistItemPairKeyValue()
                            {
                                Key = p.Key,
                                Value = p.Value
                            }).ToList() ?? new List<SentinelWatchlistItemPairKeyValue>()
                    })
                    .ToList();
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(GetSentinelWatchListItems), e);
                // Rethrows the first inner exception of the AggregateException, or the aggregate
                // itself if there is none, keeping its original stack trace. Callers then see the
                // real API exception rather than the task wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(GetSentinelWatchListItems), exception);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }

            // Reached only on success with a non-empty result.
            return results;
        }

        /// <summary>
        /// Deletes a single watchlist item identified by the request's subscription, resource
        /// group, workspace, alias and item id. Failures are logged and rethrown in the same way as
        /// the read above.
        /// </summary>
        public void DeleteSentinelWatchListItem(
            OrganizationO365Settings o365Settings,
            DeleteSentinelWatchlistItemRequest request)
        {
            try
            {
                var apiClient = GetAzureRestApiClientSentinelWatchlists(o365Settings, request.SubscriptionId);
                apiClient.DeleteWatchListItem(
                    request.ResourceGroupName,
                    request.WorkspaceName,
                    request.WatchlistAlias,
                    request.WatchlistItemId);
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(DeleteSentinelWatchListItem), e);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(DeleteSentinelWatchListItem), exception);
                throw;
            }
        }

        #endregion


        #region Azure

        /// <summary>
        /// Lists the Azure subscriptions visible to the organization's caller token and copies six
        /// fields from each into the model. It returns null when the API gives nothing.
        /// </summary>
        public List<AzureSubscriptionModel> GetAzureSubscriptions(OrganizationO365Settings o365Settings)
        {
            List<AzureSubscriptionModel> results = null;

            try
            {
                GetClientParameters(o365Settings, out var callerToken);

                // No subscription is known at this point, so an empty string is passed where the
                // other clients receive a subscription id.
                var apiClient = new AzureRestApiClientSubscription(
                    callerToken,
                    string.Empty,
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory);

                var azureSubscriptions = apiClient.GetSubscriptions();

                // A null response, a null Value or an empty Value all return null rather than an
                // empty list.
                if (azureSubscriptions == null ||
                    azureSubscriptions.Value == null ||
                    !azureSubscriptions.Value.Any())
                    return results;

                results = azureSubscriptions.Value
                    .Select(x => new AzureSubscriptionModel()
                    {
                        Id = x.Id,
                        DisplayName = x.DisplayName,
                        TenantId = x.TenantId,
                        SubscriptionId = x.SubscriptionId,
                        AuthorizationSource = x.AuthorizationSource,
                        State = x.State
                    })
                    .ToList();
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(GetAzureSubscriptions), e);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(GetAzureSubscriptions), exception);
                throw;
            }

            return results;
        }

        #endregion

        #region Azure Monitor

        /// <summary>
        /// Lists the Log Analytics workspaces of the given subscription. The subscription comes
        /// from the parameter, not from the settings.
        /// </summary>
        public List<AzureOMSWorkspace> GetAzureWorkspacesSimplify(
            OrganizationO365Settings o365Settings,
            string subscriptionId)
        {
            List<AzureOMSWorkspace> results = null;

            try
            {
                GetClientParameters(o365Settings, out var callerToken);

                // The subscription passed in scopes this client. Recovery Services and Data
                // Protection instead take it from the settings.
                var apiClient = new AzureRestApiClientLogAnalytics(
                    callerToken,
                    subscriptionId,
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    HttpClientFactory);

                var watchlistItemsApiResult = apiClient.GetWorkspaces();

                if (watchlistItemsApiResult == null ||
                    watchlistItemsApiResult.Workspaces == null ||
                    !watchlistItemsApiResult.Workspaces.Any())
                    return results;

                // Each workspace is mapped through Convert, with an empty string array as the
                // second argument.
                results = watchlistItemsApiResult.Workspaces
                    .Select(x => Convert(x, new string[0]))
                    .ToList();
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(GetAzureWorkspacesSimplify), e);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(GetAzureWorkspacesSimplify), exception);
                throw;
            }

            return results;
        }

        #endregion

        #region Azure Recovery Services

        /// <summary>
        /// Builds a Recovery Services client whose subscription comes from the organization
        /// settings. A new client is built on every call, so no client state carries over between
        /// the methods that use it.
        /// </summary>
        private AzureRestApiClientRecoveryServices GetAzureRestApiClientRecoveryServices(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var callerToken, out var subscriptionId);
            return new AzureRestApiClientRecoveryServices(
                callerToken,
                subscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
        }

        /// <summary>
        /// Returns the vault array exactly as the client produces it; no null or empty handling is
        /// applied here.
        /// </summary>
        public AzureRecoveryServicesVaultItem[] GetRecoveryServicesVaults(OrganizationO365Settings o365Settings)
        {
            try
            {
                var client = GetAzureRestApiClientRecoveryServices(o365Settings);
                return client.GetVaults();
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(GetRecoveryServicesVaults), e);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                // Never reached, because the line above always throws. It lets this branch end
                // without a return statement.
                throw;
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(GetRecoveryServicesVaults), exception);
                throw;
            }
        }

        /// <summary>
        /// Reads the backup configuration of one Recovery Services vault, identified by resource
        /// group and vault name in the settings' subscription.
        /// </summary>
        public AzureRecoveryServicesVaultConfig GetRecoveryServicesVaultBackupConfig(
            OrganizationO365Settings o365Settings,
            string resourceGroupName,
            string vaultName)
        {
            try
            {
                var client = GetAzureRestApiClientRecoveryServices(o365Settings);
                return client.GetVaultBackupConfig(resourceGroupName, vaultName);
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(GetRecoveryServicesVaultBackupConfig), e);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                throw;
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(GetRecoveryServicesVaultBackupConfig), exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the backup jobs of one Recovery Services vault as the client produces them.
        /// </summary>
        public AzureBackupJobItem[] GetRecoveryServicesBackupJobs(
            OrganizationO365Settings o365Settings,
            string resourceGroupName,
            string vaultName)
        {
            try
            {
                var client = GetAzureRestApiClientRecoveryServices(o365Settings);
                return client.GetBackupJobs(resourceGroupName, vaultName);
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(GetRecoveryServicesBackupJobs), e);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                throw;
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(GetRecoveryServicesBackupJobs), exception);
                throw;
            }
        }

        #endregion

        #region Azure Data Protection

        /// <summary>
        /// Builds a Data Protection client from the settings' subscription. It follows the same
        /// per-call construction as the Recovery Services helper.
        /// </summary>
        private AzureRestApiClientDataProtection GetAzureRestApiClientDataProtection(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var callerToken, out var subscriptionId);
            return new AzureRestApiClientDataProtection(
                callerToken,
                subscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
        }

        public AzureBackupVaultItem[] GetBackupVaults(OrganizationO365Settings o365Settings)
        {
            try
            {
                var client = GetAzureRestApiClientDataProtection(o365Settings);
                return client.GetBackupVaults();
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(GetBackupVaults), e);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                throw;
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(GetBackupVaults), exception);
                throw;
            }
        }

        /// <summary>
        /// Combines two requests against the same client into one configuration object. A failure
        /// in either request fails the whole call.
        /// </summary>
        public AzureBackupVaultConfig GetBackupVaultConfig(
            OrganizationO365Settings o365Settings,
            string resourceGroupName,
            string vaultName)
        {
            try
            {
                var client = GetAzureRestApiClientDataProtection(o365Settings);

                // получаем Vault и отдельно вызываем ResourceGuard для получения Proxies
                var vaultItem = client.GetBackupVault(resourceGroupName, vaultName);
                var resourceGuardProxies = client.GetBackupResourceGuardProxies(resourceGroupName, vaultName);

                // A null vault leaves Properties null. Null proxies become an empty array, so
                // ResourceGuardProxies can always be enumerated.
                return new AzureBackupVaultConfig
                {
                    Properties = vaultItem?.Properties,
                    ResourceGuardProxies = resourceGuardProxies ?? Array.Empty<AzureBackupResourceGuardProxyItem>()
                };
            }
            catch (AggregateException e)
            {
                Log.WriteError(nameof(GetBackupVaultConfig), e);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                throw;
            }
            catch (Exception exception)
            {
                Log.WriteError(nameof(GetBackupVaultConfig), exception);
                throw;
            }
        }

        #endregion

        #region Windows Defender ATP

        /// <summary>
        /// Fetches Defender recommendations, optionally filtered by status. The method has three
        /// outcomes: null when the settings have no tenant, an object with HasErrors set when the
        /// API reports an error, or a populated or empty Recommendations list.
        /// </summary>
        public WindowsDefenderRecommendations GetWindowsDefenderRecommendations(OrganizationO365Settings o365Settings, WindowsDefenderRecommendationStatusEnum? status)
        {
            // A missing tenant returns null before any client is built. This is distinct from an
            // empty result object.
            if (o365Settings.TenantId == null) return null;
            WindowsDefenderRecommendations results = new();
            try
            {
                GetClientParameters(o365Settings, out var callerToken);

                var apiClient = new WindowsDefenderATPRestApiRecommendations(callerToken, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // A null status passes null, which requests recommendations without a status
                // filter. Otherwise the enum member name is sent.
                var apiResultJson = apiClient.GetRecommendations(status?.ToString());
                // API errors are reported as data rather than thrown. The returned object carries
                // the URL, status code and response content, and has no recommendations.
                if (apiResultJson != null && apiResultJson.HasErrors)
                {
                    return new()
                    {
                        ApiUrl = apiResultJson.Url,
                        ErrorResponseContent = apiResultJson.ErrorResponseContent,
                        ErrorStatusCode = apiResultJson.ErrorStatusCode,
                        HasErrors = apiResultJson.HasErrors
                    };
                }

                // A null response or no items returns the fresh result object, whose
                // Recommendations list is still empty.
                if (apiResultJson?.Items == null || apiResultJson.Items.Length == 0)
                    return results; // Empty result
                foreach (var itemJson in apiResultJson.Items)
                {
                    var item = MapRecommendationJson(itemJson);
                    results.Recommendations.Add(item);
                }
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetWindowsDefenderRecommendations), e);
                throw;
            }

            return results;
        }

        /// <summary>
        /// Copies every recommendation field one to one, with no null handling or conversion.
        /// </summary>
        private static WindowsDefenderRecommendation MapRecommendationJson(WindowsDefenderAtpRecommendationJson r) => new()
        {
            Id = r.Id,
            ActiveAlert = r.ActiveAlert,
            AssociatedThreats = r.AssociatedThreats,
            ConfigScoreImpact = r.ConfigScoreImpact,
            ExposedMachinesCount = r.ExposedMachinesCount,
            ExposureImpact = r.ExposureImpact,
            NonProductivityImpactedAssets = r.NonProductivityImpactedAssets,
            ProductName = r.ProductName,
            PublicExploit = r.PublicExploit,
            RecommendationCategory = r.RecommendationCategory,
            RecommendationName = r.RecommendationName,
            RecommendedProgram = r.RecommendedProgram,
            RecommendedVendor = r.RecommendedVendor,
            RecommendedVersion = r.RecommendedVersion,
            RelatedComponent = r.RelatedComponent,
            RemediationType = r.RemediationType,
            SeverityScore = r.SeverityScore,
            Status = r.Status,
            SubCategory = r.SubCategory,
            TotalMachineCount = r.TotalMachineCount,
            Vendor = r.Vendor,
            Weaknesses = r.Weaknesses
        };

        /// <summary>
        /// Copies a vulnerability field by field. Severity is parsed case-sensitively by member
        /// name with Enum.Parse, so a null or unrecognized severity string throws instead of
        /// producing a default.
        /// </summary>
        private static WindowsDefenderVulnerability MapVulnerabilityJson(WindowsDefenderAtpVulnerabilityJson r) => new()
        {
            Id = r.Id,
            Name = r.Name,
            CvssV3 = r.CvssV3,
            Description = r.Description,
            ExploitInKit = r.ExploitInKit,
            ExploitVerified = r.ExploitVerified,
            ExposedMachines = r.ExposedMachines,
            PublicExploit = r.PublicExploit,
            PublishedOn = r.PublishedOn,
            Severity = Enum.Parse<WindowsDefenderVulnerabilitySeverity>(r.Severity),
            UpdatedOn = r.UpdatedOn
        };

        /// <summary>
        /// Returns null for null input. Null IpAddresses and MachineTags become empty arrays and a
        /// null IsAadJoined becomes false, so the model's collections and flag are never null.
        /// </summary>
        private static WindowsDefenderMachine MapMachineJson(WindowsDefenderAtpMachineJson r)
        {
            if (r == null)
                return null;

            return new()
            {
                Id = r.Id,
                AadDeviceId = r.AadDeviceId,
                ComputerDnsName = r.ComputerDnsName,
                ExposureLevel = r.ExposureLevel,
                FirstSeen = r.FirstSeen,
                HealthStatus = r.HealthStatus,
                IpAddresses = r.IpAddresses?.Select(x => new WindowsDefenderMachineIpAddress()
                {
                    IpAddress = x.IpAddress,
                    MacAddress = x.MacAddress,
                    OperationalStatus = x.OperationalStatus,
                    Type = x.Type
                }).ToArray() ?? [],
                IsAadJoined = r.IsAadJoined ?? false,
                LastExternalIpAddress = r.LastExternalIpAddress,
                LastIpAddress = r.LastIpAddress,
                LastSeen = r.LastSeen,
                MachineTags = r.MachineTags ?? [],
                OsBuild = r.OsBuild,
                OsPlatform = r.OsPlatform,
                OsProcessor = r.OsProcessor,
                RbacGroupId = r.RbacGroupId,
                RbacGroupName = r.RbacGroupName,
                RiskScore = r.RiskScore,
            };
        }

        /// <summary>
        /// Возвращает все устройства из MDE с критичными уязвимыми приложениями.
        /// </summary>
        public async Task<DefenderDevicePackageCollection> GetDefenderDevicePackages(OrganizationO365Settings o365Settings)
        {
            // Follows this order: load MDE machines, collect their ids, load active alerts,
            // external machines and OS versions, build one package per MDE machine, apply
            // criticality levels, fill severities, then append external-only machines. Any
            // exception is logged and rethrown.
            try
            {
                GetClientParameters(o365Settings, out var callerToken);

                var client = new WindowsDefenderATPRestApiMachines(callerToken, TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory);

                   // Both client calls are awaited in turn, so the alert lookup starts only after
                   // the machine list has arrived.
                   var machinesJson = await client.GetMachineDefaultBaseline();

                // With no MDE machines the method returns an empty collection. No external
                // machines or criticality levels are loaded in that case.
                if (machinesJson == null || machinesJson.Length == 0)
                {
                    return new DefenderDevicePackageCollection();
                }

                // Non-blank MDE ids in a case-insensitive set. It is used to find external
                // machines and to skip those already known to MDE. For example, MDE id "ABC" and
                // external id "abc" count as the same machine.
                var mdeMachineIds = machinesJson.Select(m => m.Id).Where(id => !string.IsNullOrWhiteSpace(id)).ToHashSet(StringComparer.OrdinalIgnoreCase);

                // Keeps only machines whose OnboardingStatus string equals the Onboarded enum
                // member name. The comparison is ordinal and case-sensitive, while the set built
                // from the result ignores case.
                var onboardedMdeMachineIds = machinesJson
                    .Where(m => m.OnboardingStatus == WindowsDefenderOnboardingStatus.Onboarded.ToString())
                    .Select(m => m.Id!)
                    .Where(id => !string.IsNullOrWhiteSpace(id))
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);

                // The active-alert result is checked per package through Contains with the machine
                // id to set HasActiveAlerts.
                var activeAlertsByMachineId = await client.GetDistinctActiveMachineAlertMachineIds();

                // External machines are looked up with the MDE id set. The result is keyed by
                // machine id and is used again for criticality levels and for appending
                // external-only packages.
                var externalMachines = LoadExternalMdeMachines(mdeMachineIds);
                var operatingSystemVersions = LoadOperatingSystemVersions();
                
                var collection = new DefenderDevicePackageCollection();

                foreach (var machineJson in machinesJson)
                {
                    var osBuild = machineJson.OsBuildJson?.OsBuild;
                    
                    // A build id sent by MDE wins. Otherwise it is resolved from the platform and
                    // the build string against the loaded OS version list.
                    var osBuildId = machineJson.OsBuildJson?.OsBuildId
                                    ?? OperatingSystemVersions.ResolveOsBuildId(operatingSystemVersions, machineJson.OsPlatform, osBuild);
                    
                    var package = new DefenderDevicePackage
                    {
                        MachineDetails = new DefenderMachineDetail
                        {
                            Id = machineJson.Id,
                            AadDeviceId = machineJson.AadDeviceId,
                            ComputerDnsName = machineJson.ComputerDnsName,
                            ExposureLevel = machineJson.ExposureLevel,
                            FirstSeen = machineJson.FirstSeen,
                            HealthStatus = machineJson.HealthStatus,
                            IsAadJoined = machineJson.IsAadJoined,
                            LastExternalIpAddress = machineJson.LastExternalIpAddress,
                            LastIpAddress = machineJson.LastIpAddress,
                            LastSeen = machineJson.LastSeen,
                            OsBuildId = osBuildId,
                            OsPlatform = machineJson.OsPlatform,
                            OsProcessor = machineJson.OsProcessor,
                            RbacGroupId = machineJson.RbacGroupId,
                            RbacGroupName = machineJson.RbacGroupName,
                            RiskScore = machineJson.RiskScore,
                            MachineTags = machineJson.MachineTags ?? [],
                            IpAddresses = machineJson.IpAddresses?.Select(x => new DefenderMachineIpAddress
                                {
                                    IpAddress = x.IpAddress,
                                    MacAddress = x.MacAddress,
                                    OperationalStatus = x.OperationalStatus,
                                    Type = x.Type
                                }).ToArray() ?? [],

                            ExposedCriticalSoftwareUpdates = machineJson.ExposedCriticalSoftwareUpdates,
                            NewFeaturesUpdates = machineJson.NewFeaturesUpdates,
                            NoPatchUpdates = machineJson.NoPatchUpdates,
                            OtherUpdates = machineJson.OtherUpdates,
                            RegularSecurityIntelPlatformUpdates = machineJson.RegularSecurityIntelPlatformUpdates,
                            RegularSecurityIntelligenceUpdates = machineJson.RegularSecurityIntelligenceUpdates,
                            ReliabilityUpdates = machineJson.ReliabilityUpdates,
                            SecurityPatchesProviderUpdates = machineJson.SecurityPatchesProviderUpdates,
                            UpgradePackageUpdates = machineJson.UpgradePackageUpdates
                        }
                    };

                    // Exposed software is attached only to machines with a non-blank id. For a
                    // blank-id machine the info array stays unset and the flag below comes out
                    // false.
                    if (!string.IsNullOrWhiteSpace(machineJson.Id))
                    {
                        // The id list is built before the placeholder loop, so entries with a
                        // blank id are left out of ExposedCriticalSoftwareInfo but still appear in
                        // ExposedCriticalSoftware. For example, two entries, one with a blank id,
                        // give an info array of length 1 and a list of 2.
                        var exids = machineJson.ExposedSoftware?.Where(x => x.Id != null)
                            .Select(x => x.Id!)
                            .Where(id => !string.IsNullOrWhiteSpace(id)).ToArray() ?? [];
                        package.MachineDetails.ExposedCriticalSoftwareInfo = exids.ToArray();

                        foreach (var exs in machineJson.ExposedSoftware ?? [])
                        {
                            // Blank ids and names are overwritten in place on the API objects, so
                            // later consumers always see non-blank values.
                            exs.Id = string.IsNullOrWhiteSpace(exs.Id) ? "unknownid" : exs.Id;
                            exs.Name = string.IsNullOrWhiteSpace(exs.Name) ? "unknownname" : exs.Name;
                            package.ExposedCriticalSoftware.Add(exs);
                        }
                    }

                    package.SecurityCriticalUpdateAvailable = (package.MachineDetails.ExposedCriticalSoftwareInfo?.Length ?? 0) > 0;

                    if (!string.IsNullOrWhiteSpace(machineJson.Id))
                    {
                        // Builds the baseline-missing id list in the same way as exposed software,
                        // before blank ids are replaced. KnownIssues is enumerated here without a
                        // null fallback.
                        var exids = machineJson.KnownIssues
                            .Where(x => x.Id != null)
                            .Select(x => x.Id!)
                            .Where(id => !string.IsNullOrWhiteSpace(id))
                            .ToArray();
                        package.MachineDetails.SecurityBaselineMissingInfo = exids.ToArray();

                        // Each known issue gets placeholders for a blank id, name or category
                        // before being added to the device's baseline-missing list.
                        foreach (var exs in machineJson.KnownIssues)
                        {
                            exs.Id = string.IsNullOrWhiteSpace(exs.Id) ? "unknownid" : exs.Id;
                            exs.Name = string.IsNullOrWhiteSpace(exs.Name) ? "unknownname" : exs.Name;
                            exs.Category = string.IsNullOrWhiteSpace(exs.Category) ? "unknowncategory" : exs.Category;
                            package.SecurityBaselineMissingDevice.Add(exs);
                        }
                    }

                    package.SecurityBaselineMissing = (package.MachineDetails.SecurityBaselineMissingInfo?.Length ?? 0) > 0;

                    package.HasActiveAlerts = activeAlertsByMachineId.Contains(machineJson.Id!);
                    // Packages are added in MDE order. External-only packages come later, so they
                    // follow all MDE packages in the collection.
                    collection.Packages.Add(package);
                }

                // Criticality levels from external machines are applied while the collection still
                // holds only MDE packages. The organization id is passed as null when the settings
                // have no customer.
                ApplyExternalMachinesCriticalLevels(collection, operatingSystemVersions, externalMachines, o365Settings.Customer?.OrganizationId);

                // FillSeverity runs after the levels are applied, so it sees whatever that call
                // set. Packages appended by the next loop are not passed through it here.
                foreach (var package in collection.Packages)
                {
                    package.MachineDetails.FillSeverity();
                }

                // External machines that have been reported by a collector but are not present in MDE
                // (e.g. newly discovered or agent not yet onboarded) must also be analyzed.
                foreach (var (machineId, machine) in externalMachines)
                {
                    // Machines already present in MDE, matched case-insensitively by id, are
                    // skipped. Only external-only machines get a package built from their external
                    // data.
                    if (mdeMachineIds.Contains(machineId))
                    {
                        continue;
                    }

                    collection.Packages.Add(DefenderDevicePackage.FromExternalMachine(machine));
                }

                // The API counters count every external machine, including those merged into
                // existing MDE packages. For example, five external machines of which two are in
                // MDE still give MachinesFromApiCount 5.
                if (externalMachines.Count > 0)
                {
                    collection.HasMachinesFromApi = true;
                    collection.MachinesFromApiCount = externalMachines.Count;

                    // Counts, across all external machines, the tags equal to the outdated-OS tag,
                    // ignoring case. Machines with null tags count as zero.
                    var cleared = externalMachines.Values.Sum(m => m.MachineTags?.Count(t => string.Equals(
                        t,
                        OperatingSystemVersions.OutdatedOperatingSystemMachineTag,
                        StringComparison.OrdinalIgnoreCase)) ?? 0);

                    if (cleared > 0)
                    {
                        Log.WriteInfo($"Cleared {OperatingSystemVersions.OutdatedOperatingSystemMachineTag} tag from {cleared} device(s) merged from API.");
                    }
                }

                // The collection holds one package per MDE machine and then one per external-only
                // machine.
                return collection;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetDefenderDevicePackages), e);
                throw;
            }
        }

        /// <summary>
        /// Returns true only when the machine is found by its Entra device id and the offboard call
        /// finishes. Every failure is logged as a warning and reported as false, never thrown.
        /// </summary>
        public async Task<bool> OffboardMdeDevice(OrganizationO365Settings o365Settings, string aadDeviceId)
        {
            try
            {
                GetClientParameters(o365Settings, out var callerToken);
                var client = new WindowsDefenderATPRestApiMachines(callerToken, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Guid.Parse throws FormatException for a malformed id. That exception is caught
                // below and returns false, just like a machine that is not found.
                var machine = await client.GetMachineByAadDeviceId(Guid.Parse(aadDeviceId));
                if (machine == null)
                {
                    Log.WriteWarning($"OffboardMdeDevice: Machine with AadDeviceId={aadDeviceId} not found in MDE. Device may not be onboarded.");
                    return false;
                }

                // This call is awaited, so a failure reaches the catch below before the success
                // log and the true result.
                await client.SetMachineOffBoard(machine.Id);
                Log.WriteInfo($"OffboardMdeDevice: Successfully offboarded machine {machine.Id} (ComputerDnsName={machine.ComputerDnsName}, AadDeviceId={aadDeviceId})");
                return true;
            }
            catch (Exception e)
            {
                // Unlike the other methods here, errors are swallowed, so callers can only tell
                // success from failure through the boolean.
                Log.WriteWarning($"OffboardMdeDevice: Failed to offboard device {aadDeviceId}: {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Возвращает коллекцию, где ключ — идентификатор устройства (Device Id),
        /// значение — числовой уровень срочности (1 — критически срочно, 2 — срочно, 3 — не срочно),
        /// определяемый по числу устройств в группе.
        /// </summary>
        private async Task<IDictionary<string, int?>> GetMachinesCriticalLevels(string? tenantId, ExternalLog? log = null)
        {
            // Uses the configured threat-intelligence tenant id as the client key, falling back to
            // an empty string when that configuration is absent.
            var threatIntelligenceTokenKey = base.Config.ThreatIntelligence?.TenantId ?? string.Empty;
            
            var client = new TiMisp(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory, threatIntelligenceTokenKey);
            var rootGroupExposedDevices = await client.GetExposedDevices();
            log?.WriteInfo($"GetMachinesCriticalLevels: rootGroupExposedDevices count = {rootGroupExposedDevices.Count}");

            // Groups exposed devices by trimmed CpeVersion, with null treated as empty. For
            // example, "1.0", "1.0 " and "2.0" form two groups, of sizes 2 and 1.
            var groups = rootGroupExposedDevices.GroupBy(d => (d.CpeVersion ?? string.Empty).Trim()).Select(g => g.ToArray()).ToArray();
            log?.WriteInfo($"GetMachinesCriticalLevels: groups count = {groups.Length}");
            
            // Group sizes are compared with these values in order: below the first gives level 1,
            // below the second gives level 2, and anything else gives null.
            int[] thresholds = [1, 2];

            // Подготовка результата
            var result = new Dictionary<string, int?>();

            foreach (var exposedDevices in groups)
            {
                int? criticalLevel;
                
                var count = exposedDevices.Length;
                log?.WriteInfo($"GetMachinesCriticalLevels: group count = {count}");
                // Groups come from GroupBy, so each has at least one device. With these thresholds
                // a group of one gets level 2 and larger groups get null; in the example above,
                // "2.0" gets 2 and "1.0" gets null.
                if (count < thresholds[0])
                {
                    criticalLevel = 1;
                    log?.WriteInfo($"GetMachinesCriticalLevels: group count {count} is less than threshold {thresholds[0]}, level 1");
                }
                else if (count < thresholds[1])
                {
                    criticalLevel = 2;
                    log?.WriteInfo($"GetMachinesCriticalLevels: group count {count} is less than threshold {thresholds[1]}, level 2");
                }
                else
                {
                    criticalLevel = null;
                    log?.WriteInfo($"GetMachinesCriticalLevels: group count {count} is greater than threshold {thresholds[1]}, level 3");
                }

                // Every device in a group gets that group's level. The indexer overwrites rather
                // than throws, so a device id in several groups keeps the level of the last group
                // processed.
                foreach (var deviceId in exposedDevices.Select(x => x.DeviceId))
                {
                    log?.WriteInfo($"GetMachinesCriticalLevels: deviceId {deviceId} is in group {criticalLevel}");
                    result[deviceId!] = criticalLevel;
                }
            }

            log?.WriteInfo($"GetMachinesCriticalLevels: result count = {result.Count}");
            // Devices from groups above the second threshold appear with a null value rather than
            // being omitted.
            return result;
        }

        #endregion
    }
}
