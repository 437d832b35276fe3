/*
 * Queries the Azure SQL management endpoints for one server: its databases, a database's
 * short-term retention policy and its long-term-retention backups. The constructor derives the
 * base URL from the server's resource id, and each method rebuilds the server name, gets a fresh
 * token from the delegate and passes a Bearer header and an api-version to GetRequest.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
using TalleRex.Providers.Base.Common;
using System.Collections.Specialized;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
/// <summary>
/// The serverId must be a resource id with a leading slash. Splitting
/// "/subscriptions/S/resourceGroups/G/providers/Microsoft.Sql/servers/N" on '/' puts S at index 2
/// and G at index 4, and an id that is too short throws here.
/// </summary>
public class SqlBackupsApiService(Func<AuthorizationToken> restToken, string serverId, ExternalLog log) : AzureBackupsApiServiceBase($"https://management.azure.com/subscriptions/{serverId.Split('/')[2]}/resourceGroups/{serverId.Split('/')[4]}/providers/Microsoft.Sql", log)
{
    readonly Func<AuthorizationToken> _restToken = restToken;
    readonly string _serverId = serverId;

    public SqlDatabase[] GetDatabases()
    {
        // The delegate is called on every request, so token expiry is left to it.
        var token = _restToken();
        var id = _serverId.Split('/').Last();
        var headers = new NameValueCollection { { "Authorization", $"Bearer {token.Token}" } };

        var result = GetRequest<SqlDatabasesResponse>($"/servers/{id}/databases/", headers, new NameValues { { "api-version", "2021-11-01" } });

        return result.Value;
    }

    public SqlShortTermRetentionPolicies GetSqlShortTermRetentionPolicies(string databaseId)
    {
        // Only the last path segment of the database resource id is used in the URL.
        var databaseid = databaseId.Split('/').Last();
        var id = _serverId.Split('/').Last(); var token = _restToken();
        var headers = new NameValueCollection { { "Authorization", $"Bearer {token.Token}" } };

        return GetRequest<SqlShortTermRetentionPolicies>($"/servers/{id}/databases/{databaseid}/backupShortTermRetentionPolicies/default", headers, new NameValues { { "api-version", "2018-06-01-preview" } });
    }


    public SqlDatabaseBackup[] GetBackups(string location, string databaseId)
    {
        var databaseid = databaseId.Split('/').Last();
        var id = _serverId.Split('/').Last();
        var token = _restToken();
        var headers = new NameValueCollection { { "Authorization", $"Bearer {token.Token}" } };

        // The location comes from the caller, not from _serverId.
        return GetRequest<SqlDatabaseBackupsResponse>($"/locations/{location}/longTermRetentionServers/{id}/longTermRetentionDatabases/{databaseid}/longTermRetentionBackups", headers, new NameValues { { "api-version", "2017-03-01-preview" } }).Value;
    }
}
