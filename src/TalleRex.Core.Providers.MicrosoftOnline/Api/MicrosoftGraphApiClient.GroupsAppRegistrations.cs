/*
 * Wraps Microsoft Graph calls for users, groups, application registrations and service principals,
 * all issued through the shared Client. Paged results are walked with the Graph SDK PageIterator.
 * User listing pauses and resumes that iterator in blocks of PageSize, while application listing
 * runs it straight through. Group and service principal lookups build OData filters in which
 * single quotes in caller text are doubled. Group searches add the count parameter and the
 * eventual ConsistencyLevel header together.
 */
using TalleRex.Base.Auth;
using TalleRex.Base.Helpers;
using TalleRex.Base.Settings;
using TalleRex.Core.Providers.MicrosoftOnline.Api.EntityConverter;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.HttpMessageHandlers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.HttpHandlers;
using System.Net.Http.Json;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Kiota.Http.HttpClientLibrary;
using User = Microsoft.Graph.Models.User;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// The Microsoft Graph API Client is responsible for all API calls to the Microsoft Graph API.
/// </summary>
/// <remarks>
/// Configures <see cref="HttpClient"/> to use a specific <see cref="HttpMessageHandler"/> to:
/// <list type="bullet">
/// <item><description>add language information to the request header</description></item>
/// <item><description>refresh Azure AD OAuth tokens</description></item>
/// </list>
/// </remarks>
/// <param name="api">Information about the API.</param>
public partial class MicrosoftGraphApiClient(ApiInfoGraph api) : IGraphApiClient
{

    /// <inheritdoc />
    public async Task<IList<O365User>> GetUsersV2(string[]? userPropertiesExt = null,
        O365License? license = null, LogLevel logLevel = LogLevel.Basic)
    {
        var result = new List<O365User>();

        // When no license is given, or its SkuId is empty, no filter is set and every user is
        // requested.
        var licenseSkuIdForFilter = license?.SkuId;
        var count = 0;

        var page = new List<O365User>();

        var users = await Task.Run(async () => await Client.Users.GetAsync(config =>
        {
            config.QueryParameters.Top = PageSize;
            // The base properties from GetUserProperties are merged with the extra ones, and Union
            // drops any property named in both.
            config.QueryParameters.Select = GetUserProperties().Union(userPropertiesExt ?? []).ToArray();
            if (!string.IsNullOrEmpty(licenseSkuIdForFilter))
                config.QueryParameters.Filter = $"assignedLicenses/any(x:x/skuId eq {licenseSkuIdForFilter})";
        }));

        // Returning false from this callback pauses the iterator, so it stops once count reaches
        // PageSize. Every converted user is still added to page.
        var pageIterator = PageIterator<User, UserCollectionResponse>
            .CreatePageIterator(Client, users, currentUser =>
            {
                count++;
                page.Add(Convert(currentUser));
                return count < PageSize;
            });

        await Task.Run(async () => await pageIterator.IterateAsync());

        // For example, with PageSize 100 and 250 users, the iterator pauses at 100 and again at
        // 200. The final 50 leave count at 50, which ends the loop. Count is reset before each
        // resume so the next block of PageSize can fill.
        while (count == PageSize && pageIterator.State == PagingState.Paused)
        {
            count = 0;
            await Task.Run(async () => await pageIterator.ResumeAsync());
        }

        result.AddRange(page);

        return result;
    }

    /// <inheritdoc />
    public async Task<Group> GetGroupById(string objectId)
    {
        return await Client.Groups[objectId].GetAsync();
    }

    /// <inheritdoc />
    public async Task<Group> GetGroupByNicknameOrId(string groupNameOrId)
    {
        // The caller's string is used directly as the group key segment, and the expand pulls the
        // Owners navigation into the same response.
        return await Client.Groups[groupNameOrId].GetAsync(config =>
        {
            config.QueryParameters.Expand = new string[] { "Owners" };
        });
    }

    /// <inheritdoc />
    public async Task<GroupCollectionResponse?> GetMSGroupsByName(string name)
    {
        // Single quotes are doubled to keep the value inside the OData string literal. A null name
        // leaves both literals empty.
        var escapedName = name?.Replace("'", "''");
        var filter = $"startswith(displayName,'{escapedName}') OR startswith(mail,'{escapedName}')";
        return await Client.Groups.GetAsync(config =>
        {
            config.QueryParameters.Filter = filter;
            config.QueryParameters.Count = true;
            // Graph accepts this filter together with Count only when the request also carries the
            // eventual consistency header.
            config.Headers.Add("ConsistencyLevel", "eventual");
        });
    }

