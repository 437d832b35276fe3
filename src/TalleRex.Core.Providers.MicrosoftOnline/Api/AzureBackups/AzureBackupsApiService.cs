/*
 * Reads data for one vault from the Azure management REST API: backup jobs, protected items,
 * replication-protected items and recovery points. The constructor roots every request at the
 * vault's URL and registers the api-version query parameter. Each public method then gets a fresh
 * bearer token from the supplied delegate, sends a GET through the base class and returns the
 * response's Value data. Item-level calls cut a full resource id down to the part from
 * "/backupFabrics/" on, because the base URL already holds the vault path. A static constructor
 * adjusts the http and https URI parsers once, before the type is first used.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
using System;
using System.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;

public class AzureBackupsApiService : AzureBackupsApiServiceBase
{
    /// <summary>
    /// Runs once, before the first instance is created or any static member is used, so the parser
    /// change is in place before any request URL is built.
    /// </summary>
    static AzureBackupsApiService()
    {
        ClaerUrlParserCanonicalizeAsFilePathFlag();
    }

    /// <summary>
    /// Invoked before every request rather than cached, so each call sends whatever token the
    /// delegate returns at that moment.
    /// </summary>
    private readonly Func<AuthorizationToken> _restToken;

    public AzureBackupsApiService(Func<AuthorizationToken> restToken, string vaultId,
        ExternalLog log) : base(
        "https://management.azure.com" + (vaultId.StartsWith("/") ? "" : "/") + vaultId, log)
    {
        _restToken = restToken;
        // Stored in the base class's default parameters, so PrepareGetPath appends
        // api-version=2019-05-13 to every request path.
        defaultGetParameters.Add("api-version", "2019-05-13");
    }

    /// <summary>
    /// Clears one bit in the private m_Flags field of the parser objects that GetSyntax returns for
    /// http and https. If either private member cannot be found by reflection, nothing changes and
    /// no error is raised. A null parser for a scheme is skipped.
    /// </summary>
    private static void ClaerUrlParserCanonicalizeAsFilePathFlag()
    {
        var getSyntaxMethod = typeof(System.UriParser).GetMethod("GetSyntax",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        var flagsField = typeof(System.UriParser).GetField("m_Flags",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        if (getSyntaxMethod != null && flagsField != null)
        {
            foreach (string scheme in new[] { "http", "https" })
            {
                System.UriParser parser = (System.UriParser)getSyntaxMethod.Invoke(null, new object[] { scheme });
                if (parser != null)
                {
                    int flagsValue = (int)flagsField.GetValue(parser);
                    // Flag to never use file path behavior for this scheme.
                    if ((flagsValue & 0x1000000) != 0)
                        flagsField.SetValue(parser, flagsValue & ~0x1000000);
                }
            }
        }
    }

    public Job[]? GetJobs()
    {
        var token = _restToken.Invoke();
        JobResponse response = GetRequest<JobResponse>("/backupJobs",
            new System.Collections.Specialized.NameValueCollection()
            {
                { "Authorization", "Bearer " + token.Token },
            });
        return response.Value;
    }

    public ProtectedItem[]? GetProtectedItems()
    {
        var token = _restToken.Invoke();
        var protectedItems = GetRequest<ProtectedItemsResponse>("/backupProtectedItems",
            new System.Collections.Specialized.NameValueCollection()
            {
                { "Authorization", "Bearer " + token.Token },
            }).Value;
        if (protectedItems == null) return null;
        // Keeps null items and items with null Properties, since only an explicit true matches.
        // With three items flagged true, false and null, two are returned.
        var filteredItems = protectedItems
            .Where(x => x?.Properties?.IsScheduledForDeferredDelete != true);
        return filteredItems?.ToArray();
    }


    public ReplicationItem[]? GetReplicationProtectedItems()
    {
        var token = _restToken.Invoke();
        // Value?.ToArray copies the items into a new array, and a null Value yields null.
        return GetRequest<ReplicationItemResponse>("/replicationProtectedItems",
            new System.Collections.Specialized.NameValueCollection()
            {
                { "Authorization", "Bearer " + token.Token },
            }).Value?.ToArray();
    }


    public RecoveryPoint[]? GetRecoveryPoints(string protectedItemId)
    {
        // Example: an id
        // ".../vaults/v/backupFabrics/Azure/protectionContainers/c/protectedItems/p" becomes
        // "/backupFabrics/Azure/protectionContainers/c/protectedItems/p". An id without
        // "/backupFabrics/" makes IndexOf return -1, and Substring then throws
        // ArgumentOutOfRangeException.
        var url = protectedItemId.Substring(protectedItemId.IndexOf("/backupFabrics/"));
        var token = _restToken.Invoke();
        RecoveryPointResponse recoveryPointResponse = GetRequest<RecoveryPointResponse>(url + "/recoveryPoints",
            new System.Collections.Specialized.NameValueCollection()
            {
                { "Authorization", "Bearer " + token.Token },
            });
        return recoveryPointResponse.Value;
    }

    public ProtectedItem GetProtectedItem(string protectedItemId)
    {
        var url = protectedItemId.Substring(protectedItemId.IndexOf("/backupFabrics/"));
        var token = _restToken.Invoke();
        // The $filter value is URL-encoded here because PrepareGetPath inserts values without
        // encoding. It is sent together with the default api-version parameter.
        return GetRequest<ProtectedItem>(url ?? "",
            new System.Collections.Specialized.NameValueCollection()
            {
                { "Authorization", "Bearer " + token.Token },
            }, new NameValues { { "$filter", System.Net.WebUtility.UrlEncode("expand eq 'ExtendedInfo'") } });
    }
}
