/*
 * Client-side wrappers that fetch database, firewall, auditing, activity-log and backup-vault
 * information for an organization by posting requests to server routes under
 * MicrosoftOnlineServices/. Most operations come as a pair: an async method that awaits
 * SendPostRequestAsync, and a blocking twin that runs the same call through AsyncHelpers.RunSync.
 * Every method takes the same path: resolve the route with EnviromentHelper.GetUri, post either
 * the bare o365Settings or an anonymous object bundling it with resource names, then throw the
 * exception from GetException when IsSuccess is false, or return Data otherwise. These methods
 * keep no state of their own, so they can be called in any order.
 */
namespace TalleRex.Core.Server.Client;

using System;
using System.Threading.Tasks;
using global::TalleRex.Base.BaseProxy.Base;
using global::TalleRex.Base.BaseProxy.Base.Models;
using global::TalleRex.Base.BaseProxy.Helpers;
using global::TalleRex.Providers.Base.HostedSolution;
using global::TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using global::TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using global::TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using global::TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    /// <summary>
    /// Blocking form of the MySQL flexible-server firewall-rule query; it waits on the async
    /// request, so calling it from a thread that the awaited work needs can stall that thread.
    /// </summary>
    public AzureDbFirewallRuleItem[] GetMySqlFlexibleServerFirewallRules(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        // The anonymous object's member names come from the parameter names, so renaming
        // o365Settings, resourceGroupName or serverName changes the names in the request body the
        // server receives.
        ApiResponse<AzureDbFirewallRuleItem[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureDbFirewallRuleItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMySqlFlexibleServerFirewallRules"), new { o365Settings, resourceGroupName, serverName }));
        // A failed response never returns partial data; the caller gets the exception built by
        // GetException instead.
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        // Data is returned as received, with no copying, filtering or null substitution in this
        // method.
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of the blocking method above; both must keep the same route string and body
    /// shape, because each one builds them separately.
    /// </summary>
    public async Task<AzureDbFirewallRuleItem[]> GetMySqlFlexibleServerFirewallRulesAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        // Same request as the blocking version, awaited directly, so no thread is held while the
        // call is in flight.
        ApiResponse<AzureDbFirewallRuleItem[]> apiResponse = await SendPostRequestAsync<AzureDbFirewallRuleItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMySqlFlexibleServerFirewallRules"), new { o365Settings, resourceGroupName, serverName });
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking query for PostgreSQL flexible servers; only the organization settings identify what
    /// to list, since no resource group or server name is taken.
    /// </summary>
    public AzurePostgreSqlServerItem[] GetPostgreSqlFlexibleServers(OrganizationO365Settings o365Settings)
    {
        // Unlike the calls that take names, the settings object itself is the request body, not
        // wrapped in an anonymous object, so the server sees its members at the top level.
        ApiResponse<AzurePostgreSqlServerItem[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzurePostgreSqlServerItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPostgreSqlFlexibleServers"), o365Settings));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetPostgreSqlFlexibleServers; it posts the same bare settings body to the same
    /// route.
    /// </summary>
    public async Task<AzurePostgreSqlServerItem[]> GetPostgreSqlFlexibleServersAsync(OrganizationO365Settings o365Settings)
    {
        ApiResponse<AzurePostgreSqlServerItem[]> apiResponse = await SendPostRequestAsync<AzurePostgreSqlServerItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPostgreSqlFlexibleServers"), o365Settings);
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking PostgreSQL firewall-rule query; its body has the same three members as the MySQL
    /// variant, and only the route differs, so both return AzureDbFirewallRuleItem arrays.
    /// </summary>
    public AzureDbFirewallRuleItem[] GetPostgreSqlFlexibleServerFirewallRules(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        ApiResponse<AzureDbFirewallRuleItem[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureDbFirewallRuleItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPostgreSqlFlexibleServerFirewallRules"), new { o365Settings, resourceGroupName, serverName }));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of the PostgreSQL firewall-rule query; route and body must stay identical to the
    /// blocking version.
    /// </summary>
    public async Task<AzureDbFirewallRuleItem[]> GetPostgreSqlFlexibleServerFirewallRulesAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        ApiResponse<AzureDbFirewallRuleItem[]> apiResponse = await SendPostRequestAsync<AzureDbFirewallRuleItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPostgreSqlFlexibleServerFirewallRules"), new { o365Settings, resourceGroupName, serverName });
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking Cosmos DB account listing, scoped only by the organization settings, which are
    /// posted as the whole body.
    /// </summary>
    public AzureCosmosDbAccountItem[] GetCosmosDbAccounts(OrganizationO365Settings o365Settings)
    {
        ApiResponse<AzureCosmosDbAccountItem[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureCosmosDbAccountItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCosmosDbAccounts"), o365Settings));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetCosmosDbAccounts, with the same route and the same bare settings body.
    /// </summary>
    public async Task<AzureCosmosDbAccountItem[]> GetCosmosDbAccountsAsync(OrganizationO365Settings o365Settings)
    {
        ApiResponse<AzureCosmosDbAccountItem[]> apiResponse = await SendPostRequestAsync<AzureCosmosDbAccountItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCosmosDbAccounts"), o365Settings);
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking query for per-database security items on one SQL server, identified by resource
    /// group and server name inside the anonymous body.
    /// </summary>
    public AzureSqlDatabaseSecurityItem[] GetSqlDatabaseSecurity(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        ApiResponse<AzureSqlDatabaseSecurityItem[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureSqlDatabaseSecurityItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlDatabaseSecurity"), new { o365Settings, resourceGroupName, serverName }));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetSqlDatabaseSecurity; keep the body member names in step with the blocking
    /// version.
    /// </summary>
    public async Task<AzureSqlDatabaseSecurityItem[]> GetSqlDatabaseSecurityAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        ApiResponse<AzureSqlDatabaseSecurityItem[]> apiResponse = await SendPostRequestAsync<AzureSqlDatabaseSecurityItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlDatabaseSecurity"), new { o365Settings, resourceGroupName, serverName });
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking query returning one backup-policy entry per item the server reports for the named
    /// SQL server.
    /// </summary>
    public AzureSqlDatabaseBackupPolicy[] GetSqlDatabaseBackupPolicies(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        ApiResponse<AzureSqlDatabaseBackupPolicy[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureSqlDatabaseBackupPolicy[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlDatabaseBackupPolicies"), new { o365Settings, resourceGroupName, serverName }));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetSqlDatabaseBackupPolicies, posting the same three-member body.
    /// </summary>
    public async Task<AzureSqlDatabaseBackupPolicy[]> GetSqlDatabaseBackupPoliciesAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        ApiResponse<AzureSqlDatabaseBackupPolicy[]> apiResponse = await SendPostRequestAsync<AzureSqlDatabaseBackupPolicy[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlDatabaseBackupPolicies"), new { o365Settings, resourceGroupName, serverName });
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking query that returns a single auditing-settings object for the named server rather
    /// than an array.
    /// </summary>
    public AzureSqlServerAuditingSettings GetSqlServerAuditingSettings(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        // The response type here is one object, so a successful call with no payload hands back
        // whatever Data holds without a check.
        ApiResponse<AzureSqlServerAuditingSettings> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureSqlServerAuditingSettings, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlServerAuditingSettings"), new { o365Settings, resourceGroupName, serverName }));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetSqlServerAuditingSettings, returning the same single settings object.
    /// </summary>
    public async Task<AzureSqlServerAuditingSettings> GetSqlServerAuditingSettingsAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string serverName)
    {
        ApiResponse<AzureSqlServerAuditingSettings> apiResponse = await SendPostRequestAsync<AzureSqlServerAuditingSettings, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlServerAuditingSettings"), new { o365Settings, resourceGroupName, serverName });
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking activity-log query over a time window; fromUtc and toUtc are posted unchanged, and
    /// no ordering or DateTime Kind check happens here, so callers own passing a valid UTC range.
    /// </summary>
    public AzureActivityLogEvent[] GetActivityLog(OrganizationO365Settings o365Settings, DateTime fromUtc, DateTime toUtc)
    {
        // The body members are named o365Settings, fromUtc and toUtc, taken from the parameters,
        // so the server reads the window under those names.
        ApiResponse<AzureActivityLogEvent[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureActivityLogEvent[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetActivityLog"), new { o365Settings, fromUtc, toUtc }));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetActivityLog, posting the same window without validation.
    /// </summary>
    public async Task<AzureActivityLogEvent[]> GetActivityLogAsync(OrganizationO365Settings o365Settings, DateTime fromUtc, DateTime toUtc)
    {
        ApiResponse<AzureActivityLogEvent[]> apiResponse = await SendPostRequestAsync<AzureActivityLogEvent[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetActivityLog"), new { o365Settings, fromUtc, toUtc });
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking Recovery Services vault listing for the organization, posting the settings object
    /// as the whole body.
    /// </summary>
    public AzureRecoveryServicesVaultItem[] GetRecoveryServicesVaults(OrganizationO365Settings o365Settings)
    {
        ApiResponse<AzureRecoveryServicesVaultItem[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureRecoveryServicesVaultItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRecoveryServicesVaults"), o365Settings));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetRecoveryServicesVaults, with the same route and bare settings body.
    /// </summary>
    public async Task<AzureRecoveryServicesVaultItem[]> GetRecoveryServicesVaultsAsync(OrganizationO365Settings o365Settings)
    {
        ApiResponse<AzureRecoveryServicesVaultItem[]> apiResponse = await SendPostRequestAsync<AzureRecoveryServicesVaultItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRecoveryServicesVaults"), o365Settings);
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking query for one vault's backup configuration; its body uses vaultName in place of
    /// serverName, so the third member differs from the SQL queries.
    /// </summary>
    public AzureRecoveryServicesVaultConfig GetRecoveryServicesVaultBackupConfig(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
    {
        ApiResponse<AzureRecoveryServicesVaultConfig> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureRecoveryServicesVaultConfig, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRecoveryServicesVaultBackupConfig"), new { o365Settings, resourceGroupName, vaultName }));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetRecoveryServicesVaultBackupConfig; the vaultName member name must match the
    /// blocking version.
    /// </summary>
    public async Task<AzureRecoveryServicesVaultConfig> GetRecoveryServicesVaultBackupConfigAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
    {
        ApiResponse<AzureRecoveryServicesVaultConfig> apiResponse = await SendPostRequestAsync<AzureRecoveryServicesVaultConfig, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRecoveryServicesVaultBackupConfig"), new { o365Settings, resourceGroupName, vaultName });
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking query listing the backup jobs of one Recovery Services vault, identified by
    /// resource group and vault name.
    /// </summary>
    public AzureBackupJobItem[] GetRecoveryServicesBackupJobs(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
    {
        ApiResponse<AzureBackupJobItem[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureBackupJobItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRecoveryServicesBackupJobs"), new { o365Settings, resourceGroupName, vaultName }));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Async twin of GetRecoveryServicesBackupJobs, posting the same resourceGroupName and
    /// vaultName body.
    /// </summary>
    public async Task<AzureBackupJobItem[]> GetRecoveryServicesBackupJobsAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string vaultName)
    {
        ApiResponse<AzureBackupJobItem[]> apiResponse = await SendPostRequestAsync<AzureBackupJobItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRecoveryServicesBackupJobs"), new { o365Settings, resourceGroupName, vaultName });
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        return apiResponse.Data;
    }

    /// <summary>
    /// Blocking listing of backup vaults for the organization; in this file it is the only
    /// operation defined solely in blocking form.
    /// </summary>
    public AzureBackupVaultItem[] GetBackupVaults(OrganizationO365Settings o365Settings)
    {
        // As with the other settings-only listings, o365Settings is posted directly as the body,
        // not inside an anonymous wrapper.
        ApiResponse<AzureBackupVaultItem[]> apiResponse = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<AzureBackupVaultItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetBackupVaults"), o365Settings));
        if (!apiResponse.IsSuccess)
            throw apiResponse.GetException();
        // On success the array is returned as the server delivered it.
        return apiResponse.Data;
    }
}
