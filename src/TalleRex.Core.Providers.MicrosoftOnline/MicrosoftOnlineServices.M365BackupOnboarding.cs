/*
 * Handles onboarding to Microsoft 365 Backup and reporting on it for one tenant. The private
 * helpers work out an Azure billing target (subscription, resource group and region, possibly
 * taken from an existing Syntex resource) and a SharePoint admin URL from the tenant's initial
 * domain, and they throw BasePanelException when they cannot. The async entry points each build a
 * BackupRestoreGraphClient from the tenant ID and application credentials, then enable the
 * service, reactivate protection policies or build a read-only overview. They catch exceptions
 * into ErrorMessage and Log on the returned object instead of throwing. Reactivation stops early
 * unless the service status read at its start is enabled, so enabling must come first.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using NodaTime;
using NodaTime.TimeZones;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService,
        TalleRex.Providers.Base.MicrosoftOnlineServices.IMicrosoftOnlineServices,
        TalleRex.Providers.Base.SharePointOnlineServices.ISharePointOnlineService,
        TalleRex.Providers.Base.ExchangeOnlineServices.IExchangeOnlineServer,
        TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.ITeamsService
    {

        #region Microsoft 365 Backup

        /// <summary>
        /// Chooses the subscription, resource group and region for the billing policy. Explicit
        /// arguments win, an existing Syntex resource fills the gaps, and anything still missing
        /// throws. For example, if the caller passes only region "westeurope" and the organization
        /// has subscriptions [A, B], with no Syntex resource in A and one in B with group "rg1" and
        /// location "eastus", the result is (B, "rg1", "westeurope").
        /// </summary>
        private AzureBillingTarget ResolveAzureBillingTarget(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings,
            string subscriptionId,
            string resourceGroup,
            string region,
            TalleRex.Providers.Base.Common.ExternalLog log)
        {
            // Candidate subscriptions for the Syntex search below. When the caller named a
            // subscription, only that one is searched.
            string[] subscriptions;

            if (string.IsNullOrEmpty(subscriptionId))
            {
                // A null result and an empty array are treated alike and end in the exception
                // below.
                subscriptions = ResolveSubscriptionIds(o365Settings);
                if (subscriptions == null || subscriptions.Length == 0)
                {
                    throw new TalleRex.Providers.Base.Exceptions.BasePanelException(
                        "This organization has no Azure subscription, so a Microsoft 365 Backup billing " +
                        "policy cannot be created. Microsoft requires a subscription, a resource group and " +
                        "a region, with Owner or Contributor rights on the subscription.");
                }

                // The first subscription is only a default. The loop below can replace it with the
                // candidate that holds a Syntex resource.
                subscriptionId = subscriptions[0];
                log.Info("" + subscriptions.Length + " Azure subscription(s) on the organization; " +
                         "defaulting to " + subscriptionId + ".");
            }
            else
            {
                // A single-element array keeps the search inside the caller's chosen subscription.
                subscriptions = new[] { subscriptionId };
            }

            // If the caller already gave both, there is nothing to discover.
            if (!string.IsNullOrEmpty(resourceGroup) && !string.IsNullOrEmpty(region))
                return new AzureBillingTarget(subscriptionId, resourceGroup, region);

            // Otherwise look for an existing Syntex resource to take them from.
            foreach (var candidate in subscriptions)
            {
                // Returns null both when there is no match and when the lookup failed, so either
                // way the candidate is skipped. GetAzureResources is called again for each
                // candidate.
                var existing = FindSyntexResource(o365Settings, candidate, log);
                if (existing == null)
                    continue;

                // The subscription follows the first candidate that has a matching resource, even
                // when the caller supplied both missing values' counterparts only partly.
                subscriptionId = candidate;
                // Only null or empty values are taken from the existing resource. A resource group or
                // region the caller passed in is kept, and the resource supplies only the missing
                // one.
                if (string.IsNullOrEmpty(resourceGroup)) resourceGroup = existing.GroupName;
                if (string.IsNullOrEmpty(region)) region = existing.Location;

                log.Info("Reusing the tenant's existing " + SyntexResourceType +
                         " target in subscription " + subscriptionId + ": " +
                         "resourceGroup=" + resourceGroup + ", region=" + region + ".");
                // The first matching candidate wins, and later subscriptions are not inspected.
                break;
            }

            // Reached when no resource was found, or when the found resource had no GroupName or
            // Location for a missing value. The message then names the default first subscription
            // if nothing matched.
            if (string.IsNullOrEmpty(resourceGroup) || string.IsNullOrEmpty(region))
            {
                throw new TalleRex.Providers.Base.Exceptions.BasePanelException(
                    "A resource group and region are required to create the Microsoft 365 Backup billing " +
                    "policy, and no existing pay-as-you-go resource was found in subscription " + subscriptionId +
                    " to take them from. Supply them explicitly.");
            }

            return new AzureBillingTarget(subscriptionId, resourceGroup, region);
        }

        /// <summary>
        /// Looks for a Microsoft.Syntex/documentProcessors resource in the organization's Azure resources
        /// that belongs to the given subscription. Returns null when the resources cannot be read or there is none.
        /// </summary>
        private TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureResource FindSyntexResource(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings,
            string subscriptionId,
            TalleRex.Providers.Base.Common.ExternalLog log)
        {
            // Any failure while reading resources is downgraded to a warning, so resolution
            // continues as if no resource existed.
            try
            {
                var resources = GetAzureResources(o365Settings);
                // A null resource list gives null. Type is compared case-insensitively, and a
                // resource with an empty SubscriptionId matches whichever subscription is being
                // checked, so it is picked up for the first candidate scanned.
                return resources?.FirstOrDefault(r =>
                    r != null &&
                    SyntexResourceType.Equals(r.Type, System.StringComparison.OrdinalIgnoreCase) &&
                    (string.IsNullOrEmpty(r.SubscriptionId) ||
                     r.SubscriptionId.Equals(subscriptionId, System.StringComparison.OrdinalIgnoreCase)));
            }
            catch (System.Exception ex)
            {
                log.Warning("Could not inspect Azure resources for an existing " +
                            SyntexResourceType + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Derives the tenant's SharePoint admin URL from its initial domain.
        /// </summary>
        /// <remarks>
        /// SharePoint's admin endpoint is always "{tenant}-admin.sharepoint.com", where {tenant} is the
        /// first label of the initial domain - never the vanity domain.
        /// </remarks>
        private string ResolveSharePointAdminUrl(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings,
            string tenantId)
        {
            // Throws when no onmicrosoft domain can be found, so the code below always has a
            // non-null domain.
            var initialDomain = ResolveInitialDomain(o365Settings, tenantId);
            var tenantLabel = initialDomain.Split('.')[0];
            // The label is empty only when the domain begins with a dot.
            if (string.IsNullOrEmpty(tenantLabel))
            {
                throw new TalleRex.Providers.Base.Exceptions.BasePanelException(
                    "Could not derive a SharePoint admin URL from the tenant's initial domain '" +
                    initialDomain + "'.");
            }

            return "https://" + tenantLabel + "-admin.sharepoint.com";
        }

        /// <summary>
        /// Resolves the tenant's initial (onmicrosoft.com) domain, ignoring vanity domains.
        ///
        /// Preference order: the tenant's own domain list via Microsoft Graph, then the domain of the
        /// stored user name. Throws when neither can supply a domain ending in "onmicrosoft.com".
        /// </summary>
        private string ResolveInitialDomain(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings,
            string tenantId)
        {
            // Graph is tried first. Any exception here is logged to the global log, not an
            // ExternalLog, and the UPN fallback below is tried.
            try
            {
                // A new domains client is created on every call, using the tenant application's
                // credentials.
                var client = new GraphRestApiClientDomains(
                    tenantId, TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory);

                var domains = client.GetO365Domains();
                // The first non-null domain flagged IsInitial is used, whatever its suffix.
                var initial = domains?.FirstOrDefault(d => d != null && d.IsInitial);
                // A flagged domain with an empty name also falls through to the fallback.
                if (!string.IsNullOrEmpty(initial?.Name))
                    return initial.Name;
            }
            catch (System.Exception ex)
            {
                // Fall through to the fallback rather than failing
                TalleRex.Base.Log.Log.WriteWarning(
                    "Could not read the initial domain for tenant " + tenantId + ": " + ex.Message);
            }

            // o365Settings may be null here, and then the fallback is skipped and the method
            // throws.
            var upn = o365Settings?.Username;
            if (!string.IsNullOrEmpty(upn) && upn.Contains('@'))
            {
                // UPN domain may be the initial domain on a fresh tenant. Accept it only when it is a
                // real *.onmicrosoft.com domain, so that a vanity domain is never treated as initial.
                var candidate = upn.Split('@').Last();
                if (candidate.EndsWith(".onmicrosoft.com", System.StringComparison.OrdinalIgnoreCase))
                    return candidate;
            }

            throw new TalleRex.Providers.Base.Exceptions.BasePanelException(
                "Could not determine this tenant's initial (onmicrosoft) domain, which is required to " +
                "build its SharePoint admin URL. The vanity domain cannot be used for this.");
        }


        /// <summary>
        /// Enables the Microsoft 365 Backup service for the tenant and records its service status
        /// before and after the call.
        /// </summary>
        public async Task<M365BackupOnboardingResult> EnableM365BackupBilling(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            // Collects status snapshots and log lines. The method reports failure through
            // ErrorMessage rather than by throwing.
            var result = new M365BackupOnboardingResult();

            try
            {
                var tenantId = GetTenantId(o365Settings);
                var client = new BackupRestoreGraphClient(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Snapshot before enabling. A missing root or serviceStatus leaves the Before
                // fields null.
                var before = await ReadServiceStatusAsync(client);
                result.ServiceStatusBefore = before?["status"]?.ToString();
                result.DisableReasonBefore = before?["disableReason"]?.ToString();
                result.Log.Info("serviceStatus BEFORE enable: status=" + result.ServiceStatusBefore +
                                ", disableReason=" + result.DisableReasonBefore +
                                ", consumer=" + before?["backupServiceConsumer"] + ".");

                result.Log.Info("POST /solutions/backupRestore/enable appOwnerTenantId=" + tenantId + ".");
                // The enable response is read as if it were a serviceStatus object, with status,
                // disableReason and backupServiceConsumer at its top level.
                var enableResponse = await client.EnableBackupServiceAsync(tenantId);
                ApplyServiceStatus(result, enableResponse);

                // If the response was null or had no status, the service status is read again.
                // That re-read overwrites any partial values the response left.
                if (string.IsNullOrEmpty(result.ServiceStatusAfter))
                    ApplyServiceStatus(result, await ReadServiceStatusAsync(client));

                result.Log.Info("serviceStatus AFTER enable: status=" + result.ServiceStatusAfter +
                                ", disableReason=" + result.DisableReasonAfter +
                                ", consumer=" + result.BackupServiceConsumerAfter + ".");

                // Both checks only add warnings. Neither sets ErrorMessage, so the call still
                // counts as successful.
                if (!result.BillingBoundToUs)
                    result.Log.Warning("backupServiceConsumer is not 'thirdparty' after enable - " +
                                       "the billing binding has not moved to TalleRex. " +
                                       "Check that a billing policy exists for this tenant's TalleRex application.");

                if (result.ServiceEnabled)
                    result.Log.Warning("The service is enabled, but that does NOT mean backups are running. " +
                                       "Reactivate the tenant's protection policies next.");
            }
            catch (Exception ex)
            {
                // Any failure, including one before the enable call, lands here. Before fields may
                // be set while After fields stay empty.
                result.ErrorMessage = ex.Message;
                result.Log.Error("Enable failed: " + ex.Message);
            }

            return result;
        }


        /// <summary>
        /// Reactivates every protection policy on the tenant's Microsoft 365 Backup service.
        ///
        /// The service must be enabled first; enabling the service alone protects nothing.
        ///
        /// Per-policy outcomes are recorded but do not fail the whole operation - one broken policy
        /// must not stop the others from being reactivated.
        /// </summary>
        public async Task<M365BackupOnboardingResult> ReactivateM365BackupPolicies(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var result = new M365BackupOnboardingResult();

            try
            {
                var tenantId = GetTenantId(o365Settings);
                var client = new BackupRestoreGraphClient(
                    tenantId, TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // One read feeds both the Before fields and, through ApplyServiceStatus, the After
                // fields, so both describe the same snapshot.
                var status = await ReadServiceStatusAsync(client);
                result.ServiceStatusBefore = status?["status"]?.ToString();
                result.DisableReasonBefore = status?["disableReason"]?.ToString();
                ApplyServiceStatus(result, status);

                // Activating a policy on a service that is not enabled just fails there. Say that
                // up front instead of letting one identical API error per policy tell the same story.
                if (!result.ServiceEnabled)
                {
                    // Returns before any policy is touched, so PolicyActivations stays empty.
                    result.ErrorMessage = "The tenant's backup service is '" + result.ServiceStatusBefore +
                                          "' (reason '" + result.DisableReasonBefore + "'), so protection " +
                                          "policies cannot be changed. Bind the billing policy first.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                // Workloads and their policies are handled one at a time, in order. A failure
                // listing a workload's policies aborts all remaining workloads through the outer
                // catch, while per-policy failures are absorbed inside ActivateOne.
                foreach (var workload in BackupRestoreGraphClient.Workloads)
                {
                    var policies = await client.GetProtectionPoliciesAsync(workload);

                    foreach (var policy in policies)
                    {
                        result.PolicyActivations.Add(await ActivateOne(client, workload, policy, result));
                    }
                }

                // Zero means no policies in any workload, not just in one.
                if (result.PolicyActivations.Count == 0)
                {
                    result.Log.Warning("This tenant has no protection policies at all, so there is nothing " +
                                       "to reactivate and nothing is being backed up.");
                    return result;
                }

                // Already-active is the remainder after the other outcomes. For example, 5 records
                // with 2 activated, 1 failed and 1 updating report 1 already active.
                result.Log.Info("Activation summary: " + result.ActivatedCount + " activated, " +
                                (result.PolicyActivations.Count - result.ActivatedCount - result.FailedCount - result.InFlightCount) +
                                " already active, " + result.InFlightCount + " already updating, " +
                                result.FailedCount + " failed.");

                // Microsoft reports an activated policy as 'updating', not 'active', at first
                result.Log.Info("Activated policies report 'updating', not 'active' - units reach " +
                                "'protected' over the following minutes to hours.");
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.Log.Error("Reactivation failed: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Builds one policy's outcome record: it counts units on a best-effort basis, skips
        /// policies that need no activation, and otherwise calls activate. Failures of both the
        /// unit count and activation become part of the record instead of propagating.
        /// </summary>
        private static async Task<M365BackupPolicyActivation> ActivateOne(
            BackupRestoreGraphClient client,
            BackupRestoreGraphClient.BackupWorkload workload,
            BackupRestoreGraphClient.ProtectionPolicyItem policy,
            M365BackupOnboardingResult result)
        {
            // StatusAfter starts equal to StatusBefore, so skipped and failed records show an
            // unchanged status.
            var activation = new M365BackupPolicyActivation
            {
                PolicyId = policy.Id,
                DisplayName = policy.DisplayName,
                Workload = workload.Name,
                StatusBefore = policy.Status,
                StatusAfter = policy.Status
            };

            try
            {
                var units = await client.GetPolicyProtectionUnitsAsync(workload, policy.Id);
                // If counting fails, UnitCount keeps its default and only a warning is logged.
                activation.UnitCount = units.Count;
            }
            catch (Exception ex)
            {
                result.Log.Warning("Could not count units for " + workload.Name + "/" + policy.DisplayName + ": " + ex.Message);
            }

            if (!IsActivatable(policy.Status))
            {
                // Only "updating" maps to AlreadyTransitioning. Every other non-activatable
                // status, including null or an unknown value, is reported as AlreadyActive.
                activation.Outcome = string.Equals(policy.Status, "updating", StringComparison.OrdinalIgnoreCase)
                    ? M365BackupActivationOutcome.AlreadyTransitioning
                    : M365BackupActivationOutcome.AlreadyActive;

                // Activating an already-active or updating policy is pointless, so it is skipped here.
                result.Log.Info("Skipped (" + activation.Outcome + "): " + activation);
                return activation;
            }

            try
            {
                var response = await client.ActivateProtectionPolicyAsync(policy.Id);
                // When the response carries no status, "updating" is recorded, the state an
                // activated policy is expected to report at first.
                activation.StatusAfter = response?["status"]?.ToString() ?? "updating";
                activation.Outcome = M365BackupActivationOutcome.Activated;
                result.Log.Info("Activated: " + activation);
            }
            catch (Exception ex)
            {
                // The failure is recorded per policy, so the loop in ReactivateM365BackupPolicies
                // moves on to the next one.
                activation.Outcome = M365BackupActivationOutcome.Failed;
                activation.ErrorMessage = ex.Message;
                result.Log.Error("Activation failed: " + activation);
            }

            return activation;
        }

        /// <summary>
        /// Matching is case-insensitive, and a null status is never activatable.
        /// </summary>
        private static bool IsActivatable(string status)
        {
            // Only inactive policies and those active with errors are activated.
            // Everything else means it is already live or already being changed.
            return string.Equals(status, "inactive", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(status, "activeWithErrors", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the root's serviceStatus object, or null when the root or that property is
        /// missing.
        /// </summary>
        private static async Task<JToken> ReadServiceStatusAsync(BackupRestoreGraphClient client)
        {
            var root = await client.GetBackupRestoreRootAsync();
            return root?["serviceStatus"];
        }

        /// <summary>
        /// A null status leaves earlier values untouched. Otherwise all three After fields are
        /// overwritten, with null for any key the object lacks.
        /// </summary>
        private static void ApplyServiceStatus(M365BackupOnboardingResult result, JToken status)
        {
            if (status == null)
                return;

            result.ServiceStatusAfter = status["status"]?.ToString();
            result.DisableReasonAfter = status["disableReason"]?.ToString();
            result.BackupServiceConsumerAfter = status["backupServiceConsumer"]?.ToString();
        }

        /// <summary>
        /// Parses a Graph date as UTC. Returns null when the field is missing or cannot be parsed,
        /// so a missing field never silently reports as 1/1/0001.
        /// </summary>
        private static System.DateTime? ReadUtcDate(JToken parent, string name)
        {
            // A missing parent, missing field or blank text all give null.
            var text = parent?[name]?.ToString();
            if (string.IsNullOrWhiteSpace(text))
                return null;

            // AssumeUniversal treats text without an offset as UTC, and AdjustToUniversal converts
            // text with an offset to UTC, so the result is always in UTC.
            if (System.DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal,
                    out var parsed))
            {
                return parsed;
            }

            return null;
        }

        /// <summary>
        /// Reads the tenant's Microsoft 365 Backup protection policies, their per-unit statuses,
        /// retention settings and dynamic inclusion rules.
        ///
        /// This is deliberately read-only.
        /// </summary>
        public Task<M365BackupProtectionOverview> GetM365BackupProtectionOverview(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            // Unit rows are left out. Policies, unit counts and rules are still read.
            return BuildProtectionOverview(o365Settings, includeUnits: false);
        }

        /// <summary>
        /// Same as <see cref="GetM365BackupProtectionOverview"/>, plus the protection unit rows of each policy.
        /// </summary>
        public Task<M365BackupProtectionOverview> GetM365BackupProtectionOverviewWithUnits(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            // Also passes the unit lists on to FillProtectionUnitRows for each policy.
            return BuildProtectionOverview(o365Settings, includeUnits: true);
        }

        /// <summary>
        /// Reads the service status, then resolves every policy of every workload in turn. An
        /// exception anywhere stops the walk, keeps the policies gathered so far and sets
        /// ErrorMessage.
        /// </summary>
        private async Task<M365BackupProtectionOverview> BuildProtectionOverview(
            TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings,
            bool includeUnits)
        {
            var overview = new M365BackupProtectionOverview();

            try
            {
                var tenantId = GetTenantId(o365Settings);
                var client = new BackupRestoreGraphClient(
                    tenantId, TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Same lookup as ReadServiceStatusAsync, done inline so the date fields can be
                // read from the same object.
                var status = (await client.GetBackupRestoreRootAsync())?["serviceStatus"];
                overview.ServiceStatus = status?["status"]?.ToString();
                overview.DisableReason = status?["disableReason"]?.ToString();
                overview.BackupServiceConsumer = status?["backupServiceConsumer"]?.ToString();
                overview.ServiceStatusLastModifiedDateTime = ReadUtcDate(status, "lastModifiedDateTime");
                overview.RestoreAllowedTillDateTime = ReadUtcDate(status, "restoreAllowedTillDateTime");
                overview.GracePeriodDateTime = ReadUtcDate(status, "gracePeriodDateTime");
                // The raw JSON is kept alongside the parsed fields, and it is null when
                // serviceStatus is absent.
                overview.RawServiceStatusJson = status?.ToString();

                overview.Log.Info("serviceStatus: status=" + overview.ServiceStatus +
                                  ", disableReason=" + overview.DisableReason +
                                  ", consumer=" + overview.BackupServiceConsumer + ".");

                foreach (var workload in BackupRestoreGraphClient.Workloads)
                {
                    var policies = await client.GetProtectionPoliciesAsync(workload);
                    overview.Log.Info(workload.Name + ": " + policies.Count + " policy/policies.");

                    foreach (var policy in policies)
                    {
                        // Exceptions from ResolvePolicy are not caught per policy, so one failing
                        // policy ends the overview for the remaining ones.
                        overview.Policies.Add(await ResolvePolicy(client, workload, policy, overview, includeUnits));
                    }
                }

                if (overview.HasInactivePolicyWhileEnabled)
                    overview.Log.Warning("The backup service is enabled but at least one protection policy is " +
                                         "inactive, which means its units are NOT being backed up.");
            }
            catch (Exception ex)
            {
                overview.ErrorMessage = ex.Message;
                overview.Log.Error("Could not read protection policies: " + ex.Message);
            }

            return overview;
        }

        private static async Task<M365BackupProtectionPolicy> ResolvePolicy(
            BackupRestoreGraphClient client,
            BackupRestoreGraphClient.BackupWorkload workload,
            BackupRestoreGraphClient.ProtectionPolicyItem policy,
            M365BackupProtectionOverview overview,
            bool includeUnits)
        {
            // The application falls back from display name to ID, and the user from email to
            // display name.
            var resolved = new M365BackupProtectionPolicy
            {
                Id = policy.Id,
                DisplayName = policy.DisplayName,
                Workload = workload.Name,
                Status = policy.Status,
                CreatedDateTime = policy.CreatedDateTime,
                LastModifiedDateTime = policy.LastModifiedDateTime,
                LastModifiedByApplication = policy.LastModifiedBy?.Application?.DisplayName ?? policy.LastModifiedBy?.Application?.Id,
                LastModifiedByUser = policy.LastModifiedBy?.User?.Email ?? policy.LastModifiedBy?.User?.DisplayName
            };

            if (policy.RetentionSettings != null)
            {
                // Each non-null retention setting becomes one line of text from DescribeRetention.
                resolved.RetentionSummary = policy.RetentionSettings
                    .Where(r => r != null)
                    .Select(DescribeRetention)
                    .ToList();
            }

            // The full list is required for the count and the per-status and per-source breakdowns.
            var units = await client.GetPolicyProtectionUnitsAsync(workload, policy.Id);
            // This unit list is fetched even when includeUnits is false, because the counts below
            // need it.
            resolved.UnitCount = units.Count;

            foreach (var unit in units)
            {
                // An empty status is grouped under "<null>". For statuses active, active and null
                // the result is {active: 2, <null>: 1}.
                var statusKey = string.IsNullOrEmpty(unit.Status) ? "<null>" : unit.Status;
                // When the key is absent, TryGetValue leaves the count at 0, so the first unit
                // stores 1.
                resolved.UnitCountsByStatus.TryGetValue(statusKey, out var statusCount);
                resolved.UnitCountsByStatus[statusKey] = statusCount + 1;

                var sourceKey = string.IsNullOrEmpty(unit.ProtectionSources) ? "<null>" : unit.ProtectionSources;
                resolved.UnitCountsByProtectionSource.TryGetValue(sourceKey, out var sourceCount);
                resolved.UnitCountsByProtectionSource[sourceKey] = sourceCount + 1;

                if (unit.Error != null)
                    resolved.ErroredUnitCount++;
            }

            // The list already fetched is handed over together with the client, and the filled
            // rows and name-resolution message are copied onto the policy.
            if (includeUnits)
            {
                var unitList = new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionUnitList
                {
                    Workload = workload.Name,
                    PolicyId = policy.Id
                };

                await FillProtectionUnitRows(client, workload, policy.Id, units, unitList);

                resolved.Units = unitList.Units;
                resolved.UnitNameResolutionMessage = unitList.NameResolutionMessage;
            }

            // Inclusion rules are read for every policy, whether or not unit rows were requested.
            var rules = await client.GetPolicyInclusionRulesAsync(workload, policy.Id);
            resolved.InclusionRules = rules.Select(r => new M365BackupInclusionRule
            {
                Id = r.Id,
                DisplayName = r.DisplayName,
                Status = r.Status,
                IsAutoApplyEnabled = r.IsAutoApplyEnabled,
                Expression = r.Expression,
                ErrorCode = r.Error?.Code
            }).ToList();

            overview.Log.Info("Policy resolved: " + resolved);

            // Only policies that already have units trigger this warning.
            if (resolved.UnitCount > 0 && !resolved.AutoEnrolsNewItems)
                overview.Log.Warning(workload.Name + "/" + resolved.DisplayName + ": no dynamic inclusion rule " +
                                     "is in force, so new items in this workload will NOT be protected automatically.");

            if (resolved.ErroredUnitCount > 0)
                overview.Log.Warning(workload.Name + "/" + resolved.DisplayName + ": " + resolved.ErroredUnitCount +
                                     " of " + resolved.UnitCount + " units report an error.");

            return resolved;
        }

        /// <summary>
        /// Example: interval "PT12H" and period "P30D" give "every 12 hours, kept 30 days". With no
        /// interval, only "kept 30 days" is returned.
        /// </summary>
        private static string DescribeRetention(BackupRestoreGraphClient.RetentionSettingItem setting)
        {
            var interval = DescribeIso8601(setting.Interval);
            var period = DescribeIso8601(setting.Period);

            if (string.IsNullOrEmpty(interval))
                return "kept " + period;

            return "every " + interval + ", kept " + period;
        }

        /// <summary>
        /// Converts the ISO 8601 durations Graph uses for retention ("PT12H", "P30DT0H") into words
        /// (12 hours, 30 days). Unknown shapes and durations without a non-zero part are returned
        /// verbatim rather than guessed at.
        /// </summary>
        private static string DescribeIso8601(string value)
        {
            // Null and empty input both give null, which DescribeRetention treats as no interval.
            if (string.IsNullOrEmpty(value))
                return null;

            // For values made of several '/'-separated segments only the last one is described
            var body = value.Contains('/') ? value.Split('/').Last() : value;

            // Only whole-number parts match, so a value such as "PT1.5H" fails and is returned as
            // written. M before T means months and after T means minutes: "P1Y2M" gives "1 year 2
            // months", and "PT2M" gives "2 minutes".
            var match = System.Text.RegularExpressions.Regex.Match(
                body,
                @"^P(?:(?<y>\d+)Y)?(?:(?<mo>\d+)M)?(?:(?<w>\d+)W)?(?:(?<d>\d+)D)?(?:T(?:(?<h>\d+)H)?(?:(?<mi>\d+)M)?(?:(?<s>\d+)S)?)?$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            if (!match.Success)
                return body;

            var parts = new System.Collections.Generic.List<string>();
            AppendPart(parts, match.Groups["y"], "year");
            AppendPart(parts, match.Groups["mo"], "month");
            AppendPart(parts, match.Groups["w"], "week");
            AppendPart(parts, match.Groups["d"], "day");
            AppendPart(parts, match.Groups["h"], "hour");
            AppendPart(parts, match.Groups["mi"], "minute");
            AppendPart(parts, match.Groups["s"], "second");

            // Zero parts are dropped, so "P30DT0H" gives "30 days". When nothing non-zero remains,
            // as with "PT0H" or a bare "P", the segment is returned as written.
            return parts.Count > 0 ? string.Join(" ", parts) : body;
        }

        /// <summary>
        /// Adds nothing for an absent group, a zero or a number too large for int. Otherwise 1
        /// gives "1 day" and 3 gives "3 days".
        /// </summary>
        private static void AppendPart(System.Collections.Generic.List<string> parts, System.Text.RegularExpressions.Group group, string unit)
        {
            if (!group.Success || !int.TryParse(group.Value, out var amount) || amount == 0)
                return;

            parts.Add(amount == 1 ? "1 " + unit : amount + " " + unit + "s");
        }

        #endregion
    }
}