    /// <inheritdoc />
    public async Task<GroupCollectionResponse?> GetMSGroupsStartingWithNamesOrHaveExactNicknames(
        IList<string> groupNames, List<string>? nicknames = null)
    {
        // Returning null here also keeps Aggregate below from running on an empty list, which
        // would throw.
        if (groupNames.Count == 0 && (nicknames == null || nicknames.Count == 0))
            return null;

        const char unicodeEnd = (char)0xFFFF;
        // Each name becomes a clause pairing startsWith on the escaped name with endsWith on
        // unicodeEnd. For example, A'B gives startsWith(displayName, 'A''B').
        var filters = groupNames.Select(g => $"(startsWith(displayName, '{g?.Replace("'", "''")}') and endsWith(displayName, '{unicodeEnd}'))").ToList();
        filters.AddRange(nicknames?.Select(n => $"(startsWith(mailNickname, '{n?.Replace("'", "''")}') and endsWith(mailNickname, '{unicodeEnd}'))")
            ?? []);
        // All display-name and nickname clauses are joined with OR, so a group matching any single
        // clause is returned.
        var filter = filters.Aggregate((a, b) => $"{a} OR {b}");
        return await Client.Groups.GetAsync(config =>
        {
            config.QueryParameters.Filter = filter;
            config.QueryParameters.Count = true;
            config.Headers.Add("ConsistencyLevel", "eventual");
        });
    }

    /// <inheritdoc />
    public async Task<IList<AppRegistration>> GetAppRegistrationsAsync()
    {
        var result = new List<AppRegistration>();
        var pageIterator = PageIterator<Application, ApplicationCollectionResponse>
            .CreatePageIterator(Client, await Client.Applications.GetAsync(), app =>
            {
                // The callback reads the first token lifetime policy through reflection, then its
                // AdditionalData, and takes the entry stored under "Key" as ExpiresOn. It uses
                // null when the policy, the data or the key is absent.
                var currentSpe = (app.GetType()
                    .GetProperty("TokenLifetimePolicies")?.GetValue(app, null) as System.Collections.IEnumerable)?.Cast<object>().FirstOrDefault();
                var additionalData = currentSpe?.GetType().GetProperty("AdditionalData")?.GetValue(currentSpe, null);

                AppRegistration currentApp = new()
                {
                    DisplayName = app.GetType().GetProperty("DisplayName")?.GetValue(app, null)?.ToString(),
                    ExpiresOn = additionalData
                        ?.GetType().GetMethod("ContainsKey")?.Invoke(additionalData, ["Key"]) is bool hasKey && hasKey ?
                        (string?)additionalData
                        ?.GetType().GetProperty("Item")?.GetValue(additionalData, ["Key"]) : null,
                };
                result.Add(currentApp);
                // Returning true keeps the iterator going, so every page of applications is added
                // to result.
                return true;
            });

        await Task.Run(async () => { await pageIterator.IterateAsync(); });
        return result;
    }

    /// <inheritdoc />
    public async Task<bool> AppExists(string appId)
    {
        try
        {
            // The request is built first and then sent through the RequestAdapter, and the
            // response is parsed as a service principal collection.
            var requestInfo = Client.ServicePrincipals.ToGetRequestInformation(config => { config.QueryParameters.Filter = $"appId eq '{appId?.Replace("'", "''")}'"; });

            var sp = await Client.RequestAdapter.SendAsync(
                requestInfo, index => ServicePrincipalCollectionResponse.CreateFromDiscriminatorValue(index));

            // The app counts as existing only if a matching service principal defines an app role
            // whose value is AccessAsUser.All.
            return sp is { Value: not null } && sp.Value.Any(app =>
                app.AppRoles?.Any(role =>
                    role.Value == "AccessAsUser.All") == true);
        }
        catch
        {
            // Any failure while building, sending or parsing the request yields false rather than
            // an exception.
            return false;
        }
    }

    /// <inheritdoc />
    public async Task<bool> AppNameExists(string appName)
    {
        try
        {
            var requestInfo = Client.ServicePrincipals.ToGetRequestInformation(config => { config.QueryParameters.Filter = $"displayName eq '{appName?.Replace("'", "''")}'"; });

            var sp = await Client.RequestAdapter.SendAsync(
                requestInfo, index => ServicePrincipalCollectionResponse.CreateFromDiscriminatorValue(index));

            // The display name is compared again in code with an ordinal, case-sensitive equality.
            return sp is { Value: not null } && sp.Value.Any(app =>
                app.DisplayName == appName);
        }
        catch
        {
            return false;
        }
    }

    /// <inheritdoc />
    public async Task<bool> IsAppConsentGrantedAsync(string appId)
    {
        Guard.ParameterNotNull(appId);

        // Unlike the two methods above, this call has no catch, so Graph errors reach the caller.
        var sp = await Client.ServicePrincipals.GetAsync(config => { config.QueryParameters.Filter = $"appId eq '{appId.Replace("'", "''")}'"; });

        // The result is true only when some matching service principal defines an app role valued
        // Directory.Read.All, and false when the response or its list is null.
        return (bool)(sp?.Value?.Any(app => app.AppRoles?.Any(role => role.Value == "Directory.Read.All") == true) == true);
    }

}
