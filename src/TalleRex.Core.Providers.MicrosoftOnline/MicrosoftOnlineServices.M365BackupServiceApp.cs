/*
 * Exposes Azure resource queries and the Microsoft 365 Backup service-app lifecycle for one
 * tenant's settings: listing virtual networks, building backup packages, and reading, registering
 * and activating, cancelling and removing our own backup service app. Each service-app method
 * resolves the tenant id, builds a Graph client and writes its progress into the Log of the status
 * record it returns. These four methods catch their own exceptions and report Error through Status
 * and ErrorMessage; GetAzureVirtualNetworks logs and rethrows instead. Writes that change
 * controllership use a delegated token from an authorization code, while status reads and removal
 * use an application token, and each write reads tenant state before acting and again after.
 */
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net.Http;
using System.Net.Mail;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Maps each virtual network in the resource group to an AzureVirtualNetwork and keeps only
        /// the first address prefix as AddressRange: a network with prefixes A and B reports A, and
        /// an empty prefix list gives null. A subnet with no network security group gets a null
        /// NetworkSecurityGroupId.
        /// </summary>
        public AzureVirtualNetwork[] GetAzureVirtualNetworks(OrganizationO365Settings o365Settings, string resourceGroupName)
        {
            try
            {
                // Settings are validated before any client is built; a failure here goes to the
                // catch below, is logged and rethrown like any other.
                CheckSettingCorrectness(o365Settings);

                // The cast requires the domain-services client to be an AzureRestApiClientBase;
                // any other type throws InvalidCastException, which is logged and rethrown.
                var client = (AzureRestApiClientBase)GetClientDomainServices(o365Settings);

                return client.GetVirtualNetworks(resourceGroupName)
                    .Select(network => new AzureVirtualNetwork
                    {
                        Name = network.Name,
                        LocationName = network.LocationName,
                        AddressRange = network.Properties.AddressSpace.AddressPrefixes.FirstOrDefault(),
                        Subnets = network.Properties.Subnets
                            .Select(subnet => new AzureSubnet
                            {
                                Name = subnet.Name,
                                AddressRange = subnet.Properties.AddressPrefix,
                                NetworkSecurityGroupId = subnet.Properties.NetworkSecurityGroup?.Id
                            })
                            .ToArray()
                    })
                    .ToArray();
            }
            catch (Exception e)
            {
                Log.WriteError(e);
                // A bare throw keeps the original stack trace for the caller after the error has
                // been logged.
                throw;
            }
        }

        /// <summary>
        /// Builds a package provider: resolves tenant and subscription, checks the subscription,
        /// then lists recovery-services vaults, SQL servers and blob backup vaults once up front
        /// and hands all three lists to the provider.
        /// </summary>
        private AzureBackupsPackageProvider GetAzureBackupsPackageProvider(OrganizationO365Settings o365Settings)
        {
            string tenantId, subscriptionId;

            GetClientParameters(o365Settings, out tenantId, out subscriptionId);

            var authParameters = new AzureApiAuthParameters
            {
                SubscriptionId = subscriptionId,
                TenantId = tenantId,
                TenantApplicationId = TalleRexTenantApplicationClientId,
                TenantApplicationSecret = TalleRexTenantApplicationClientSecret,
                TenantApplicationCertificateBase64 = MsolTenantApplicationClientCertificate
            };

            // Checked before any REST call, so a tenant without a subscription fails fast with a
            // plain Exception and no network traffic.
            if (string.IsNullOrEmpty(authParameters.SubscriptionId))
            {
                throw new Exception("SubscriptionId can't be empty");
            }

            // The REST client is built from the application secret only, while the authParameters
            // passed to the provider carry the certificate as well.
            var restClient = new AzureRestApiClientBase(authParameters.TenantId, subscriptionId, authParameters.TenantApplicationId, authParameters.TenantApplicationSecret, HttpClientFactory);

            // The three lists are fetched synchronously, one after another, before the provider
            // exists; a failure in any of them propagates and no provider is returned.
            var recoveryServicesVaults = restClient.GetRecoveryServicesVaults();
            var sqlServers = restClient.GetSqlServers();
            var blobBackupVaults = restClient.GetBlobBackupVaults();

            return new AzureBackupsPackageProvider(authParameters, recoveryServicesVaults, sqlServers, blobBackupVaults, HttpClientFactory);
        }

        public async Task<AzureBackupPackage> GetAzureBackupPackage(OrganizationO365Settings o365Settings)
        {
            // Building the provider, including its three list calls, runs before the await; any
            // exception from it or from GetBackupPackage reaches the caller unhandled.
            return await GetAzureBackupsPackageProvider(o365Settings).GetBackupPackage();
        }

        /// <summary>
        /// Unlike GetAzureBackupPackage, failures inside the try are written to the returned
        /// package instead of thrown. GetTenantId runs outside the try, so a failure there still
        /// throws to the caller.
        /// </summary>
        public Task<AzureBackupPackage> GetMicrosoft365BackupPackage(OrganizationO365Settings o365Settings)
        {
            var tenantId = GetTenantId(o365Settings);

            // Success starts true and is cleared only by the catch below.
            var package = new AzureBackupPackage
            {
                Log = new ExternalLog(),
                Success = true
            };

            package.Log.Info("GetMicrosoft365BackupPackage started: TenantId=" + tenantId + ", ApplicationId=" + TalleRexTenantApplicationClientId);

            try
            {
                var authParameters = new AzureApiAuthParameters
                {
                    TenantId = tenantId,
                    TenantApplicationId = TalleRexTenantApplicationClientId,
                    TenantApplicationCertificateBase64 = MsolTenantApplicationClientCertificate,
                    TenantApplicationSecret = TalleRexTenantApplicationClientSecret
                };

                // The provider gets empty vault, server and blob-vault arrays, so it holds none of
                // those resources; only FillMicrosoft365Backups is called, and it writes into this
                // same package.
                new AzureBackupsPackageProvider(authParameters, Array.Empty<string>(), Array.Empty<string>(), Array.Empty<string>(), HttpClientFactory)
                    .FillMicrosoft365Backups(package);
            }
            catch (Exception ex)
            {
                package.Success = false;
                package.Log.Error(ex.ToString());
            }

            // Nothing here awaits, so the finished package is wrapped in a completed task.
            return Task.FromResult(package);
        }

        /// <summary>
        /// Reads the current Microsoft 365 Backup service apps and reports the status of TalleRex's
        /// own app. Does not modify anything. Never throws.
        /// </summary>
        public async Task<M365BackupServiceAppStatus> GetM365BackupServiceAppStatus(OrganizationO365Settings o365Settings)
        {
            // Created before the try so that both catch branches can fill and return the same
            // record.
            var result = new M365BackupServiceAppStatus();

            try
            {
                var tenantId = GetTenantId(o365Settings);

                result.TenantId = tenantId;

                // Uses an application token from tenant id and secret; no authorization code is
                // needed for a read.
                var client = new BackupRestoreGraphClient(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The record is returned as ReadTenantBackupStateAsync leaves it.
                await this.ReadTenantBackupStateAsync(client, result);

                return result;
            }
            catch (Exception ex) when (IsServiceAppNotFoundException(ex))
            {
                // A NotFound from Graph, recognised by the text of the exception message, means no
                // service app exists yet and is reported as NotRegistered rather than as an error.
                result.Status = M365BackupServiceAppStatusType.NotRegistered;
                result.Log.Info("No backup service app is registered on the tenant (Graph returned NotFound).");

                return result;
            }
            catch (Exception ex)
            {
                // Any other failure is written both to the shared log and to the record's own log,
                // and its message becomes ErrorMessage.
                Log.WriteError("GetM365BackupServiceAppStatus", ex);

                result.Status = M365BackupServiceAppStatusType.Error;
                result.ErrorMessage = ex.Message;

                result.Log.Error("GetM365BackupServiceAppStatus failed: " + DescribeGraphException(ex));

                return result;
            }
        }

        /// <summary>
        /// Registers TalleRex's Microsoft 365 Backup service app and, when it is inactive, activates it.
        /// When the tenant already has a Backup Storage Controller the activation is a takeover with a
        /// grace period, and nothing is changed until the operator has confirmed it.
        /// </summary>
        /// <param name="o365Settings">Tenant settings.</param>
        /// <param name="authCode">Delegated-admin authorization code obtained in the operator's browser.</param>
        /// <param name="redirectUri">The redirect_uri the authorization code was obtained with.</param>
        /// <param name="confirmTakeover">
        /// False by default: the operator is warned and the takeover is not started. True after confirmation.
        /// </param>
        public async Task<M365BackupServiceAppStatus> RegisterAndActivateM365BackupServiceApp(OrganizationO365Settings o365Settings, string authCode, string redirectUri, bool confirmTakeover)
        {
            // Used both for the takeover request and in the warnings: a takeover requested now
            // asks Microsoft for an effective date seven days from the current UTC time.
            const int gracePeriodDays = 7;

            var result = new M365BackupServiceAppStatus();

            try
            {
                var tenantId = GetTenantId(o365Settings);

                result.TenantId = tenantId;

                result.Log.Info($"RegisterAndActivateM365BackupServiceApp started. TenantId={tenantId}, " +
                                $"OurApplicationId={TalleRexTenantApplicationClientId}, ConfirmTakeover={confirmTakeover}.");

                // A null client means the token exchange failed;
                // CreateDelegatedBackupRestoreClientAsync has already set Error status and message
                // on result, so it is returned as is.
                var client = await this.CreateDelegatedBackupRestoreClientAsync(tenantId, authCode, redirectUri, result);

                if (client == null)
                {
                    return result;
                }

                // The decisions below read TakeoverRequired, ExistingControllerAppId,
                // BackupServiceStatus and ServiceApps from result after this call has been given
                // it.
                await this.ReadTenantBackupStateAsync(client, result);

                // Taken before any write so it can be compared in the log with the summary taken
                // after the change.
                var beforeProtectionUnits = await this.ReadProtectionUnitSummaryAsync(client);
                result.Log.Info($"Protection units BEFORE change: {beforeProtectionUnits}.");

                var isTakeover = result.TakeoverRequired;

                // Label for the current controller in the messages: its app id when known,
                // otherwise for example "Microsoft's built-in backup (tenant
                // serviceStatus=unknown)" when both values are null.
                var incumbent = result.ExistingControllerAppId
                    ?? "Microsoft's built-in backup (tenant serviceStatus=" + (result.BackupServiceStatus ?? "unknown") + ")";

                if (isTakeover)
                {
                    // Set even when the takeover is then blocked, so the operator's warning record
                    // carries the end date; it is replaced further down if Microsoft returns
                    // pendingActive.
                    result.GracePeriodEndDateTime = DateTime.UtcNow.AddDays(gracePeriodDays);

                    if (!confirmTakeover)
                    {
                        // Returning here leaves the tenant untouched: no registration and no
                        // activation happen until the method is called again with confirmTakeover
                        // true.
                        result.ActivationBlockedPendingConfirmation = true;

                        result.Log.Warning(
                            $"ABORTED without changing anything: this tenant already has a Backup Storage Controller " +
                            $"({incumbent}). Activating TalleRex would displace it after a {gracePeriodDays}-day grace period and cannot be reversed back to a " +
                            $"first-party controller. Operator confirmation is required.");

                        return result;
                    }

                    result.Log.Warning(
                        $"Operator confirmed an irreversible controllership takeover from {incumbent}. " +
                        $"Proceeding with a {gracePeriodDays}-day grace period.");
                }

                // Our row, if present, supplies the existing id and raw status; without one both
                // stay null and the registration branch runs.
                var ourServiceApp = result.ServiceApps.FirstOrDefault(x => x.IsOurApp);

                var serviceAppId = ourServiceApp?.Id;
                var rawStatus = ourServiceApp?.RawStatus;

                if (string.IsNullOrEmpty(serviceAppId))
                {
                    result.Log.Info("TalleRex is not registered on this tenant yet. Calling POST /solutions/backupRestore/serviceApps.");

                    // The id and status in the response replace the missing ones. If the response
                    // is null or has no id, serviceAppId stays empty and both activation branches
                    // below are skipped.
                    var registered = await client.RegisterServiceAppAsync();

                    serviceAppId = registered?["id"]?.ToString();
                    rawStatus = registered?["status"]?.ToString();

                    result.Log.Info($"Registered service app: id={serviceAppId}, status={rawStatus}.");
                }
                else
                {
                    result.Log.Info($"TalleRex is already registered: id={serviceAppId}, status={rawStatus}.");
                }

                // Only a status of "inactive", compared without case, is activated; for example a
                // fresh registration returning "inactive" is activated, while "active" or
                // "pendingActive" only produces the log line in the else branch.
                if (!string.IsNullOrEmpty(serviceAppId) && string.Equals(rawStatus, "inactive", StringComparison.OrdinalIgnoreCase))
                {
                    // A takeover asks for the current UTC time plus seven days; with no controller
                    // to displace it asks for two minutes from now.
                    var requestedEffective = isTakeover ? DateTime.UtcNow.AddDays(gracePeriodDays) : DateTime.UtcNow.AddMinutes(2);

                    var activationPath = isTakeover
                        ? $"grace period ({gracePeriodDays} days, displacing {incumbent})"
                        : "immediate (no existing controller)";

                    result.Log.Info($"Activating service app {serviceAppId}. Path={activationPath}, " +
                                    $"requested effectiveDateTime={requestedEffective:o}.");

                    JObject activated;

                    // Handled here rather than by the outer catch so the record still carries the
                    // service app id, which may just have been registered, alongside the Error
                    // status.
                    try
                    {
                        activated = await client.ActivateServiceAppAsync(serviceAppId, requestedEffective);
                    }
                    catch (Exception activationException)
                    {
                        Log.WriteError("RegisterAndActivateM365BackupServiceApp", activationException);

                        result.ServiceAppId = serviceAppId;
                        result.Status = M365BackupServiceAppStatusType.Error;
                        result.ErrorMessage = activationException.Message;

                        result.Log.Error($"Activation of {serviceAppId} FAILED ({activationPath}): {DescribeGraphException(activationException)}");

                        return result;
                    }

                    // The status from the activation response replaces the earlier one, so the
                    // Status set below reflects the state after activation.
                    rawStatus = activated?["status"]?.ToString();

                    // Stays null when the response has no effectiveDateTime.
                    var effectiveDateTime = activated?["effectiveDateTime"]?.ToObject<DateTime?>();

                    result.EffectiveDateTime = effectiveDateTime;

                    result.Log.Info($"Activation accepted. status={rawStatus}, " +
                                    $"effectiveDateTime returned by Microsoft={effectiveDateTime?.ToString("o") ?? "<null>"} " +
                                    $"(requested {requestedEffective:o}).");

                    if (string.Equals(rawStatus, "pendingactive", StringComparison.OrdinalIgnoreCase))
                    {
                        // Falls back to the requested time when Microsoft returns no date: a
                        // takeover with a null effectiveDateTime ends its grace period seven days
                        // from the request.
                        result.GracePeriodEndDateTime = effectiveDateTime.GetValueOrDefault(requestedEffective);

                        result.Log.Warning(
                            $"CONTROLLERSHIP TAKEOVER IN PROGRESS. TalleRex becomes the Backup Storage Controller at {result.GracePeriodEndDateTime:o}. Until then the transfer can still be cancelled from " +
                            $"Organization -> Microsoft 365 Backup -> Settings. After that it cannot be handed back to " +
                            $"Microsoft's first-party backup.");
                    }
                }
                else if (!string.IsNullOrEmpty(serviceAppId))
                {
                    result.Log.Info($"No activation requested: service app {serviceAppId} is in status '{rawStatus}', not 'inactive'.");
                }

                // Set after every branch from the last known raw status, which is the
                // registration, activation or existing status, whichever came last.
                result.ServiceAppId = serviceAppId;
                result.Status = ParseServiceAppStatus(rawStatus);

                // A failed read returns null and the list read before the change is kept, so a
                // write that succeeded is not reported as a failure.
                var serviceAppsAfter = await this.ReadServiceAppsOrLogAsync(client, result, "AFTER change");

                if (serviceAppsAfter != null)
                {
                    result.ServiceApps = serviceAppsAfter;
                }

                var afterProtectionUnits = await this.ReadProtectionUnitSummaryAsync(client);
                result.Log.Info($"Protection units AFTER change: {afterProtectionUnits}.");

                return result;
            }

            catch (Exception ex)
            {
                // Any exception not caught inside, including a failure while reading tenant state,
                // ends here as Error with the Graph details in the log.
                Log.WriteError("RegisterAndActivateM365BackupServiceApp", ex);

                result.Status = M365BackupServiceAppStatusType.Error;
                result.ErrorMessage = ex.Message;

                result.Log.Error("RegisterAndActivateM365BackupServiceApp failed: " + DescribeGraphException(ex));

                return result;
            }
        }

        /// <summary>
        /// Cancels a takeover that has not yet completed. Only a service app in 'pendingActive' is
        /// deactivated; every other status is refused before anything is attempted.
        /// </summary>
        public async Task<M365BackupServiceAppStatus> CancelM365BackupServiceAppTakeover(OrganizationO365Settings o365Settings, string authCode, string redirectUri, string serviceAppId)
        {
            // Created before the try so the catch can report on the same record.
            var result = new M365BackupServiceAppStatus();

            try
            {
                var tenantId = GetTenantId(o365Settings);

                result.TenantId = tenantId;

                result.Log.Info($"CancelM365BackupServiceAppTakeover started. TenantId={tenantId}, ServiceAppId={serviceAppId}.");

                // Same delegated exchange as registration; a null client means result already
                // holds the Error status and message.
                var client = await this.CreateDelegatedBackupRestoreClientAsync(tenantId, authCode, redirectUri, result);

                if (client == null)
                {
                    return result;
                }

                // Refuse anything that is not a pending takeover before calling the only destructive
                // endpoint this button reaches. A read error is treated as unknown state and stops here.
                var apps = await this.ReadServiceAppsOrLogAsync(client, result, "BEFORE cancel");

                // A failed read and a list without our row both lead to the NotRegistered refusal
                // below; after a failed read ServiceApps is set to an empty list.
                var ourApp = apps != null ? apps.FirstOrDefault(x => x.IsOurApp) : null;

                if (ourApp == null)
                {
                    result.ServiceApps = apps ?? new List<M365BackupServiceAppInfo>();
                    result.Status = M365BackupServiceAppStatusType.NotRegistered;

                    result.ErrorMessage =
                        "There is no pending takeover to cancel: TalleRex's application is not registered as a Backup Storage Controller in this tenant.";

                    result.Log.Warning($"Cancel refused without calling Graph. {result.ErrorMessage}");

                    return result;
                }

                // Any other parsed status, such as Active or Inactive, is returned as found, with
                // the raw text quoted in ErrorMessage.
                if (ourApp.Status != M365BackupServiceAppStatusType.PendingActive)
                {
                    result.ServiceApps = apps;
                    result.ServiceAppId = ourApp.Id;
                    result.Status = ourApp.Status;
                    result.EffectiveDateTime = ourApp.EffectiveDateTime;

                    result.ErrorMessage =
                        $"There is no pending takeover to cancel: service app {ourApp.Id} is " +
                        $"'{ourApp.RawStatus}', not 'pendingActive'.";

                    result.Log.Warning($"Cancel refused without calling Graph. {result.ErrorMessage}");

                    return result;
                }

                // The id sent is the one from the row just read and matched as ours, so only our
                // own app can be deactivated.
                var deactivateResult = await client.DeactivateServiceAppAsync(ourApp.Id);

                // Deactivating a pending app is what aborts it: the tenant keeps its current Backup
                // Storage Controller.
                result.Log.Warning($"Takeover cancelled: POST /serviceApps/{ourApp.Id}/deactivate returned status={deactivateResult?["status"]?.ToString()}. " +
                                    $"The tenant keeps its current Backup Storage Controller.");

                // Tenant state is read again so the returned record reflects the state after the
                // cancel, not the pending app read before it.
                await this.ReadTenantBackupStateAsync(client, result);

                return result;
            }

            catch (Exception ex)
            {
                Log.WriteError("CancelM365BackupServiceAppTakeover", ex);

                result.Status = M365BackupServiceAppStatusType.Error;
                result.ErrorMessage = ex.Message;

                result.Log.Error("CancelM365BackupServiceAppTakeover failed: " + DescribeGraphException(ex));

                return result;
            }
        }

        /// <summary>
        /// The one delegated-token exchange the two controllership writes share. Reports a missing token
        /// on the status record itself, which is the contract every caller already relies on.
        /// </summary>
        private async Task<BackupRestoreGraphClient> CreateDelegatedBackupRestoreClientAsync(
            string tenantId, string authCode, string redirectUri, M365BackupServiceAppStatus result)
        {
            // The authorization code is exchanged for a token with the offline_access and Graph
            // .default scopes; under OAuth 2.0 the redirect URI must match the one the code was
            // issued for.
            var tokenResult = await OAuth2Utils.GetAccessTokenByAuthCodeV2(
                tenantId,
                redirectUri,
                authCode,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                "offline_access https://graph.microsoft.com/.default",
                HttpClientFactory);

            // A null response and a response without access_token both lead to the failure branch.
            var accessToken = tokenResult?["access_token"]?.ToString();

            if (string.IsNullOrEmpty(accessToken))
            {
                result.Status = M365BackupServiceAppStatusType.Error;
                result.ErrorMessage = "Failed to obtain delegated token.";
                result.Log.Error("Failed to obtain a delegated Graph token from the authorization code.");

                return null;
            }

            // This client carries the delegated token, unlike the tenant-id-and-secret clients
            // used for reads and removal.
            return new BackupRestoreGraphClient(accessToken, HttpClientFactory);
        }

        /// <summary>
        /// Unregisters our service app with an application token: reads state, refuses when no row
        /// of ours has an id, warns about billing exposure when the app is active, deletes, then
        /// reads the list again to report what remains.
        /// </summary>
        public async Task<M365BackupServiceAppStatus> RemoveM365BackupServiceApp(
            OrganizationO365Settings o365Settings,
            string serviceAppId)
        {
            var result = new M365BackupServiceAppStatus();

            try
            {
                var tenantId = GetTenantId(o365Settings);

                result.TenantId = tenantId;

                result.Log.Info($"RemoveM365BackupServiceApp started. TenantId={tenantId}, ServiceAppId={serviceAppId}.");

                // Application token: no delegated authorization code is needed to unregister.
                var client = new BackupRestoreGraphClient(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The refusal check and statusAtRemoval below depend on what this call leaves in
                // result.
                await this.ReadTenantBackupStateAsync(client, result);

                // ServiceApps may be null, hence the null-conditional; a row of ours without an id
                // is treated the same as no row.
                var ourServiceAppToRemove = result.ServiceApps?.FirstOrDefault(x => x.IsOurApp);

                if (ourServiceAppToRemove == null || string.IsNullOrEmpty(ourServiceAppToRemove.Id))
                {
                    result.Status = M365BackupServiceAppStatusType.NotRegistered;

                    result.ErrorMessage =
                        "There is nothing to remove: TalleRex's application is not registered as a Backup Storage Controller in this tenant.";

                    result.Log.Warning($"Removal refused without calling Graph. {result.ErrorMessage}");

                    return result;
                }

                // Captured BEFORE the DELETE. After removal the row is gone, which would hide
                // whether removal was operationally risky.
                var statusAtRemoval = result.Status;

                var beforeProtectionUnits = await this.ReadProtectionUnitSummaryAsync(client);
                result.Log.Info($"Protection units BEFORE removal: {beforeProtectionUnits}.");

                // Unregistering while ACTIVE is not clean: the customer's backup billing stays with
                // the partner for M365BackupBillingExposureDays days.
                if (statusAtRemoval == M365BackupServiceAppStatusType.Active)
                {
                    // Current UTC time plus M365BackupBillingExposureDays; set only when an active
                    // app is removed, so it stays unset for any other status.
                    result.BillingExposureEndDateTime = DateTime.UtcNow.AddDays(M365BackupBillingExposureDays);

                    result.Log.Warning(
                        $"Unregistering while ACTIVE. TalleRex loses access to the tenant's protection policies and " +
                        $"restores immediately, stays liable for the customer's pay-as-you-go backup billing until {result.BillingExposureEndDateTime:o} ({M365BackupBillingExposureDays} days), and if no other " +
                        $"app is activated in the meantime Microsoft offboards the Microsoft 365 Backup service from " +
                        $"the tenant entirely.");
                }

                // A failing DELETE goes to the outer catch and is reported as Error; none of the
                // reads after it run.
                await client.DeleteServiceAppAsync(ourServiceAppToRemove.Id);

                result.Log.Warning($"DELETE /solutions/backupRestore/serviceApps/{ourServiceAppToRemove.Id} completed. " +
                                    $"Status at time of removal was {statusAtRemoval}.");

                var remainingServiceApps = await this.ReadServiceAppsOrLogAsync(client, result, "AFTER removal");

                // The DELETE has already succeeded; a read error must not turn a successful removal
                // into a reported failure.
                if (remainingServiceApps == null)
                {
                    // Removed is reported only when the DELETE succeeded but the list could not be
                    // read back.
                    result.Status = M365BackupServiceAppStatusType.Removed;

                    return result;
                }

                result.ServiceApps = remainingServiceApps;

                // Normally our row is gone and the record ends as NotRegistered with null id and
                // date; if Graph still lists it, its current status is reported instead.
                var ourServiceApp = result.ServiceApps.FirstOrDefault(x => x.IsOurApp);

                result.ServiceAppId = ourServiceApp?.Id;
                result.Status = ourServiceApp?.Status ?? M365BackupServiceAppStatusType.NotRegistered;
                result.EffectiveDateTime = ourServiceApp?.EffectiveDateTime;

                return result;
            }

            catch (Exception ex)
            {
                Log.WriteError("RemoveM365BackupServiceApp", ex);

                result.Status = M365BackupServiceAppStatusType.Error;
                result.ErrorMessage = ex.Message;

                result.Log.Error("RemoveM365BackupServiceApp failed: " + DescribeGraphException(ex));

                return result;
            }
        }

        /// <summary>
        /// Matches on message text with a case-sensitive search: any exception whose message
        /// contains "NotFound(404)" or "ServiceAppNotFound" anywhere counts.
        /// </summary>
        private static bool IsServiceAppNotFoundException(Exception ex)
        {
            return ex.Message.Contains("NotFound(404)") || ex.Message.Contains("ServiceAppNotFound");
        }

        /// <summary>
        /// Matches on message text: true when the message contains "AppNotRegistered".
        /// </summary>
        private static bool IsAppNotRegisteredException(Exception ex)
        {
            return ex.Message.Contains("AppNotRegistered");
        }

        /// <summary>
        /// Reads the service-app collection, recording the outcome in the log rather than
        /// propagating a failure. A read error here must not be presented as a failed registration or
        /// removal.
        /// </summary>
        private async Task<List<M365BackupServiceAppInfo>> ReadServiceAppsOrLogAsync(
            BackupRestoreGraphClient client, M365BackupServiceAppStatus result, string stage)
        {
            try
            {
                var serviceApps = await this.ReadServiceAppsAsync(client);

                result.Log.Info($"Service apps {stage}: {DescribeServiceApps(serviceApps)}.");

                return serviceApps;
            }
            catch (Exception exception)
            {
                // Every exception is swallowed here; returning null rather than an empty list is
                // how callers tell a failed read from a tenant with no apps.
                result.Log.Warning($"Could not read service apps {stage}: {DescribeGraphException(exception)}");

                return null;
            }
        }

        /// <summary>
        /// Turns each row into a M365BackupServiceAppInfo; a null collection from Graph yields an
        /// empty list, so only a thrown exception makes ReadServiceAppsOrLogAsync return null.
        /// </summary>
        private async Task<List<M365BackupServiceAppInfo>> ReadServiceAppsAsync(BackupRestoreGraphClient client)
        {
            var apps = await client.GetServiceAppsAsync();

            var result = new List<M365BackupServiceAppInfo>();

            if (apps == null)
            {
                return result;
            }

            foreach (var app in apps)
            {
                // A row without a status passes null to ParseServiceAppStatus and stores null as
                // RawStatus.
                var rawStatus = app["status"]?.ToString();

                result.Add(new M365BackupServiceAppInfo
                {
                    Id = app["id"]?.ToString(),
                    RawStatus = rawStatus,
                    Status = ParseServiceAppStatus(rawStatus),
                    EffectiveDateTime = app["effectiveDateTime"]?.ToObject<DateTime?>(),
                    IsOurApp = this.IsOurServiceApp(app)
                });
            }

            return result;
        }

        /// <summary>
        /// Identifies TalleRex's own service app in a GET /serviceApps row.
        /// Both the nested application id and the row's own id are compared with our application id.
        /// </summary>
        private bool IsOurServiceApp(JToken app)
        {
            var ourApplicationId = TalleRexTenantApplicationClientId;

            // Without this guard a null application id would match every row lacking an id,
            // because string.Equals of two nulls is true.
            if (string.IsNullOrEmpty(ourApplicationId))
            {
                return false;
            }

            var applicationId = app["application"]?["id"]?.ToString();
            var rowId = app["id"]?.ToString();

            // Compared without case, so an upper-case id in the row matches our lower-case one.
            return string.Equals(applicationId, ourApplicationId, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(rowId, ourApplicationId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for any non-empty status other than "disabled" compared without case: "enabled"
        /// gives true, "Disabled" gives false, and null or empty gives false.
        /// </summary>
        private static bool IsBackupServiceLive(string backupServiceStatus)
        {
            return !string.IsNullOrEmpty(backupServiceStatus) &&
                   !string.Equals(backupServiceStatus, "disabled", StringComparison.OrdinalIgnoreCase);
        }
    }
}
