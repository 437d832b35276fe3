/*
 * Reads Azure storage-tier metrics, reservation data and Azure Plan subscription results, and
 * ensures a tenant has a Microsoft 365 Backup billing policy. Each Azure call builds a fresh REST
 * client from the tenant id (and sometimes the subscription id) taken from the organization
 * settings. The billing-policy methods open a SharePoint Online PowerShell runspace and read
 * policies with Get-SPOAppBillingPolicies. When no policy is bound to the TalleRex tenant
 * application, they create a Syntex pay-as-you-go account through ARM and then activate it in
 * SharePoint, deleting the account again if activation fails.
 */
using TalleRex.Base.Configuration;
using TalleRex.Base.Exceptions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.SharePointOnline;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
{
    public AzureStorageTierUsage GetStorageTierUsage(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
    {
        try
        {
            // Uses the tenant application's credentials, scoped to the organization's own
            // subscription; the partner reservation and Azure Plan clients below use the partner
            // application with a refresh token instead.
            GetClientParameters(o365Settings, out string tenantId, out string subscriptionId);
            AzureRestApiClientAzureMonitor azure = new(
                tenantId, subscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);

            // The metrics scope is the blob service of the storage account, not the account
            // itself, because the per-tier blob capacity and count metrics are reported there.
            string scope = $"/subscriptions/{subscriptionId}" +
                $"/resourceGroups/{resourceGroupName}" +
                $"/providers/Microsoft.Storage/storageAccounts/{accountName}/blobServices/default";
            DateTime to = DateTime.UtcNow;
            // A 48-hour window of hourly (PT1H) averages gives each tier enough samples that a
            // recent non-null point is found even when the newest hours have no value yet.
            DateTime from = to.AddHours(-48);

            // The filter splits the result into one series per tier dimension value, so each
            // series in capacity stands for one access tier.
            AzureMetricQueryResult capacity = azure.QueryMetrics(scope, "BlobCapacity", "Average", from, to, "PT1H", "Tier eq '*'", SearchBatchSize, null);
            AzureMetricQueryResult blobCount = azure.QueryMetrics(scope, "BlobCount", "Average", from, to, "PT1H", "Tier eq '*'", SearchBatchSize, null);

            List<AzureStorageTierUsageItem> tiers = new();
            DateTime? asOfUtc = null;
            // A null result or null Series list yields no tiers, giving an empty Tiers array and a
            // total of zero.
            foreach (AzureMetricSeries series in capacity?.Series ?? [])
            {
                AzureMetricPoint latestCapacity = LatestPoint(series);
                if (latestCapacity == null)
                {
                    // A tier whose series has no non-null sample is left out entirely rather than
                    // reported with zero capacity.
                    continue;
                }

                // asOfUtc ends up as the newest timestamp across all tiers, so it can be more
                // recent than some individual tier's sample.
                if (!asOfUtc.HasValue || latestCapacity.TimeStamp > asOfUtc.Value)
                {
                    asOfUtc = latestCapacity.TimeStamp;
                }

                // Count series are paired with capacity series by tier name, ignoring case; a tier
                // with no matching count series gets a BlobCount of 0.
                AzureMetricSeries countSeries = (blobCount?.Series ?? [])
                    .FirstOrDefault(other => string.Equals(other.DimensionValue, series.DimensionValue, StringComparison.OrdinalIgnoreCase));
                tiers.Add(new AzureStorageTierUsageItem
                {
                    Tier = series.DimensionValue,
                    CapacityBytes = latestCapacity.Value ?? 0,
                    BlobCount = LatestPoint(countSeries)?.Value ?? 0,
                });
            }

            AzureStorageTierUsage usage = new()
            {
                AccountName = accountName,
                ResourceGroupName = resourceGroupName,
                Tiers = [.. tiers],
                TotalCapacityBytes = tiers.Sum(tier => tier.CapacityBytes),
                AsOfUtc = asOfUtc,
            };

            AzureRestApiClientStorageAccounts storageAccounts = new(
                tenantId, subscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
            // The lifecycle lookup has its own try so that failing to read the management policy
            // downgrades to a warning and the metric usage is still returned.
            try
            {
                AzureStorageLifecycleRule[] rules = storageAccounts.GetManagementPolicy(resourceGroupName, accountName)?.Properties?.Policy?.Rules;
                // A policy that exists but has an empty rule list counts as no lifecycle policy.
                usage.LifecyclePolicyExists = rules != null && rules.Length > 0;
                usage.LifecycleRuleCount = rules?.Length ?? 0;
            }
            catch (Exception ex)
            {
                Log.WriteWarning($"GetStorageTierUsage: no lifecycle policy for {accountName} ({ex.Message})");
                // LifecycleRuleCount keeps its default in this branch because only the existence
                // flag is reset.
                usage.LifecyclePolicyExists = false;
            }
            return usage;
        }
        catch (AggregateException ex)
        {
            Log.WriteError(nameof(GetStorageTierUsage), ex);
            // Rethrows the first inner exception with its original stack trace, so callers see the
            // real REST failure instead of the wrapper.
            ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (Exception exc)
        {
            Log.WriteError(nameof(GetStorageTierUsage), exc);
            throw;
        }
    }

    public AzureReservationRecommendationItem[] GetReservationRecommendations(OrganizationO365Settings o365Settings, string lookBackPeriod)
    {
        try
        {
            GetClientParameters(o365Settings, out string tenantId, out string subscriptionId);
            AzureRestApiClientReservations api = new(
                tenantId, subscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
            // lookBackPeriod is passed through unchanged to the reservations client.
            return api.GetReservationRecommendations(lookBackPeriod).ToArray();
        }
        catch (AggregateException ex)
        {
            Log.WriteError(nameof(GetReservationRecommendations), ex);
            ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (Exception exc)
        {
            Log.WriteError(nameof(GetReservationRecommendations), exc);
            throw;
        }
    }

    public AzureReservationItem[] GetPartnerReservations(OrganizationO365Settings o365Settings)
    {
        try
        {
            // Reservations are read with partner credentials, so only reservations visible to the
            // partner application are returned.
            return CreatePartnerReservationsClient(o365Settings).GetReservations().ToArray();
        }
        catch (AggregateException ex)
        {
            Log.WriteError(nameof(GetPartnerReservations), ex);
            ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (Exception exc)
        {
            Log.WriteError(nameof(GetPartnerReservations), exc);
            throw;
        }
    }

    public AzureReservationUtilizationItem[] GetPartnerReservationUtilization(OrganizationO365Settings o365Settings, string reservationOrderId, string reservationId, bool daily, DateTime from, DateTime to)
    {
        try
        {
            // daily is passed straight to the client to choose the utilization granularity between
            // from and to.
            return CreatePartnerReservationsClient(o365Settings)
                .GetReservationUtilization(reservationOrderId, reservationId, daily, from, to).ToArray();
        }
        catch (AggregateException ex)
        {
            Log.WriteError(nameof(GetPartnerReservationUtilization), ex);
            ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
            throw;
        }
        catch (Exception exc)
        {
            Log.WriteError(nameof(GetPartnerReservationUtilization), exc);
            throw;
        }
    }

    private AzureRestApiClientReservations CreatePartnerReservationsClient(OrganizationO365Settings o365Settings)
    {
        // Only the tenant id is resolved; the client gets a null subscription id, so calls through
        // it are not bound to one subscription.
        GetClientParameters(o365Settings, out string tenantId);
        return new AzureRestApiClientReservations(
            tenantId, null,
            TalleRexApplicationClientId,
            TalleRexApplicationClientSecret,
            ApiAuthRefreshToken,
            HttpClientFactory);
    }

    // Returns the newest usable (non-null) sample in a series, or null when the series carries no data.
    private static AzureMetricPoint LatestPoint(AzureMetricSeries series)
    {
        // A null series or null point list returns null. Points whose Value is null are skipped,
        // so a trailing empty hour does not hide an earlier real sample.
        return series?.Points?
            .Where(point => point.Value.HasValue)
            .OrderByDescending(point => point.TimeStamp)
            .FirstOrDefault();
    }

    private static string ReadExtended(Dictionary<string, string> extendedProperties, string key)
    {
        // A null dictionary or a missing key both give null.
        return extendedProperties != null && extendedProperties.TryGetValue(key, out string value) ? value : null;
    }

    private static decimal? ReadSavings(Dictionary<string, string> extendedProperties)
    {
        // Reads the savings figure from the "annualSavingsAmount" extended property.
        string raw = ReadExtended(extendedProperties, "annualSavingsAmount");
        // Parsing uses the invariant culture with NumberStyles.Any, so "1,234.50" becomes 1234.50;
        // blank, missing or unparsable text gives null instead of an exception.
        return !string.IsNullOrWhiteSpace(raw) && decimal.TryParse(raw, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal parsed) ? parsed : null;
    }

    public Task<NewCreatedSubscription> CreateSubscriptionInAzurePlan(OrganizationO365Settings settings, string subscriptionFriendlyName, string aliasForNewSubscription)
    {
        // Validation happens in this non-async method, so a null settings or missing tenant id
        // throws at the call itself rather than inside the returned task.
        _ = settings ?? throw new ArgumentNullException(nameof(settings));
        // The "D" format gives the hyphenated 36-character GUID form.
        string tenantId = (settings.TenantId ?? throw new ArgumentException("The organization settings have no tenant id.", nameof(settings))).ToString("D", CultureInfo.InvariantCulture);
        return CreateSubscriptionInAzurePlanAsync(subscriptionFriendlyName, aliasForNewSubscription, tenantId);
    }

    private async Task<NewCreatedSubscription> CreateSubscriptionInAzurePlanAsync(string subscriptionFriendlyName, string aliasForNewSubscription, string tenantId)
    {
        NewCreatedSubscription result = await AzurePlanSubscriptionsAction(azure => azure.CreateSubscriptionInAzurePlan(tenantId, subscriptionFriendlyName, aliasForNewSubscription));
        // A completed HTTP call is not treated as success on its own; the returned body is checked
        // before the result is handed back.
        EnsureSubscriptionRequestAccepted(result, aliasForNewSubscription);
        return result;
    }

    private static void EnsureSubscriptionRequestAccepted(NewCreatedSubscription result, string aliasName)
    {
        // 202 from Azure tells us the creation is "Accepted" and it could end up in "Failed".
        string state = result?.Properties?.ProvisioningState;
        // A missing subscription id, or a Failed or Canceled state compared without regard to
        // case, is rejected. For example, "Accepted" with an id passes, and "Succeeded" without an
        // id throws.
        if (string.IsNullOrEmpty(result?.Properties?.SubscriptionId) ||
            string.Equals(state, "Failed", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(state, "Canceled", StringComparison.OrdinalIgnoreCase))
        {
            throw new BusinessErrorException(new BusinessError[]
            {
                new BusinessError() { Message =
                    $"Azure did not create the subscription (request '{aliasName}', " +
                    $"state '{state ?? "none"}'). Retry Create Subscription; if it fails again, " +
                    "check the customer's Azure Plan in Partner Center."
                }
            });
        }
    }

    private static BillingAccount SelectPartnerBillingAccount(BillingAccount[] accounts)
    {
        // A null array is treated as empty. Array.Find returns the first account that has both the
        // partner agreement type and Active status, so when several qualify, the earlier one wins.
        BillingAccount agreement = Array.Find(accounts ?? Array.Empty<BillingAccount>(), a =>
            string.Equals(a.Properties?.AgreementType, "MicrosoftPartnerAgreement", StringComparison.OrdinalIgnoreCase) &&
            string.Equals(a.Properties?.AccountStatus, "Active", StringComparison.OrdinalIgnoreCase));
        return agreement ?? throw new BusinessErrorException(new BusinessError[]
        {
            new BusinessError()
            {
                // The fixed code lets callers tell a missing Azure Plan apart from other business
                // errors.
                Code = "AZURE_PLAN_UNAVAILABLE",
                Message = "No active Microsoft Partner Agreement billing account is visible to the partner application, so the customer's Azure Plan cannot be located."
            }
        });
    }

    private AzureRestApiClientAzurePlanSubscriptions GetAzurePlanSubscriptionsClient()
    {
        // Uses the partner id and partner application with the refresh token, so subscriptions are
        // created under the partner's delegated access rather than the tenant application.
        return new AzureRestApiClientAzurePlanSubscriptions(
            CSPartnerId,
            TalleRexApplicationClientId,
            TalleRexApplicationClientSecret,
            ApiAuthRefreshToken,
            HttpClientFactory);
    }

    // Runs an ARM delegated-admin call, translating failures into a
    // BusinessErrorException so the message reaches the caller.
    private async Task<T> AzurePlanSubscriptionsAction<T>(Func<AzureRestApiClientAzurePlanSubscriptions, Task<T>> action)
    {
        try
        {
            // Client creation sits inside the try so that its failures are also converted.
            AzureRestApiClientAzurePlanSubscriptions azure = GetAzurePlanSubscriptionsClient();
            return await action(azure);
        }
        catch (BusinessErrorException)
        {
            // Business errors raised by the action, such as the acceptance check, pass through
            // unchanged instead of being wrapped a second time by the general catch below.
            throw;
        }
        catch (AzureRestApiException exc)
        {
            // The REST error code is kept alongside the message so callers can branch on it.
            throw new BusinessErrorException(new BusinessError[]
            {
                new BusinessError() { Code = exc.ErrorCode, Message = exc.Message }
            });
        }
        catch (Exception exc)
        {
            throw new BusinessErrorException(new BusinessError[]
            {
                new BusinessError() { Message = exc.Message }
            });
        }
    }

    /// <summary>
    /// Read-only check of the tenant's Microsoft 365 Backup billing policies.
    /// </summary>
    public M365BackupBillingPolicyResult GetM365BackupBillingPolicies(OrganizationO365Settings o365Settings)
    {
        // result is created outside the delegate so that AdminUrl, log lines and any policies read
        // before a failure are still returned by the catch below.
        M365BackupBillingPolicyResult result = new();
        try
        {
            return RunWithProcessException(() =>
            {
                string tenantId = GetTenantId(o365Settings);
                string adminUrl = ResolveSharePointAdminUrl(o365Settings, tenantId);
                result.AdminUrl = adminUrl;
                using Runspace runSpace = SpoRunspaceExtensions.OpenRunspaceForSpo();
                SpoRunspaceExtensions.ConnectSpoSession(runSpace, adminUrl,
                    TalleRexTenantApplicationClientId, tenantId, MsolTenantApplicationClientCertificate);
                // The log is kept on the result, so callers receive the steps taken as well as the
                // outcome.
                result.Log.Info($"Connected to {adminUrl} as {TalleRexTenantApplicationClientId}.");
                ReadPolicies(runSpace, result);
                return result;
            });
        }
        catch (Exception exc)
        {
            // Failures are reported through ErrorMessage, and nothing is thrown to the caller.
            result.ErrorMessage = exc.Message;
            result.Log.Error("Reading billing policies failed: " + exc.Message);
            return result;
        }
    }

    /// <summary>
    /// Ensures the tenant has a billing policy for the TalleRex application,
    /// creating one when it does not.
    /// </summary>
    public M365BackupBillingPolicyResult EnsureM365BackupBillingPolicy(OrganizationO365Settings o365Settings,
        string subscriptionId, string resourceGroup, string region)
    {
        // As in the read-only method, result lives outside the delegate so that partial progress
        // and the log survive an exception.
        M365BackupBillingPolicyResult result = new();
        try
        {
            return RunWithProcessException(() =>
            {
                string tenantId = GetTenantId(o365Settings);
                string adminUrl = ResolveSharePointAdminUrl(o365Settings, tenantId);
                result.AdminUrl = adminUrl;
                using Runspace runSpace = SpoRunspaceExtensions.OpenRunspaceForSpo();
                SpoRunspaceExtensions.ConnectSpoSession(runSpace, adminUrl,
                    TalleRexTenantApplicationClientId, tenantId, MsolTenantApplicationClientCertificate);
                result.Log.Info($"Connected to {adminUrl} as {TalleRexTenantApplicationClientId}.");

                ReadPolicies(runSpace, result);
                // The existing policy is checked first because, as the message below states, only
                // one billing policy is allowed per application, so creating a second one is not
                // attempted.
                if (result.OurPolicy != null)
                {
                    if (result.OurPolicy.IsUsableForBackup)
                    {
                        result.Log.Info("A usable billing policy already exists; leaving it unchanged.");
                        return result;
                    }
                    // An unusable existing policy is reported, not repaired; the method returns
                    // without touching Azure or SharePoint.
                    result.ErrorMessage = "This tenant already has a billing policy bound to the TalleRex application, " +
                        $"but it is not usable for Microsoft 365 Backup ({result.OurPolicy}). " +
                        "Microsoft allows only one billing policy per application, so it must be corrected or removed before a new one can be created.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                // Subscription, resource group and region are resolved only when creation is
                // needed, using the passed values and the settings.
                AzureBillingTarget target = ResolveAzureBillingTarget(o365Settings, subscriptionId, resourceGroup, region, result.Log);
                result.Log.Info($"Creating billing policy: application={TalleRexTenantApplicationClientId}, " +
                    $"subscription={target.SubscriptionId}, resourceGroup={target.ResourceGroup}, " +
                    $"region={target.Region}, usageCharges={BackupUsageCharges}.");
                CreatePolicy(o365Settings, runSpace, tenantId, adminUrl, target, result.Log);
                // ReadPolicies appends to Policies, so the list is cleared first; without this,
                // the re-read would duplicate every earlier entry.
                result.Policies.Clear();
                ReadPolicies(runSpace, result);
                // Created is set once CreatePolicy returns without throwing, even if the re-read
                // below does not find the policy.
                result.Created = true;
                // OurPolicy is still null here if the re-read returns nothing, because
                // ReadPolicies leaves it untouched on empty output.
                if (result.OurPolicy == null)
                {
                    result.ErrorMessage = "New-SPOAppBillingPolicy reported success but no policy for the TalleRex application came back from Get-SPOAppBillingPolicies.";
                    result.Log.Error(result.ErrorMessage);
                }
                else
                {
                    result.Log.Info($"Billing policy created: {result.OurPolicy}");
                }
                return result;
            });
        }
        catch (Exception exc)
        {
            result.ErrorMessage = exc.Message;
            // The full exception text, not just its message, goes into the log here.
            result.Log.Error($"Ensuring the Microsoft 365 Backup billing policy failed: {exc}");
            return result;
        }
    }

    private void ReadPolicies(Runspace runSpace, M365BackupBillingPolicyResult result)
    {
        PSCommand command = new PSCommand().AddCommand("Get-SPOAppBillingPolicies");
        IReadOnlyList<PSObject> output = runSpace.InvokeSpoCommand(command);
        // On empty output the method returns before setting OurPolicy, so OurPolicy keeps whatever
        // value it had before.
        if (output.Count == 0)
        {
            result.Log.Info("Get-SPOAppBillingPolicies returned nothing: the tenant owns no billing policies.");
            return;
        }
        foreach (PSObject psObject in output)
        {
            M365BackupBillingPolicy policy = new()
            {
                ApplicationId = SpoRunspaceExtensions.GetPropertyValue(psObject, "ApplicationId", "AppId", "ApplicationID"),
                AzureSubscriptionId = psObject.GetPropertyValue("AzureSubscriptionId", "SubscriptionId"),
                ResourceGroup = psObject.GetPropertyValue("ResourceGroup", "ResouceGroup"),
                AzureRegion = psObject.GetPropertyValue("AzureRegion", "Region"),
                UsageCharges = psObject.GetPropertyValue("UsageCharges", "UsageChargeModel", "ChargeModel"),
                SubscriptionState = psObject.GetPropertyValue("SubscriptionState", "State", "Status"),
            };
            string isActivated = psObject.GetPropertyValue("IsActivated", "Activated");
            // bool.TryParse ignores case, so "True" and "true" both give true; a missing or
            // unrecognised value counts as not activated.
            policy.IsActivated = bool.TryParse(isActivated, out bool activatedFlag) && activatedFlag;
            // A policy counts as ours only when it has a non-empty application id equal to the
            // tenant application client id, ignoring case.
            policy.IsOurApp = !string.IsNullOrEmpty(policy.ApplicationId) &&
                string.Equals(policy.ApplicationId, TalleRexTenantApplicationClientId, StringComparison.OrdinalIgnoreCase);
            result.Policies.Add(policy);
            result.Log.Info($"Billing policy found: {policy}");
        }
        // Find returns the first matching policy, or null when none is bound to the TalleRex
        // application.
        result.OurPolicy = result.Policies.Find(p => p.IsOurApp);
    }

    private void CreatePolicy(OrganizationO365Settings o365Settings, Runspace runSpace,
        string tenantId, string adminUrl, AzureBillingTarget target, ExternalLog log)
    {
        // The client is scoped to the target subscription so the provider registration, group
        // check, PUT and rollback all act on that subscription.
        AzureRestApiClientBase azure = new(
            tenantId, target.SubscriptionId,
            TalleRexTenantApplicationClientId,
            TalleRexTenantApplicationClientSecret,
            HttpClientFactory);

        // The Syntex provider is registered before the PUT, since the account resource below is of
        // that provider's type.
        azure.RegisterResourceProviderIfNotExists(SyntexProviderNamespace);
        // The resource group is checked up front so that a missing group produces a clear message
        // instead of a failed PUT.
        if (!azure.CheckResourceGroupExistence(target.ResourceGroup))
        {
            throw new BasePanelException($"Resource group '{target.ResourceGroup}' does not exist in Azure subscription {target.SubscriptionId}, " +
                "so the Microsoft 365 Backup billing policy cannot be created there. Create it, or supply a different resource group and region.");
        }
        // This one GUID is both the ARM resource name of the account and the id passed to
        // SharePoint activation, linking the two steps.
        string billingPolicyId = Guid.NewGuid().ToString();
        var payLoad = new
        {
            location = target.Region,
            properties = new
            {
                consentId = $"App_{Guid.NewGuid()}",
                applicationArmId = TalleRexTenantApplicationClientId,
                identityType = BackupBillingIdentityType,
                usageCharges = BackupUsageCharges,
                scope = BackupBillingScope,
                services = BackupBillingService,
            },
        };
        JObject createResult = azure.PutResource<JObject>(target.ResourceGroup, SyntexProviderNamespace,
            SyntexAccountsResourceType, billingPolicyId, SyntexAccountsApiVersion, payLoad);
        log.Info($"Azure pay-as-you-go account created: id={billingPolicyId}, " +
            $"provisioningState={createResult?["properties"]?["provisioningState"]}.");

        // Activation is the second half of a two-step creation; if it throws, the account already
        // created in Azure would otherwise be left behind.
        try
        {
            PSObject activation = runSpace.ActivateAppBillingPolicy(adminUrl,
                TalleRexTenantApplicationClientId, tenantId, MsolTenantApplicationClientCertificate, billingPolicyId);
            log.Info($"SharePoint activated the billing policy: isActivated={activation.GetPropertyValue("IsActivated")}, " +
                $"subscriptionState={activation.GetPropertyValue("SubscriptionState")}.");
        }
        catch
        {
            // The rollback catches its own errors, so the bare throw always rethrows the
            // activation failure, not a delete error.
            RemoveOrphanedBillingAccount(azure, target, billingPolicyId, log);
            throw;
        }
    }

    /// <summary>
    /// Deletes the pay-as-you-go account New-SPOAppBillingPolicy failed to resolve,
    /// so a retry does not stack accounts on the application.
    /// </summary>
    private void RemoveOrphanedBillingAccount(AzureRestApiClientBase azure, AzureBillingTarget target,
                                              string billingPolicyId, ExternalLog log)
    {
        // Any delete failure is logged as a warning and swallowed, so the caller still sees the
        // activation error that triggered the rollback.
        try
        {
            azure.DeleteResource(target.ResourceGroup, SyntexProviderNamespace,
                SyntexAccountsResourceType, billingPolicyId, SyntexAccountsApiVersion);
            // The account id is logged so the rolled-back resource can be matched against the
            // earlier creation log line.
            log.Info($"Rolled back the Azure pay-as-you-go account {billingPolicyId} after activation failed.");
        }
        catch (Exception exc)
        {
            log.Warning($"Could not roll back the Azure pay-as-you-go account {billingPolicyId} in resource group " +
                $"{target.ResourceGroup} of subscription {target.SubscriptionId}: {exc.Message}. " +
                "It must be removed by hand before this can be retried.");
        }
    }
}
