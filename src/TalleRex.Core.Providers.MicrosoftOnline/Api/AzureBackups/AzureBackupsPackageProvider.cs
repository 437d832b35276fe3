/*
 * Collects the backup state of several Azure resource kinds into one AzureBackupPackage of
 * protected items plus an ExternalLog. GetBackupPackage runs three fill stages in a fixed order:
 * SQL server databases, then Recovery Services vault items and replication items, then blob
 * storage backup vault instances. Each stage loops over its configured identifier array and builds
 * one API service per resource, passing the shared result log and a lambda that reads RestToken
 * from a lazily created authenticator. A failed sub-request for one item is logged as a warning,
 * and the item is either skipped or added with partial data. An exception that escapes a stage is
 * logged as an error, and the package is returned with what was gathered up to that point.
 * FillMicrosoft365Backups is public, is not called by GetBackupPackage, and merges its own service
 * log into the package.
 */
using Azure.Core;
using TalleRex.Base;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators;
using TalleRex.Core.Providers.MicrosoftOnline.Tools;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Timers;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups
{
    public class AzureBackupsPackageProvider
    {
        /// <summary>
        /// Holds the tenant id, application id and secret used to build the authenticator and the
        /// Microsoft 365 service; the subscription id is only written to the log.
        /// </summary>
        readonly AzureApiAuthParameters _authParameters;
        /// <summary>
        /// Each entry becomes one AzureBackupsApiService in FillAzureBackups; a null array makes
        /// the foreach throw, and GetBackupPackage's catch records that as an error.
        /// </summary>
        readonly string[] _azureBackupVaults;
        /// <summary>
        /// Each entry is used as the VaultId of its databases, and its text after the last '/' is
        /// used in their display names.
        /// </summary>
        readonly string[] _sqlServers;
        /// <summary>
        /// Each entry becomes one BlobStorageVaultsApiService; only storage-account instances found
        /// in these vaults are reported.
        /// </summary>
        readonly string[] _blobStorageVaults;
        readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// Stores the arguments as given, with no null or emptiness checks, so bad input only
        /// surfaces when a fill stage runs.
        /// </summary>
        public AzureBackupsPackageProvider(
            AzureApiAuthParameters authParameters
            , string[] azureBackupVaults
            , string[] sqlServers
            , string[] blobStorageVaults
            , IHttpClientFactory httpClientFactory)
        {
            _authParameters = authParameters;
            _azureBackupVaults = azureBackupVaults;
            _sqlServers = sqlServers;
            _blobStorageVaults = blobStorageVaults;
            _httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// Services receive the lambda () =&gt; RestToken rather than a token value, so every
        /// request reads whatever the authenticator currently holds.
        /// </summary>
        public TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities.AuthorizationToken RestToken => Authenticator.RestToken;

        /// <summary>
        /// Stays null until Authenticator is first read, so constructing the provider makes no
        /// authentication call.
        /// </summary>
        TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.AzureRestApiAuthenticator _authenticator;
        /// <summary>
        /// Created once on first access with the tenant credentials and the shared HTTP client
        /// factory, then reused by every service built through RestToken.
        /// </summary>
        protected AzureRestApiAuthenticator Authenticator
            => _authenticator ??= new TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.AzureRestApiAuthenticator(
                _authParameters.TenantId,
                _authParameters.TenantApplicationId,
                _authParameters.TenantApplicationSecret,
                _httpClientFactory,
                null
            );

        /// <summary>
        /// Does all its work synchronously and wraps the finished package in Task.FromResult on
        /// both the success and the error path.
        /// </summary>
        public Task<AzureBackupPackage> GetBackupPackage()
        {
            // Success is set to true up front and this method never changes it, so callers have to
            // read the log to detect failures.
            AzureBackupPackage result = new AzureBackupPackage
            {
                Log = new ExternalLog(),
                Success = true
            };

            // Logs the subscription, tenant and application identifiers but not the application
            // secret.
            result.Log?.Info($"GetBackupPackage started: SubscriptionId={_authParameters.SubscriptionId}, TenantId={_authParameters.TenantId}, ApplicationId={_authParameters.TenantApplicationId}");
            
            try
            {
                // Order matters: items are appended as SQL, then vault, then blob, and an
                // exception in an earlier stage means the later stages never run.
                FillSqlBackups(result);
                FillAzureBackups(result);
                FillBlobStorageVaults(result);
                return Task.FromResult(result);
            }
            catch(Exception ex)
            {
                // ToString includes the exception type and stack trace; the package is returned
                // normally instead of rethrowing, so the caller still gets the items collected
                // before the failure.
                result.Log.Error(ex.ToString());
                return Task.FromResult(result);
            }
        }

        private void FillBlobStorageVaults(AzureBackupPackage result)
        {            
            foreach (var vault in _blobStorageVaults)
            {
                result.Log.Info($"Blob Storage Vault: " + vault);
                // A new service is created per vault, and it writes into the same log as the
                // package.
                var service = new BlobStorageVaultsApiService(() => RestToken, vault, result.Log);

                var storageBackupInstances = service.GetBackupInstances();
                foreach (var backupInstance in storageBackupInstances.Value)
                {
                    // Instances backing anything other than storage accounts are skipped silently,
                    // with no log entry.
                    if (backupInstance.Properties.DataSourceInfo.ResourceType != "Microsoft.Storage/storageAccounts") continue;

                    // Stays null when the request fails, and the item is then still added, with an
                    // empty range array.
                    RestorableTimeRangeResponse backupRanges = null;
                    try
                    {
                        backupRanges = service.GetRestorableTimeRanges(backupInstance.Name);
                    }
                    catch(Exception ex)
                    {
                        result.Log.Warning($"Failed to get restorable time ranges by instance name '{backupInstance.Name}': {ex.Message}");
                    }

                    var item = new AzureProtectedItem
                    {
                        Id = backupInstance.Id,
                        VaultId = vault,
                        Type = AzureProtectedItemType.BlobStorage,
                        Name = backupInstance.Properties.DataSourceInfo.ResourceName
                    };

                    // Enum.Parse throws on a status string with no matching enum member; that
                    // exception leaves this method, so the remaining instances and vaults are not
                    // processed.
                    item.Storage = new StorageProperties
                    {
                        Name = backupInstance.Name,
                        RestorableTimeRanges = backupRanges?.Properties?.RestorableTimeRanges?.Select(x => new StorageRestorableTimeRange
                        {
                            StartTimeUtc = x.StartTime,
                            EndTimeUtc = x.EndTime
                        }).ToArray() ?? Array.Empty<StorageRestorableTimeRange>(),
                        ProtectionStatus = Enum.Parse<StorageProtectionStatus>(backupInstance.Properties.ProtectionStatus.Status),
                        ProvisioningStatus = Enum.Parse<StorageProvisioningStatus>(backupInstance.Properties.ProvisioningState)
                    };

                    result.ProtectedItems.Add(item);
                }

            }
        }



        /// <summary>
        /// Blocks on the async call with .Result, and the using declaration disposes the service
        /// when the method returns; exceptions are not caught here but propagate to the caller.
        /// </summary>
        public void FillMicrosoft365Backups(AzureBackupPackage result)
        {
            using var service = new O365BackupsApiService(
                            _authParameters.TenantId,
                            _authParameters.TenantApplicationId,
                            _authParameters.TenantApplicationSecret,
                            _httpClientFactory
                        );

            try
            {
                var items = service.GetItemsAsync().Result;
                result.ProtectedItems.AddRange(items);
            }
            finally
            {
                // The finally block copies the service's log records even when GetItemsAsync
                // throws, so the failure details reach the package log.
                foreach (var record in service.Log.Records)
                {
                    // Records that carry no level are promoted to Info before merging, so every
                    // merged record has a level.
                    if (record.Level == ExternalLogLevel.None)
                        record.Level = ExternalLogLevel.Info;
                    result.Log.Records.Add(record);
                }
            }
        }
        private void FillSqlBackups(AzureBackupPackage result)
        {
            // Each server in the list is processed in turn, and every database it reports becomes
            // a candidate item.
            foreach (var sqlServer in _sqlServers)
            {
                result.Log.Info($"Sql Server: " + sqlServer);

                SqlBackupsApiService service = new SqlBackupsApiService(() => RestToken, sqlServer, result.Log);
                
                var databases = service.GetDatabases();
                foreach (var database in databases)
                {
                    var name = database.Name;
                    // The system database named exactly "master" is never reported; the comparison
                    // is case-sensitive.
                    if (name == "master") continue;

                    // Writes each database's status, secondary type and earliest restore date at
                    // warning level before any other request, with "<null>" standing in for
                    // missing values.
                    result.Log.Warning(
                        $"WI #15391 diag: db='{name}' on '{sqlServer}': status='{database.Properties?.Status}', " +
                        $"secondaryType='{database.Properties?.SecondaryType ?? "<null>"}', " +
                        $"earliestRestoreDate={database.Properties?.EarliestRestoreDate?.ToString("o") ?? "<null>"}");

                    var protectedItem = new AzureProtectedItem
                    {
                        Id = database.Id,
                        VaultId = sqlServer,
                        Type = AzureProtectedItemType.SqlServer,
                        Name = $"{name} on {sqlServer.Split('/').Last()}",
                        Sql = new SqlProperties()
                    };

                    SqlDatabaseBackup[] recoveryPoints = null;
                    try
                    {
                        // If this request fails, the database is skipped entirely with only a
                        // warning; it is not added without recovery points.
                        recoveryPoints = service.GetBackups(database.Location, database.Id);
                    }
                    catch (Exception) 
                    { 
                        result.Log.Warning($"Failed to get recovery points by DB id '{database.Id}'.");
                        continue;
                    }

                    SqlShortTermRetentionPolicies policies = null;
                    try
                    {
                        // A failure here also skips the database, so an item is only published
                        // when both the backups and the retention policy were fetched.
                        policies = service.GetSqlShortTermRetentionPolicies(database.Id);
                    }
                    catch
                    {
                        result.Log.Warning($"Failed to get short term policies by DBa id '{database.Id}'.");
                        continue;
                    }

                    // Left null when the policy response or its properties are missing.
                    protectedItem.Sql.RetentionDays = policies?.Properties?.RetentionDays;
                    protectedItem.Sql.EarliestRestoreDate = database.Properties?.EarliestRestoreDate;

                    // Per MS docs, secondary replicas of standard/premium DBs ("geo-secondary",
                    // "service-managed-secondary") are READ-ONLY, do NOT have enabled automatic backups, and
                    // therefore must NOT be published as LTR vault objects in the portal.
                    protectedItem.Sql.IsReplica = !string.IsNullOrEmpty(database.Properties?.SecondaryType);

                    // Any status other than exactly "Online", including a null status or missing
                    // properties, maps to Offline.
                    protectedItem.Sql.Status = database.Properties?.Status == "Online"
                        ? SqlBackupStatus.Online
                        : SqlBackupStatus.Offline;
                    protectedItem.Sql.Location = database.Location;
                    protectedItem.Sql.Backups = recoveryPoints.Select(o => new SqlBackup
                    {
                        Id = o.Id,
                        Name = o.Name,
                        BackupTime = o.Properties.BackupTime,
                        BackupExpirationTime = o.Properties.BackupExpirationTime
                    }).ToArray();
                    // Takes the newest BackupTime among the recovery points, and is null when the
                    // array is null or empty.
                    protectedItem.Sql.LastBackupTime = recoveryPoints != null && recoveryPoints.Any() ? recoveryPoints.Max(o => o.Properties.BackupTime) : null;                                        
                    result.ProtectedItems.Add(protectedItem);
                }
            }
        }

        /// <summary>
        /// For each vault, regular protected items are processed first and replication items
        /// second, and both are appended to the same list.
        /// </summary>
        private void FillAzureBackups(AzureBackupPackage result)
        {
            foreach (var vault in _azureBackupVaults)
            {
                result.Log.Info($"Azure Backup Vault: " + vault);
                var service = new AzureBackupsApiService(() => RestToken, vault, result.Log);

                var protectedItems = service.GetProtectedItems();
                foreach (var protectedItem in protectedItems)
                {
                    // Only Id and VaultId are set here; the type-specific branches below fill the
                    // rest, and an item whose type matches no branch is still added with just
                    // these two fields.
                    var item = new AzureProtectedItem
                    {
                        Id = protectedItem.Id,
                        VaultId = vault
                    };

                    // ProtectedItemType is compared as an exact string, so a type value differing
                    // only in case falls through to no branch.
                    if (protectedItem.Properties.ProtectedItemType == "Microsoft.Compute/virtualMachines")
                    {
                        item.Type = AzureProtectedItemType.Vm;
                        item.Name = (protectedItem.Properties.FriendlyName ?? protectedItem.Name);
                        item.Vm = new VmProperties();

                        RecoveryPoint[] recoveryPoints;
                        try
                        {
                           // A failed recovery point request skips the VM item, and continue moves
                           // on to the next protected item.
                           recoveryPoints = service.GetRecoveryPoints(protectedItem.Id);
                        }
                        catch
                        {
                           result.Log.Warning($"Failed to get recovery points by VM id '{protectedItem.Id}'.");
                           continue;
                        }

                        item.Vm.RecoveryPoints = recoveryPoints.Select(o => new AzureRecoveryPoint
                        {
                            Id = o.Id,
                            Date = o.Properties.RecoveryPointTime,
                            Consistency = o.Properties.RecoveryPointType == "FileSystemConsistent"
                        }).ToArray();

                        // Any status other than "Completed", including null, is reported as
                        // Incomplete; the same rule is used for every item type below.
                        item.Vm.LastBackupStatus = protectedItem.Properties.LastBackupStatus == "Completed" ? AzureBackupStatus.Completed : AzureBackupStatus.Incomplete;
                        item.Vm.LastBackupTime = protectedItem.Properties.LastBackupTime;
                    }
                    else if (protectedItem.Properties.ProtectedItemType == "MabFileFolderProtectedItem")
                    {
                        item.Type = AzureProtectedItemType.BackupAgent;
                        // For example, FriendlyName "Docs" with ComputerName "srv1" gives "Docs on
                        // srv1"; with no computer name the suffix is omitted.
                        item.Name = (protectedItem.Properties.FriendlyName ?? protectedItem.Name)
                            + (string.IsNullOrEmpty(protectedItem.Properties.ComputerName) ? "" : $" on {protectedItem.Properties.ComputerName}");

                        item.BackupAgent = new BackupAgentProperties();

                        TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model.ProtectedItem details = null;
                        try
                        {
                           // The list entry lacks extended info, so a detail request is made per
                           // agent item; if it fails, the item is dropped.
                           details = service.GetProtectedItem(protectedItem.Id);
                        }
                        catch
                        {
                           result.Log.Warning($"Failed to get detailed BackupAgent protected item by id '{protectedItem.Id}'.");
                           continue;
                        }

                        // All three stats come from the detail response's ExtendedInfo, not from
                        // the list entry.
                        item.BackupAgent.RecoveryPointStats = new AzureRecoveryPointStats
                        {
                            Latest = details.Properties.ExtendedInfo.LastRefreshedAt,
                            Oldest = details.Properties.ExtendedInfo.OldestRecoveryPoint,
                            Total = details.Properties.ExtendedInfo.RecoveryPointCount
                        };

                        item.BackupAgent.LastBackupStatus = protectedItem.Properties.LastBackupStatus == "Completed" ? AzureBackupStatus.Completed : AzureBackupStatus.Incomplete;
                        item.BackupAgent.LastBackupTime = protectedItem.Properties.LastBackupTime;
                    }
                    else if (protectedItem.Properties.ProtectedItemType == "DPMProtectedItem")
                    {
                        item.Type = AzureProtectedItemType.Dpm;
                        // Unlike the VM and agent branches, an empty FriendlyName also falls back
                        // to Name, because IsNullOrEmpty is used instead of ??.
                        item.Name = (string.IsNullOrEmpty(protectedItem.Properties.FriendlyName) ? protectedItem.Name : protectedItem.Properties.FriendlyName)
                            + (string.IsNullOrEmpty(protectedItem.Properties.ContainerName) ? "" : $" on { protectedItem.Properties.ContainerName}");

                        item.Dpm = new DpmProperties();

                        TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model.ProtectedItem details = null;
                        try
                        {
                          details = service.GetProtectedItem(protectedItem.Id);
                        }
                        catch
                        {
                          result.Log.Warning($"Failed to get detailed DPM protected item by id '{protectedItem.Id}'.");
                          continue;
                        }

                        // Cloud stats use the vault-side recovery point fields, while the disk
                        // stats below use the OnPremise fields of the same ExtendedInfo.
                        item.Dpm.CloudRecoveryPointStats = new AzureRecoveryPointStats
                        {
                            Latest = details.Properties.ExtendedInfo.LastRefreshedAt,
                            Oldest = details.Properties.ExtendedInfo.OldestRecoveryPoint,
                            Total = details.Properties.ExtendedInfo.RecoveryPointCount
                        };
                        item.Dpm.DiskRecoveryPointStats = new AzureRecoveryPointStats
                        {
                            Latest = details.Properties.ExtendedInfo.OnPremiseLatestRecoveryPoint,
                            Oldest = details.Properties.ExtendedInfo.OnPremiseOldestRecoveryPoint,
                            Total = details.Properties.ExtendedInfo.OnPremiseRecoveryPointCount
                        };
                        // Both storage sizes are copied unchanged from the detail response.
                        item.Dpm.DiskStorageUsedInBytes = details.Properties.ExtendedInfo.DiskStorageUsedInBytes;
                        item.Dpm.TotalDiskStorageSizeInBytes = details.Properties.ExtendedInfo.TotalDiskStorageSizeInBytes;
                    }
                    else if (protectedItem.Properties.ProtectedItemType == "AzureFileShareProtectedItem")
                    {
                        item.Type = AzureProtectedItemType.AzureFileShare;
                        // FriendlyName falls back to Name only when it is null, not when it is
                        // empty.
                        item.Name = (protectedItem.Properties.FriendlyName ?? protectedItem.Name);

                        item.AzureFileShare = new AzureFileShareProperties
                        {
                            LastBackupStatus = protectedItem.Properties.LastBackupStatus == "Completed"
                                ? AzureBackupStatus.Completed
                                : AzureBackupStatus.Incomplete,
                            LastBackupTime = protectedItem.Properties.LastBackupTime,
                            IsArchiveEnabled = protectedItem.Properties.IsArchiveEnabled
                        };

                        // The protectedItems list endpoint returns only friendlyName/location/lastBackup* for AFS;
                        // per-item recovery point stats are surfaced by the GET on the detail endpoint, similar to BackupAgent/DPM.
                        try
                        {
                            // Unlike the agent and DPM branches, a failure here only logs a
                            // warning, and the share is still added with its recovery point fields
                            // unset.
                            var detail = service.GetProtectedItem(protectedItem.Id);
                            // Null-conditional access leaves both stats null when the detail or
                            // its extended info is missing.
                            var ext = detail?.Properties?.ExtendedInfo;
                            item.AzureFileShare.RecoveryPointOldest = ext?.OldestRecoveryPoint;
                            item.AzureFileShare.RecoveryPointTotal = ext?.RecoveryPointCount;
                        }
                        catch (Exception ex)
                        {
                            result.Log.Warning($"Failed to get detailed Azure File Share protected item by id '{protectedItem.Id}': {ex.Message}");
                        }
                    }

                    result.ProtectedItems.Add(item);
                }

                // A null result is treated as an empty list, so a vault with no replication data
                // adds nothing here.
                var replicationItems = service.GetReplicationProtectedItems();
                foreach (var replicationItem in replicationItems ?? Array.Empty<ReplicationItem>())
                {
                    // Health "Normal" and "Warning" map directly, and any other value, including
                    // null, maps to Error; each text field joins the non-empty entries of its
                    // health errors with ", " and is an empty string when there are none.
                    var item = new AzureProtectedItem
                    {
                        Id = replicationItem.Id,
                        Name = replicationItem.Properties.FriendlyName ?? replicationItem.Name,
                        VaultId = vault,
                        Type = AzureProtectedItemType.Replication,
                        ReplicationItem = new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.ReplicationItemProperties()
                        {
                            ReplicationHealth = replicationItem.Properties.ReplicationHealth == "Normal" ? AzureBackupReplicationHealth.Normal : (replicationItem.Properties.ReplicationHealth == "Warning") ? AzureBackupReplicationHealth.Warning : AzureBackupReplicationHealth.Error,
                            ErrorMessage = string.Join(", ", replicationItem.Properties?.HealthErrors?.Where(o=>!string.IsNullOrEmpty(o.ErrorMessage)).Select(o=>o.ErrorMessage) ?? new string[0]),
                            PossibleCauses = string.Join(", ", replicationItem.Properties?.HealthErrors?.Where(o => !string.IsNullOrEmpty(o.PossibleCauses)).Select(o => o.PossibleCauses) ?? new string[0]),
                            RecommendedAction = string.Join(", ", replicationItem.Properties?.HealthErrors?.Where(o => !string.IsNullOrEmpty(o.RecommendedAction)).Select(o => o.RecommendedAction) ?? new string[0]),
                            RpoInSeconds = replicationItem.Properties.ProviderSpecificDetails?.RpoInSeconds,
                            LastRpoCalculatedTime = replicationItem.Properties.ProviderSpecificDetails?.LastRpoCalculatedTime,
                            LastHeartbeat = replicationItem.Properties.ProviderSpecificDetails?.LastHeartbeat
                        }
                    };
                    // Replication items are added after all of the vault's regular protected
                    // items.
                    result.ProtectedItems.Add(item);
                }
            }
        }
    }
}
