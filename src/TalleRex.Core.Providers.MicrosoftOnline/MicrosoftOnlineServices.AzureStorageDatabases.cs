/*
 * Exposes Azure Resource Manager operations for storage accounts, Azure SQL logical servers, MySQL
 * and PostgreSQL flexible servers, Cosmos DB, Defender for Cloud and Sentinel watchlists. Each
 * public method gets a REST client from the organization settings through a private factory, makes
 * one or more calls on it and returns the mapped result. The factories combine the tenant and
 * subscription from GetClientParameters with the application client id, secret and
 * HttpClientFactory, so the methods share no state beyond those members. Most methods log and
 * rethrow failures, unwrapping an AggregateException to its inner exception. Some methods log and
 * skip per-item read failures instead, and the secure score read turns every failure into a null
 * result.
 */
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.SharePointOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.Http;
using Microsoft.Graph;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using AzureStorageAccounts = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Get storage accounts in the tenant subscription
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <returns></returns>
        public AzureStorageAccounts.AzureStorageAccountsItem[] GetStorageAccounts(OrganizationO365Settings o365Settings)
        {
            try
            {
                // The client is requested on every call, so a change in o365Settings takes effect
                // on the next call without any reset.
                var client = GetAzureRestApiClientStorageAccounts(o365Settings);
                return client.GetStorageAccounts();
                
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetStorageAccounts), ex);
                // Rethrows the first inner exception of the aggregate with its original stack
                // trace kept by ExceptionDispatchInfo, so callers see the real failure rather than
                // the wrapper; if the aggregate has no inner exception, the aggregate itself is
                // rethrown.
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                // Never reached, because Throw always throws; the compiler cannot tell that, and
                // without this statement the catch block would end without returning a value.
                throw;
            }
            catch (Exception ex)
            {
                // Every other exception is logged under the method name and rethrown with a bare
                // throw, which keeps its stack trace unchanged.
                Log.WriteError(nameof(GetStorageAccounts), ex);
                throw;
            }
        }

        /// <summary>
        /// List blob containers for a storage account
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="resourceGroupName"></param>
        /// <param name="accountName"></param>
        public AzureStorageAccounts.AzureStorageContainerItem[] GetStorageContainers(
            OrganizationO365Settings o365Settings,
            string resourceGroupName,
            string accountName)
        {
            try
            {
                var client = GetAzureRestApiClientStorageAccounts(o365Settings);
                // Both names are passed to the client unchecked, so a null or empty resource group
                // or account name fails inside the client call and is logged and rethrown here.
                return client.GetStorageContainers(resourceGroupName, accountName);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetStorageContainers), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetStorageContainers), ex);
                throw;
            }
        }

        /// <summary>
        /// Get data protection settings (blob service properties, lifecycle rule count) for a storage account
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="resourceGroupName"></param>
        /// <param name="accountName"></param>
        public AzureStorageAccounts.AzureStorageDataProtection GetStorageDataProtection(
            OrganizationO365Settings o365Settings,
            string resourceGroupName,
            string accountName)
        {
            try
            {
                var client = GetAzureRestApiClientStorageAccounts(o365Settings);
                // This read sits outside the inner try, so a failure here fails the whole method
                // and no partial result is returned.
                var blobProps = client.GetBlobServiceProperties(resourceGroupName, accountName);

                // BlobService is null when the client returns no blob service properties, and the
                // lifecycle fields are filled in afterwards either way.
                var result = new AzureStorageAccounts.AzureStorageDataProtection
                {
                    BlobService = blobProps?.Properties
                };

                // The lifecycle read has its own try block so that a failure there does not lose
                // the blob service properties already read. Any exception from the management
                // policy call is logged and reported as "no lifecycle policy".
                try
                {
                    var mgmtPolicy = client.GetManagementPolicy(resourceGroupName, accountName);
                    // The null-conditional chain yields null when the policy, its properties, its
                    // policy object or its rule list is missing, which the next two lines treat
                    // the same as an empty list.
                    var rules = mgmtPolicy?.Properties?.Policy?.Rules;
                    // With three rules this gives LifecyclePolicyExists true and
                    // LifecycleRuleCount 3, while an empty array or a null chain gives false and
                    // 0.
                    result.LifecyclePolicyExists = rules != null && rules.Length > 0;
                    result.LifecycleRuleCount = rules?.Length ?? 0;
                }
                catch (Exception ex)
                {
                    // The error is logged with the account name and not rethrown, so the caller
                    // still receives the blob service properties.
                    Log.WriteError($"GetStorageDataProtection management policy read failed for account {accountName}", ex);
                    // These are the same values an empty rule list produces, so the returned
                    // object cannot distinguish a failed policy read from an account without
                    // lifecycle rules; only the log shows the difference.
                    result.LifecyclePolicyExists = false;
                    result.LifecycleRuleCount = 0;
                }

                // Reached both after a successful lifecycle read and after a swallowed lifecycle
                // failure.
                return result;
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetStorageDataProtection), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetStorageDataProtection), ex);
                throw;
            }
        }

        /// <summary>
        /// Check whether a storage account name is globally available
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="name"></param>
        public AzureStorageAccounts.StorageAccountNameAvailability StorageAccountNameAvailability(
            OrganizationO365Settings o365Settings,
            string name)
        {
            try
            {
                var client = GetAzureRestApiClientStorageAccounts(o365Settings);
                // The name is forwarded as given, with no trimming or case change applied here.
                return client.StorageAccountNameAvailability(name);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(StorageAccountNameAvailability), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(StorageAccountNameAvailability), ex);
                throw;
            }
        }

        /// <summary>
        /// Create a new storage account (ensures the parent resource group exists first)
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="request"></param>
        public AzureStorageAccounts.AzureStorageAccountsItem CreateStorageAccount(
            OrganizationO365Settings o365Settings,
            AzureStorageAccounts.CreateStorageAccountRequest request)
        {
            try
            {
                var client = GetAzureRestApiClientStorageAccounts(o365Settings);
                // The resource group is checked first because the storage account is created
                // inside it. A null request throws here and goes through the general catch, where
                // it is logged and rethrown.
                if (!client.CheckResourceGroupExistence(request.ResourceGroupName))
                {
                    // request.Body is only dereferenced on this branch, so its Location supplies
                    // the region only when a new resource group has to be created.
                    client.CreateResourceGroup(request.ResourceGroupName, request.Body.Location);
                }

                // Runs only after the resource group is known to exist, either because it was
                // found or because it was just created.
                return client.CreateStorageAccount(request);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(CreateStorageAccount), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(CreateStorageAccount), ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a new SQL management client on each call from the tenant and subscription
        /// resolved from the settings plus the application credentials and HTTP client factory held
        /// by this class.
        /// </summary>
        private Core.Providers.MicrosoftOnline.Api.AzureRestApiClientSql GetAzureRestApiClientSql(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var clientTenantId, out var clientSubscriptionId);
            return new Core.Providers.MicrosoftOnline.Api.AzureRestApiClientSql(
                clientTenantId,
                clientSubscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
        }

        /// <summary>
        /// Enumerate Azure SQL logical servers with their properties
        /// </summary>
        /// <param name="o365Settings"></param>
        public AzureSqlServerItem[] GetSqlServers(OrganizationO365Settings o365Settings)
        {
            try
            {
                // A single client call returns the servers together with their properties, so this
                // method adds nothing beyond the shared error handling.
                return GetAzureRestApiClientSql(o365Settings).GetSqlServersWithProperties();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetSqlServers), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSqlServers), ex);
                throw;
            }
        }

        /// <summary>
        /// Get all firewall rules for an Azure SQL logical server
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="resourceGroupName"></param>
        /// <param name="serverName"></param>
        public AzureSqlFirewallRuleItem[] GetSqlServerFirewallRules(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
        {
            try
            {
                var client = GetAzureRestApiClientSql(o365Settings);
                // Firewall rules for one named server, passed through without filtering or
                // reshaping.
                return client.GetSqlServerFirewallRules(resourceGroupName, serverName);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetSqlServerFirewallRules), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSqlServerFirewallRules), ex);
                throw;
            }
        }

        /// <summary>
        /// Get TDE state for every database on an Azure SQL logical server
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="resourceGroupName"></param>
        /// <param name="serverName"></param>
        public AzureSqlDatabaseSecurityItem[] GetSqlDatabaseSecurity(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
        {
            try
            {
                var client = GetAzureRestApiClientSql(o365Settings);
                // A null database list is replaced by an empty array, so the loop runs zero times
                // and the method returns an empty array instead of failing.
                var databases = client.GetSqlDatabases(resourceGroupName, serverName) ?? Array.Empty<AzureSqlDatabaseItem>();

                var result = new List<AzureSqlDatabaseSecurityItem>();
                foreach (var database in databases)
                {
                    // The entry is created with the database name before the TDE read, so a
                    // database whose TDE read fails still appears in the result.
                    var security = new AzureSqlDatabaseSecurityItem
                    {
                        Name = database.Name
                    };

                    try
                    {
                        // One TDE request is made per database, so a server with five databases
                        // costs one listing call plus five TDE calls, made in sequence.
                        var tde = client.GetSqlDatabaseTde(resourceGroupName, serverName, database.Name);
                        // TdeState is null when the response or its properties are missing.
                        security.TdeState = tde?.Properties?.State;
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged with the database name and swallowed, leaving
                        // TdeState unassigned for that entry so the loop can continue with the
                        // remaining databases.
                        Log.WriteError($"GetSqlDatabaseSecurity TDE read failed for database {database.Name}", ex);
                    }

                    // Every listed database is added whether or not its TDE read succeeded, so the
                    // result length equals the database count.
                    result.Add(security);
                }

                return result.ToArray();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetSqlDatabaseSecurity), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSqlDatabaseSecurity), ex);
                throw;
            }
        }

        /// <summary>
        /// Get short-term and long-term backup retention policies for every database on an Azure SQL logical server
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="resourceGroupName"></param>
        /// <param name="serverName"></param>
        public AzureSqlDatabaseBackupPolicy[] GetSqlDatabaseBackupPolicies(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
        {
            try
            {
                var client = GetAzureRestApiClientSql(o365Settings);
                // As in the TDE method, a null listing becomes an empty array and yields an empty
                // result.
                var databases = client.GetSqlDatabases(resourceGroupName, serverName) ?? Array.Empty<AzureSqlDatabaseItem>();

                var result = new List<AzureSqlDatabaseBackupPolicy>();
                foreach (var database in databases)
                {
                    // master system database has no backup policy
                    if (string.Equals(database.Name, "master", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // The name is set first so that the entry survives even if both retention
                    // reads below fail.
                    var policy = new AzureSqlDatabaseBackupPolicy
                    {
                        DatabaseName = database.Name
                    };

                    try
                    {
                        // Short-term and long-term retention are read in separate try blocks, so a
                        // failed long-term read does not discard short-term values that were
                        // already read.
                        var stRetention = client.GetSqlDatabaseShortTermRetention(resourceGroupName, serverName, database.Name);
                        policy.ShortTermRetentionDays = stRetention?.Properties?.RetentionDays;
                        // Both short-term fields come from the same response and are null together
                        // when the response or its properties are missing.
                        policy.DiffBackupIntervalHours = stRetention?.Properties?.DiffBackupIntervalInHours;
                    }
                    catch (Exception ex)
                    {
                        // Logged and skipped, so ShortTermRetentionDays and
                        // DiffBackupIntervalHours are left unassigned while the long-term read is
                        // still attempted.
                        Log.WriteError($"GetSqlDatabaseBackupPolicies short-term read failed for database {database.Name}", ex);
                    }

                    try
                    {
                        // A second request per database, so a server with four non-master
                        // databases costs one listing call plus eight retention calls.
                        var ltrRetention = client.GetSqlDatabaseLongTermRetention(resourceGroupName, serverName, database.Name);
                        // The four long-term fields are copied as the client returns them, with no
                        // parsing or conversion here.
                        policy.LtrWeeklyRetention = ltrRetention?.Properties?.WeeklyRetention;
                        policy.LtrMonthlyRetention = ltrRetention?.Properties?.MonthlyRetention;
                        policy.LtrYearlyRetention = ltrRetention?.Properties?.YearlyRetention;
                        policy.LtrWeekOfYear = ltrRetention?.Properties?.WeekOfYear;
                    }
                    catch (Exception ex)
                    {
                        // The long-term failure is logged with the database name and swallowed,
                        // and the entry is still added with whatever short-term values were read.
                        Log.WriteError($"GetSqlDatabaseBackupPolicies LTR read failed for database {database.Name}", ex);
                    }

                    // One entry for each database other than master, regardless of how many of its
                    // retention reads failed.
                    result.Add(policy);
                }

                return result.ToArray();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetSqlDatabaseBackupPolicies), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSqlDatabaseBackupPolicies), ex);
                throw;
            }
        }

        /// <summary>
        /// Get the auditing settings for an Azure SQL logical server
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="resourceGroupName"></param>
        /// <param name="serverName"></param>
        public AzureSqlServerAuditingSettings GetSqlServerAuditingSettings(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
        {
            try
            {
                var client = GetAzureRestApiClientSql(o365Settings);
                // The auditing settings object from the client is returned unchanged.
                return client.GetSqlServerAuditingSettings(resourceGroupName, serverName);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetSqlServerAuditingSettings), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSqlServerAuditingSettings), ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a new client for the MySQL, PostgreSQL and Cosmos DB calls below, using the same
        /// tenant, subscription and credential sources as the SQL factory.
        /// </summary>
        private Core.Providers.MicrosoftOnline.Api.AzureRestApiClientDatabases GetAzureRestApiClientDatabases(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var clientTenantId, out var clientSubscriptionId);
            return new Core.Providers.MicrosoftOnline.Api.AzureRestApiClientDatabases(
                clientTenantId,
                clientSubscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
        }

        /// <summary>
        /// Enumerate Azure Database for MySQL Flexible Servers
        /// </summary>
        /// <param name="o365Settings"></param>
        public AzureMySqlServerItem[] GetMySqlFlexibleServers(OrganizationO365Settings o365Settings)
        {
            try
            {
                // The client call is made on the freshly built client, with no local variable
                // kept.
                return GetAzureRestApiClientDatabases(o365Settings).GetMySqlFlexibleServers();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetMySqlFlexibleServers), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetMySqlFlexibleServers), ex);
                throw;
            }
        }

        /// <summary>
        /// Get all firewall rules for an Azure Database for MySQL Flexible Server
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="resourceGroupName"></param>
        /// <param name="serverName"></param>
        public AzureDbFirewallRuleItem[] GetMySqlFlexibleServerFirewallRules(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
        {
            try
            {
                // Firewall rules for one MySQL flexible server, returned as the client supplies
                // them.
                return GetAzureRestApiClientDatabases(o365Settings).GetMySqlFlexibleServerFirewallRules(resourceGroupName, serverName);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetMySqlFlexibleServerFirewallRules), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetMySqlFlexibleServerFirewallRules), ex);
                throw;
            }
        }

        /// <summary>
        /// Enumerate Azure Database for PostgreSQL Flexible Servers
        /// </summary>
        /// <param name="o365Settings"></param>
        public AzurePostgreSqlServerItem[] GetPostgreSqlFlexibleServers(OrganizationO365Settings o365Settings)
        {
            try
            {
                // Same pattern as the MySQL listing, using the PostgreSQL call on the same kind of
                // client.
                return GetAzureRestApiClientDatabases(o365Settings).GetPostgreSqlFlexibleServers();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetPostgreSqlFlexibleServers), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetPostgreSqlFlexibleServers), ex);
                throw;
            }
        }

        /// <summary>
        /// Get all firewall rules for an Azure Database for PostgreSQL Flexible Server
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="resourceGroupName"></param>
        /// <param name="serverName"></param>
        public AzureDbFirewallRuleItem[] GetPostgreSqlFlexibleServerFirewallRules(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
        {
            try
            {
                // Firewall rules for one PostgreSQL flexible server; the result type is the same
                // one used for MySQL rules.
                return GetAzureRestApiClientDatabases(o365Settings).GetPostgreSqlFlexibleServerFirewallRules(resourceGroupName, serverName);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetPostgreSqlFlexibleServerFirewallRules), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetPostgreSqlFlexibleServerFirewallRules), ex);
                throw;
            }
        }

        /// <summary>
        /// Enumerate Azure Cosmos DB accounts
        /// </summary>
        /// <param name="o365Settings"></param>
        public AzureCosmosDbAccountItem[] GetCosmosDbAccounts(OrganizationO365Settings o365Settings)
        {
            try
            {
                // Cosmos DB accounts for the subscription resolved from the settings.
                return GetAzureRestApiClientDatabases(o365Settings).GetCosmosDbAccounts();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetCosmosDbAccounts), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetCosmosDbAccounts), ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a new Defender for Cloud client per call from the tenant, subscription and
        /// application credentials.
        /// </summary>
        private Core.Providers.MicrosoftOnline.Api.AzureRestApiClientDefenderForCloud GetAzureRestApiClientDefenderForCloud(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var clientTenantId, out var clientSubscriptionId);
            return new Core.Providers.MicrosoftOnline.Api.AzureRestApiClientDefenderForCloud(
                clientTenantId,
                clientSubscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
        }

        /// <summary>
        /// Returns the Defender plans from the client; failures follow the usual log-and-rethrow
        /// handling.
        /// </summary>
        public AzureDefenderPlanItem[] GetDefenderPlans(OrganizationO365Settings o365Settings)
        {
            try
            {
                var client = GetAzureRestApiClientDefenderForCloud(o365Settings);
                return client.GetDefenderPlans();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetDefenderPlans), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetDefenderPlans), ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other methods, every exception, AggregateException included, is caught and
        /// the method returns null, so callers must handle a null score instead of an exception.
        /// </summary>
        public AzureDefenderSecureScore GetDefenderSecureScore(OrganizationO365Settings o365Settings)
        {
            try
            {
                var client = GetAzureRestApiClientDefenderForCloud(o365Settings);
                return client.GetDefenderSecureScore();
            }
            catch (Exception ex)
            {
                // Secure Score may be unavailable until Defender for Cloud is enabled
                Log.WriteWarning($"GetDefenderSecureScore unavailable (Defender for Cloud may not be enabled): {ex.Message}");
                // Only the exception message is written, as a warning rather than an error, so the
                // stack trace of this failure does not appear in the log.
                return null;
            }
        }

        /// <summary>
        /// Security contacts use the standard log-and-rethrow handling rather than the null
        /// fallback used for the secure score.
        /// </summary>
        public AzureDefenderSecurityContactItem[] GetDefenderSecurityContacts(OrganizationO365Settings o365Settings)
        {
            try
            {
                var client = GetAzureRestApiClientDefenderForCloud(o365Settings);
                return client.GetDefenderSecurityContacts();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetDefenderSecurityContacts), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetDefenderSecurityContacts), ex);
                throw;
            }
        }

        /// <summary>
        /// Chooses the subscription for the Sentinel client: a null, empty or whitespace
        /// customSubscriptionId uses the subscription from the settings, and any other value
        /// replaces it while the tenant still comes from the settings.
        /// </summary>
        private Core.Providers.MicrosoftOnline.Api.AzureRestApiClientSentinelWatchlists GetAzureRestApiClientSentinelWatchlists(OrganizationO365Settings o365Settings, string customSubscriptionId)
        {
            string clientTenantId;
            string clientSubscriptionId;

            // For example, a request SubscriptionId of " " takes this branch and behaves as if no
            // subscription had been given.
            if (string.IsNullOrWhiteSpace(customSubscriptionId))
            {
                GetClientParameters(o365Settings, out clientTenantId, out clientSubscriptionId);
            }
            else
            {
                clientSubscriptionId = customSubscriptionId;
                // This GetClientParameters overload supplies only the tenant, so the custom
                // subscription set just above is not overwritten.
                GetClientParameters(o365Settings, out clientTenantId);
            }

            return new Core.Providers.MicrosoftOnline.Api.AzureRestApiClientSentinelWatchlists(
                clientTenantId,
                clientSubscriptionId,
                TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret,
                HttpClientFactory);
        }

        /// <summary>
        /// Returns null, not an empty list, when the workspace has no watchlists, so callers must
        /// check for null before enumerating.
        /// </summary>
        public List<SentinelWatchlist> GetSentinelWatchLists(OrganizationO365Settings o365Settings, GetSentinelWatchlistsRequest request)
        {
            List<SentinelWatchlist> watchlists = null;
            try
            {
                var client = GetAzureRestApiClientSentinelWatchlists(o365Settings, request.SubscriptionId);
                // The resource provider registration check runs before every listing, which adds
                // at least one request per call ahead of the watchlist read.
                client.RegisterResourceProviderIfNotExists("Microsoft.SecurityInsights");

                var result = client.GetWatchLists(
                    request.ResourceGroupName,
                    request.WorkspaceName);

                // A null response, a null Value collection and an empty collection all lead to the
                // same null return.
                if (result == null || result.Value == null || !result.Value.Any())
                {
                    return watchlists;
                }

                // Each watchlist is mapped field by field; when an entry has no Properties, its
                // DisplayName and UploadStatus are null while the other fields are still copied.
                watchlists = result.Value.Select(x => new SentinelWatchlist
                {
                    Id = x.Id,
                    DisplayName = x.Properties?.DisplayName,
                    Etag = x.Etag,
                    Name = x.Name,
                    Type = x.Type,
                    UploadStatus = x.Properties?.UploadStatus
                }).ToList();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetSentinelWatchLists), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSentinelWatchLists), ex);
                throw;
            }

            // Reached only when at least one watchlist was mapped.
            return watchlists;
        }

        public SentinelWatchlist CreateOrUpdateSentinelWatchList(OrganizationO365Settings o365Settings, CreateOrUpdateSentinelWatchlistRequest request)
        {
            SentinelWatchlist sentinelWatchlist = null;
            try
            {
                var client = GetAzureRestApiClientSentinelWatchlists(o365Settings, request.SubscriptionId);

                // The request fields are copied one to one into the REST request and its body;
                // unlike the listing, no resource provider registration is attempted first.
                var result = client.CreateOrUpdateWatchList(new Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureSentinelWatchlistCreateRequest()
                {
                    ResourceGroupName = request.ResourceGroupName,
                    WorkspaceName = request.WorkspaceName,
                    WatchlistName = request.WatchlistName,
                    Body = new Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureSentinelWatchlistCreateRequestBody
                    {
                        Properties = new Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureSentinelWatchlistCreateRequestBodyProperties
                        {
                            DisplayName = request.DisplayName,
                            Description = request.Description,
                            ItemsSearchKey = request.ItemsSearchKey,
                            ContentType = request.ContentType,
                            NumberOfLinesToSkip = request.NumberOfLinesToSkip,
                            Provider = request.Provider,
                            RawContent = request.RawContent,
                            Source = request.Source
                        }
                    }
                });

                // A null response makes the method return null rather than throw.
                if (result != null)
                {
                    sentinelWatchlist = new SentinelWatchlist()
                    {
                        Id = result.Id,
                        DisplayName = result.Properties?.DisplayName,
                        Etag = result.Etag,
                        Name = result.Name,
                        Type = result.Type,
                        UploadStatus = result.Properties?.UploadStatus
                    };
                }
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(CreateOrUpdateSentinelWatchList), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(CreateOrUpdateSentinelWatchList), ex);
                throw;
            }

            // Holds the mapped watchlist, or null if the client returned nothing.
            return sentinelWatchlist;
        }

        public void DeleteSentinelWatchList(OrganizationO365Settings o365Settings, DeleteSentinelWatchlistRequest request)
        {
            try
            {
                var client = GetAzureRestApiClientSentinelWatchlists(o365Settings, request.SubscriptionId);

                // The watchlist is identified by its alias within the resource group and
                // workspace; nothing is returned, and any failure is logged and rethrown.
                client.DeleteWatchList(
                    request.ResourceGroupName,
                    request.WorkspaceName,
                    request.WatchlistAlias);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(DeleteSentinelWatchList), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(DeleteSentinelWatchList), ex);
                throw;
            }
        }

    }
}
