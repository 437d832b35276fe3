/*
 * Works out, from two Graph reads, whether activating this product's backup service app on a
 * tenant would displace another controller. It fills a caller-supplied M365BackupServiceAppStatus
 * in place. The backup-restore root is read first for the service status, then the list of service
 * apps. A takeover decision is made from those results, and then the product's own app status is
 * copied. Outcomes of each step are written to result.Log as they happen.
 */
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
using Task = System.Threading.Tasks.Task;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Writes only into result and returns nothing. TakeoverRequired is set only to true here,
        /// so a value the caller set beforehand is kept when no branch applies.
        /// </summary>
        private async Task ReadTenantBackupStateAsync(BackupRestoreGraphClient client, M365BackupServiceAppStatus result)
        {
            // Together these flags separate three outcomes of the first read: status read, tenant
            // confirmed to have no controller, or failed for some other reason.
            var serviceStatusRead = false;
            var appNotRegistered = false;

            try
            {
                var backupRestoreRoot = await client.GetBackupRestoreRootAsync();
                // A null root or a missing property gives a null status but still counts as a
                // successful read.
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
                // This failure is logged and swallowed, so both flags stay false, which later
                // forces TakeoverRequired.
                result.Log.Warning($"GET /solutions/backupRestore/ failed: {DescribeGraphException(ex)}");
            }

            List<M365BackupServiceAppInfo> serviceApps;
            try
            {
                // Unlike the first read, only the not-found case is caught here; any other
                // exception propagates to the caller with result partly filled.
                serviceApps = await ReadServiceAppsAsync(client);
                result.Log.Info($"GET /solutions/backupRestore/serviceApps -> {DescribeServiceApps(serviceApps)}.");
            }
            catch (Exception ex) when (IsServiceAppNotFoundException(ex))
            {
                // An empty list makes ourApp null, so Status ends as NotRegistered below.
                serviceApps = new List<M365BackupServiceAppInfo>();
                result.Log.Info("GET /solutions/backupRestore/serviceApps -> no service apps registered on this tenant yet (NotFound).");
            }

            result.ServiceApps = serviceApps;
            var ourApp = serviceApps.FirstOrDefault(x => x.IsOurApp);
            var existingController = FindExistingController(serviceApps);

            // The branches are checked in order and only the first match applies: a foreign
            // controller, then an unreadable status, then a live service.
            if (existingController != null)
            {
                result.TakeoverRequired = true;
                result.ExistingControllerAppId = existingController.Id;
                result.ExistingControllerStatus = existingController.RawStatus;
                result.Log.Warning($"Tenant already has a third-party Backup Storage Controller that is not ours: {existingController}. Activating TalleRex would displace it irreversibly.");
            }
            else if (!serviceStatusRead && !appNotRegistered)
            {
                // Chosen because existence of a controller cannot be ruled out;
                // ExistingControllerAppId stays unset.
                result.TakeoverRequired = true;
                result.Log.Warning("Could not read the tenant's Backup Storage service status, so it is not possible to tell whether a Backup Storage Controller already exists. Treating activation as a potential takeover, which requires explicit confirmation.");
            }
            else if (IsBackupServiceLive(result.BackupServiceStatus)
                     && ourApp?.Status != M365BackupServiceAppStatusType.Active
                     && ourApp?.Status != M365BackupServiceAppStatusType.PendingActive)
            {
                // Example: the service is live and ourApp is null. Both null comparisons with
                // Active and PendingActive are true, so this branch is taken.
                result.TakeoverRequired = true;
                result.ExistingControllerStatus = result.BackupServiceStatus;
                result.Log.Warning($"Microsoft 365 Backup is already live on this tenant (serviceStatus={result.BackupServiceStatus}) but no third-party service app holds controllership, so it is controlled by Microsoft's built-in first-party backup application. Activating TalleRex would take controllership away from it, and Microsoft does not support transferring it back.");
            }

            // The takeover fields set above still stand when returning here.
            if (ourApp == null)
            {
                result.Status = M365BackupServiceAppStatusType.NotRegistered;
                return;
            }

            result.ServiceAppId = ourApp.Id;
            result.Status = ourApp.Status;
            result.EffectiveDateTime = ourApp.EffectiveDateTime;
            // Only for PendingActive is the effective date also reported as the grace-period end;
            // other statuses leave that field untouched.
            if (ourApp.Status == M365BackupServiceAppStatusType.PendingActive)
            {
                result.GracePeriodEndDateTime = ourApp.EffectiveDateTime;
            }
        }
    }
}
