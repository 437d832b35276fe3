/*
 * Wraps SharePoint Online CSOM and PnP Framework calls for one site: reading OneDrive contents and
 * usage, managing site collection admins, site collections, tenant storage and library
 * permissions. Each constructor opens a single app-only ClientContext from certificate credentials
 * for a site URL, either given or derived from the admin and owner names, and most methods reuse
 * that context through Load and ExecuteQuery. Tenant-admin changes such as retention and site
 * admins open short-lived contexts on the admin URL instead. GetSiteContexts and
 * AddListUserPermissionLevel send their queries through ExecuteQueryWithThrottleRetry, which uses
 * TryGetThrottleDelay, FindWebException, TryReadThrottleResponseBody and
 * AttachThrottleRetrySummary. Dispose releases both the context and the certificate.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Online.SharePoint.TenantAdministration;
using Microsoft.SharePoint.Client;
using PnP.Framework;
using PnP.Framework.Entities;
using File = Microsoft.SharePoint.Client.File;
using Folder = Microsoft.SharePoint.Client.Folder;
using MC = TalleRex.Base.Extensions;

using TalleRex.Base.Log;

using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.SharePointOnlineServices;


using AuthenticationManager = PnP.Framework.AuthenticationManager;
using ListItemCollection = Microsoft.SharePoint.Client.ListItemCollection;
using RoleDefinition = TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.RoleDefinition;

using ListExtensions = Microsoft.SharePoint.Client.ListExtensions;
using SecurityExtensions = Microsoft.SharePoint.Client.SecurityExtensions;
using TenantExtensions = Microsoft.SharePoint.Client.TenantExtensions;
using Group = Microsoft.SharePoint.Client.Group;
using List = Microsoft.SharePoint.Client.List;
using User = Microsoft.SharePoint.Client.User;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public partial class SharePointOnlineApiClient : IDisposable
{
    /// <summary>
    /// The {0} placeholder takes the organisation name from
    /// GetSharePointOnlineUrlFormOrganizationSettings, giving the tenant's root site URL.
    /// </summary>
    private static readonly string sharePointOnlineUrlTemplate = "https://{0}.sharepoint.com";
    private static readonly string microsoftDomainTemplate = ".onmicrosoft.com";
    /// <summary>
    /// Role name that GetReadOnlyGroupName matches with an exact, case-sensitive comparison.
    /// </summary>
    private static readonly string readPermissionName = "Read";

    private readonly string _adminName;

    /// <summary>
    /// Set only by the first constructor. With the other two it stays null, and
    /// GetClientContext(null) then falls back to _siteUrl.
    /// </summary>
    private readonly string _adminUrl;
    private readonly string _applicationId;
    private readonly string _owner;
    /// <summary>
    /// Opened once in the constructor and shared by most methods. Queries queued on it by one
    /// method are sent by that method's own ExecuteQuery.
    /// </summary>
    private readonly ClientContext _siteContext;
    private readonly string _siteUrl;
    /// <summary>
    /// Owned by this instance from construction on: Dispose disposes it, so the credentials object
    /// it came from should not be reused afterwards.
    /// </summary>
    private readonly X509Certificate2 _tenantCertificate;
    private readonly string _tenantId;

    public SharePointOnlineApiClient(string adminName, string owner, ApplicationCredentials appCredentials)
    {
        var defSiteName = adminName.Split('@')[1].Split('.')[0];
        var siteOwner = owner.Replace("@", "_").Replace(".", "_");

        _siteUrl = "https://" + defSiteName + "-my.sharepoint.com/personal/" + siteOwner;
        _adminName = adminName;
        _owner = owner;
        _applicationId = appCredentials.ApplicationId;
        _tenantId = appCredentials.TenantId;
        _tenantCertificate = appCredentials.TenantCertificate;

        // Must be assigned before the try block, because the catch path calls
        // AddSiteCollectionNewOwner, which needs both _adminUrl and _siteUrl.
        _adminUrl = "https://" + defSiteName + "-admin.sharepoint.com/";

        try
        {
            // If the app cannot open the personal site, the catch makes the admin a site
            // collection admin through the tenant admin site and tries once more. A second failure
            // propagates out of the constructor.
            _siteContext = GetClientContext();
        }
        catch
        {
            AddSiteCollectionNewOwner(adminName);
            _siteContext = GetClientContext();
        }
    }

    public SharePointOnlineApiClient(string siteUrl, string adminName, string owner,
        ApplicationCredentials appCredentials)
    {
        _siteUrl = siteUrl;
        _adminName = adminName;
        _owner = owner;
        _applicationId = appCredentials.ApplicationId;
        _tenantId = appCredentials.TenantId;
        _tenantCertificate = appCredentials.TenantCertificate;
        _siteContext = GetClientContext();
    }

    /// <summary>
    /// Leaves _adminName, _owner and _adminUrl null, so only methods that do not need them are
    /// usable with this instance.
    /// </summary>
    public SharePointOnlineApiClient(string siteUrl, ApplicationCredentials appCredentials)
    {
        _siteUrl = siteUrl;
        _applicationId = appCredentials.ApplicationId;
        _tenantId = appCredentials.TenantId;
        _tenantCertificate = appCredentials.TenantCertificate;
        _siteContext = GetClientContext();
    }


    public void Dispose()
    {
        // Null-conditional because a constructor that throws never finishes assigning the context.
        _siteContext?.Dispose();
        _tenantCertificate?.Dispose();
    }

    public bool IsExistsOneDriveItems()
    {
        var list = _siteContext.Web.Lists.GetByTitle("Documents");
        // A row limit of 1 is enough to tell empty from non-empty without downloading the library.
        var query = CamlQuery.CreateAllItemsQuery(1);
        var items = list.GetItems(query);
        _siteContext.Load(items);
        _siteContext.ExecuteQuery();
        return items.Count > 0;
    }

    private ClientContext GetClientContext(string siteUrl = null)
    {
        // A new AuthenticationManager on each call, using app-only certificate authentication; a
        // null siteUrl means the instance's own site.
        var auth = new AuthenticationManager(_applicationId, _tenantCertificate, _tenantId);
        return auth.GetContext(siteUrl ?? _siteUrl);
    }

    public int GetRetentionPeriod()
    {
        // The admin-site context is disposed after the single query, unlike the shared
        // _siteContext.
        using (var context = GetClientContext(_adminUrl))
        {
            var tenant = new Tenant(context);
            context.Load(tenant);
            context.ExecuteQuery();
            return tenant.OrphanedPersonalSitesRetentionPeriod;
        }
    }

    public void SetRetentionPeriod(int retentionPeriod)
    {
        using (var context = GetClientContext(_adminUrl))
        {
            var tenant = new Tenant(context);
            // Loading the tenant and setting the property are queued together and sent in the
            // single ExecuteQuery below.
            context.Load(tenant);
            tenant.OrphanedPersonalSitesRetentionPeriod = retentionPeriod;
            context.ExecuteQuery();
        }
    }

    public void AddSiteCollectionAdminIfNotYet(string newAdmin)
    {
        // EnsureUser resolves the login and adds the user to the site if needed, so the
        // IsSiteAdmin check below works for users not yet on the site.
        var user = _siteContext.Web.EnsureUser(newAdmin);
        _siteContext.Load(user);
        _siteContext.ExecuteQuery();

        // The admin flag is changed through the tenant on the admin site, not through the
        // personal-site context; nothing is sent when the user is already admin.
        if (!user.IsSiteAdmin)
            using (var context = GetClientContext(_adminUrl))
            {
                var tenant = new Tenant(context);
                tenant.SetSiteAdmin(_siteUrl, newAdmin, true);
                context.ExecuteQuery();
            }
    }


    public SiteUser[] GetSiteCollectionAdmins()
    {
        var users = _siteContext.Web.SiteUsers;
        _siteContext.Load(users);
        _siteContext.ExecuteQuery();

        // All site users are loaded and the admin filter runs client-side; TypeId stays null when
        // the user has no UserId.
        return users
            .Where(u => u.IsSiteAdmin)
            .ToList().Select(u => new SiteUser
            {
                Title = u.Title,
                Email = u.Email,
                UserPrincipalName = u.UserPrincipalName,
                LoginName = u.LoginName,
                IsSiteAdmin = u.IsSiteAdmin,
                Id = u.Id,
                TypeId = u.UserId?.TypeId
            })
            .ToArray();
    }

    public void RemoveSiteCollectionAdmin(string adminUpn)
    {
        // Uses the same EnsureUser lookup as the add path, so a user absent from the site is added
        // before being found to be no admin.
        var user = _siteContext.Web.EnsureUser(adminUpn);
        _siteContext.Load(user);
        _siteContext.ExecuteQuery();

        if (user.IsSiteAdmin)
            using (var context = GetClientContext(_adminUrl))
            {
                var tenant = new Tenant(context);
                tenant.SetSiteAdmin(_siteUrl, adminUpn, false);
                context.ExecuteQuery();
            }
    }

    private void AddSiteCollectionNewOwner(string newOwnerUpn)
    {
        using (var context = GetClientContext(_adminUrl))
        {
            var tenant = new Tenant(context);
            tenant.SetSiteAdmin(_siteUrl, newOwnerUpn, true);
            context.ExecuteQuery();
        }
    }

    public int GetItemsNumber()
    {
        var list = _siteContext.Web.Lists.GetByTitle("Documents");
        // Row limit is MaxCalculatedItemsNumber, so the returned count never exceeds that cap even
        // for larger libraries.
        var query = CamlQuery.CreateAllItemsQuery(O365OneDriveInfo.MaxCalculatedItemsNumber);
        var items = list.GetItems(query);
        _siteContext.Load(items);
        _siteContext.ExecuteQuery();
        return items.Count;
    }

    public O365OneDriveInfo GetDriveInfo()
    {
        var driveInfo = new O365OneDriveInfo();

        var site = _siteContext.Site;
        var web = _siteContext.Web;
        // Only the Usage property of the site is requested, while the web is loaded in full for
        // LastItemModifiedDate; both go in one round trip.
        _siteContext.Load(site, s => s.Usage);
        _siteContext.Load(web);
        _siteContext.ExecuteQuery();

        // Storage is in bytes, so 1048576 bytes gives 1.0 MB.
        driveInfo.StorageUsageCurrentMB = site.Usage.Storage / 1024.0 / 1024.0;

        // The quota is worked back from usage and the used fraction: 512 MB used at 0.5 gives 1024
        // MB.
        driveInfo.StorageQuotaMB = site.Usage.Storage / site.Usage.StoragePercentageUsed / 1024.0 / 1024.0;
        driveInfo.Owner = _owner;
        driveInfo.Url = _siteUrl;
        driveInfo.LastContentModifiedDate = web.LastItemModifiedDate;

        return driveInfo;
    }

    public IEnumerable<SharePointOnlineSiteCollection> GetAllSiteCollections(bool withDetails)
    {
        var tenant = new Tenant(_siteContext);
        // Starting index 0; withDetails is passed straight through to the site properties request.
        tenant.GetSiteProperties(0, withDetails);
        _siteContext.Load(tenant);
        _siteContext.ExecuteQuery();

        var result = tenant.GetSiteCollections().Select(s => ConvertCentre.Get(s)).ToList();

        // Detail mode costs one extra round trip per site to load its owner. An owner that cannot
        // be loaded leaves OwnerName empty and the loop continues with the next site.
        if (withDetails)
            result.ForEach(s =>
            {
                var site = tenant.GetSiteByUrl(s.Url);
                _siteContext.Load(site.Owner);
                try
                {
                    _siteContext.ExecuteQuery();
                    s.OwnerName = site.Owner.Title;
                }
                catch
                {
                    s.OwnerName = string.Empty;
                }
                ;
            });


        return result;
    }

    public List<SiteList> GetSiteContexts()
    {
        var result = new List<SiteList>();

        // Loading the lists is the only step retried on throttling; the mapping below works on the
        // already loaded data.
        ExecuteQueryWithThrottleRetry(() =>
        {
            _siteContext.Load(_siteContext.Web.Lists);
            _siteContext.ExecuteQuery();
        }, _siteContext.Url);

        // Hidden lists are skipped, and a list whose properties throw while being read is left out
        // of the result instead of failing the whole call.
        foreach (var content in _siteContext.Web.Lists.Where(c => !c.Hidden))
            try
            {
                result.Add(new SiteList
                {
                    Type = content.BaseType.ToString(),
                    Name = content.Title,
                    ItemCount = content.ItemCount,
                    Modified = content.LastItemModifiedDate,
                    Id = content.Id
                });
            }
            catch
            {
            }

        return result;
    }

    /// <summary>
    ///     Runs a load/execute query, retrying on SharePoint service throttling.
    ///     SharePoint Online answers with HTTP 429/503 (or 403 carrying a Retry-After header) when an app
    ///     exceeds its capacity; the client waits (honouring the Retry-After header when present) and
    ///     retries. The fallback delay doubles after each unsuccessful attempt, up to 5 attempts.
    ///     A 403 without Retry-After is a genuine access failure and propagates on the first attempt.
    ///     When the query finally fails after at least one retry, the exception is annotated (into
    ///     <c>Data["ExternalLog"]</c>) with the retries made, the total delay waited and the last HTTP
    ///     status, so the caller's log shows that SharePoint was being throttled.
    /// </summary>
    private static void ExecuteQueryWithThrottleRetry(Action loadAndExecuteQuery, string siteUrl)
    {
        // Five attempts allow at most four waits: the fifth failure always rethrows.
        const int maxAttempts = 5;
        var attempts = 0;
        var totalWaited = TimeSpan.Zero;
        // Keeps the latest non-zero HTTP status, so a final failure without a response still
        // reports the last status seen.
        var lastStatusCode = 0;
        var retryAfterEverSeen = false;
        string firstBodyNote = null;

        for (var attempt = 1; attempt <= maxAttempts; attempt++)
            try
            {
                loadAndExecuteQuery();
                return;
            }
            catch (Exception ex)
            {
                // Fallback seconds double per attempt: 2, 4, 8, 16, and 32 on the fifth, which is
                // never waited on.
                var fallback = (int) (2 * (1 << (attempt - 1)));
                var retryable = TryGetThrottleDelay(ex, fallback, out var delay, out var statusCode,
                    out var retryAfterPresent);
                if (statusCode != 0)
                    lastStatusCode = statusCode;
                retryAfterEverSeen |= retryAfterPresent;

                // The bare throw keeps the original stack trace. Its Data may have gained the
                // retry summary, which is left out when no retry happened.
                if (attempt >= maxAttempts || !retryable)
                {
                    AttachThrottleRetrySummary(ex, siteUrl, attempts, maxAttempts, totalWaited, lastStatusCode,
                        retryAfterEverSeen, firstBodyNote);
                    throw;
                }

                // Grab the body only on the first throttle response - one site being slammed still
                // doesn't need the same 500 chars logged repeatedly on every subsequent attempt.
                var note = attempt == 1 ? TryReadThrottleResponseBody(ex) : null;
                // Kept for the final summary; later attempts pass null, so the first body read is
                // the one reported.
                if (note != null)
                    firstBodyNote = note;

                Log.WriteWarning(
                    "SharePoint throttled ExecuteQuery for site '{0}' (HTTP {1}, attempt {2}/{3}); " +
                    "waiting {4}s before retry (Retry-After header {5}).{6}",
                    siteUrl, statusCode, attempt, maxAttempts, (int) delay.TotalSeconds,
                    retryAfterPresent ? "present" : "absent",
                    note != null ? " Response body: " + note : "");
                // The action is invoked again on the next pass, so it must queue its Load again
                // before ExecuteQuery. Attempts counts retries, so throttling on all five attempts
                // reports 4 retries of 4.
                Thread.Sleep(delay);
                attempts++;
                totalWaited += delay;
            }
    }

    /// <summary>
    ///     Attaches a summary of the SharePoint throttle-retry attempt to the exception's
    ///     <c>Data["ExternalLog"]</c> entry. Only done when the operation was actually retried —
    ///     a failure that was never retried is unchanged (<c>retriesPerformed == 0</c>).
    ///     Failures are swallowed: dropping the diagnostic must not mask the real exception.
    /// </summary>
    private static void AttachThrottleRetrySummary(Exception ex, string siteUrl, int retriesPerformed,
        int maxAttempts, TimeSpan totalWaited, int lastStatusCode, bool retryAfterEverSeen, string firstBodyNote)
    {
        if (retriesPerformed == 0)
            return;
        try
        {
            // Singular or plural by count: 1 retry gives "after 1 retry of 4", 3 give "after 3
            // retries of 4".
            var text = $"SharePoint CSOM gave up on site '{siteUrl}' after {retriesPerformed} retr" +
                       $"{(retriesPerformed == 1 ? "y" : "ies")} " +
                       $"of {maxAttempts - 1} (waited {(int) totalWaited.TotalSeconds}s in total, " +
                       $"last HTTP {lastStatusCode}). " +
                       $"Retry-After header was {(retryAfterEverSeen ? "present" : "never present")}." +
                       (firstBodyNote != null ? " First response body: " + firstBodyNote : "");
            // An ExternalLog already on the exception is extended, keeping its earlier entries;
            // any other value under that key is replaced by a new log.
            var externalLog = ex.Data["ExternalLog"] as ExternalLog ?? new ExternalLog();
            externalLog.Warning(text);
            ex.Data["ExternalLog"] = externalLog;
        }
        catch
        {
        }
    }

    /// <summary>
    ///     Walks the exception chain to find a throttling failure and computes the next delay.
    ///     On throttle: returns the delay (Retry-After when sent, otherwise the doubling fallback),
    ///     jittered between 50% and 150% to avoid retrying in lock-step with other callers.
    ///     <paramref name="statusCode" /> is the HTTP status of the failed response;
    ///     <paramref name="retryAfterPresent" /> reports whether SharePoint sent a usable Retry-After header.
    ///     A 403 is treated as throttling only when the header is present — otherwise the genuine 403
    ///     propagates on the first attempt.
    ///     Non-throttling failures return false — the original exception then propagates unchanged.
    /// </summary>
    private static bool TryGetThrottleDelay(Exception ex, int fallbackSeconds, out TimeSpan delay,
        out int statusCode, out bool retryAfterPresent)
    {
        // The fallback delay is set before any check so the out value is always defined. It is
        // capped at 30 seconds and jittered, for example 16 gives between 8 and 24 seconds.
        delay = TimeSpan.FromSeconds(Math.Min(fallbackSeconds, 30) * (0.5 + Random.Shared.NextDouble()));
        statusCode = 0;
        retryAfterPresent = false;

        // Only a WebException somewhere in the chain that carries an HttpWebResponse can count as
        // throttling; any other failure is not retryable.
        var response = FindWebException(ex)?.Response as HttpWebResponse;
        if (response == null)
            return false;

        statusCode = (int) response.StatusCode;

        // Other status codes, such as 404 or 500, return false with statusCode set, so the caller
        // still records them.
        if (statusCode != (int) HttpStatusCode.TooManyRequests && // 429 - per-app/per-minute throttling
            statusCode != (int) HttpStatusCode.ServiceUnavailable && // 503 - service under load
            statusCode != (int) HttpStatusCode.Forbidden) // 403 - throttling only together with Retry-After
            return false;

        // Retry-After is honoured only as a positive whole number of seconds. The date form or
        // zero fails these checks and keeps the fallback delay.
        var retryAfter = response.Headers?["Retry-After"];
        if (!string.IsNullOrEmpty(retryAfter) && int.TryParse(retryAfter, out var seconds) && seconds > 0)
        {
            // The server value is capped at 60 seconds, then jittered: a header of 120 gives
            // between 30 and 90 seconds.
            retryAfterPresent = true;
            // Honour the server's requested wait, capped so a bad header value can't stall the sync.
            delay = TimeSpan.FromSeconds(Math.Min(seconds, 60) * (0.5 + Random.Shared.NextDouble()));
        }

        // A 403 without Retry-After is a genuine access failure, not throttling.
        if (statusCode == (int) HttpStatusCode.Forbidden && !retryAfterPresent)
            return false;

        // Reached for 429 and 503 with or without the header, and for 403 only with it.
        return true;
    }

    private static WebException FindWebException(Exception ex)
    {
        // Returns the outermost WebException in the InnerException chain, or null when the chain
        // has none.
        for (var e = ex; e != null; e = e.InnerException)
            if (e is WebException webEx)
                return webEx;
        return null;
    }

    /// <summary>
    ///     Reads (and drains) the body of a failed response — useful diagnostics when SharePoint
    ///     returns a 429/503 whose OData error payload carries details the CSOM stack trace loses.
    ///     Returns null for missing or unreadable bodies; never throws.
    /// </summary>
    private static string TryReadThrottleResponseBody(Exception ex)
    {
        try
        {
            var response = FindWebException(ex)?.Response;
            if (response == null)
                return null;
            // Reading consumes the response stream, and disposing the reader closes it, so the
            // body can be read only once.
            using var stream = response.GetResponseStream();
            if (stream == null)
                return null;
            using var reader =
                new StreamReader(stream, leaveOpen: false /*drains the stream — nobody else reads it*/);
            var body = reader.ReadToEnd();
            // An 800-character body is cut to its first 500 characters plus an ellipsis.
            return body.Length > 500 ? body.Substring(0, 500) + "…" : body;
        }
        catch
        {
            return null;
        }
    }

    private List FindListById(Guid listId)
    {
        // Callers treat a null result as a missing library and each chooses its own reaction.
        return ListExtensions.GetListById(_siteContext.Web, listId);
    }

    public string GetListNameById(Guid id)
    {
        var list = FindListById(id) ??
                   throw new InvalidOperationException(
                       $"Library '{id}' does not exist on site '{_siteContext.Url}'.");
        return list.Title;
    }

    public ExternalLogResult<List<LibraryUserPermission>> GetListUserPermissions(ExchangeAccount[] accounts,
        string listName)
    {
        var list = _siteContext.Web.GetListByTitle(listName);
        // A missing list by title gives an Error entry and an empty list; the Guid overload below
        // gives a Warning and a null Result.
        if (list == null)
            return new ExternalLogResult<List<LibraryUserPermission>>
            {
                Log = new ExternalLog().Error("Can't find list by name " + listName),
                Result = new List<LibraryUserPermission>()
            };
        return GetPermissions(accounts, list);
    }

    public ExternalLogResult<List<LibraryUserPermission>> GetListUserPermissions(ExchangeAccount[] accounts,
        Guid listId)
    {
        var list = FindListById(listId);
        if (list == null)
            return new ExternalLogResult<List<LibraryUserPermission>>
            {
                Log = new ExternalLog().Warning(
                    $"Library '{listId}' does not exist on site '{_siteContext.Url}'."),
                Result = null
            };
        return GetPermissions(accounts, list);
    }

    public ExternalLogResult<LibraryUserPermission> GetListUserPermissions(ExchangeAccount account, Guid listId)
    {
        var list = FindListById(listId);
        var emptyResult = new LibraryUserPermission
        {
            User = account,
            PermissionLevels = new List<RoleDefinition>()
        };
        // The result's User is the caller's own account object, so this rewrites the account's
        // UserPrincipalName in place. Non-SharePoint account types get the tenant claim form built
        // from AzureObjectId, and GetPermissions below receives the rewritten value.
        emptyResult.User.UserPrincipalName = account.AccountType.IsSharePointUserType()
            ? account.UserPrincipalName
            : "c:0t.c|tenant|" + account.AzureObjectId;

        if (list == null)
        {
            return new ExternalLogResult<LibraryUserPermission>
            {
                Log = new ExternalLog().Error($"Can't find list by id {listId}"),
                Result = emptyResult
            };
        }

        var permsResult = GetPermissions(new[] {account}, list);

        // Matched by AccountId. The deferred query runs once for Any and again for First.
        var perms = permsResult.Result.Where(x => x.User?.AccountId == account.AccountId);

        // No matching entry returns the empty result, adding an Info line to the log that
        // GetPermissions returned.
        if (!perms.Any())
        {
            return new ExternalLogResult<LibraryUserPermission>
                {Log = permsResult.Log.Info("GetPermissions result is empty"), Result = emptyResult};
        }

        return new ExternalLogResult<LibraryUserPermission> {Log = permsResult.Log, Result = perms.First()};
    }

    public ListUserMappedDrive GetListUserMappedDrive(string upn, string siteUrl, Guid listId)
    {
        var list = FindListById(listId) ??
                   throw new InvalidOperationException(
                       $"Library '{listId}' does not exist on site '{siteUrl}'.");
        // Only direct user entries whose UPN equals upn count; group members are not matched here.
        var perms = GetPermissions(
                new[] {new ExchangeAccount {UserPrincipalName = upn, AccountType = ExchangeAccountType.NotAUSerId}},
                list)
            .Result.Where(x => x.MemberType == MemberType.User && x.User?.UserPrincipalName == upn);

        var defaultView = list.DefaultViewUrl;
        var formsIndex = defaultView.IndexOf("/Forms/");
        // Cuts the view page off the default view URL: "/Docs/Forms/AllItems.aspx" gives "/Docs".
        // Without "/Forms/", or with it at index 0, the whole URL is kept.
        var mappedPath = formsIndex > 0 ? defaultView.Substring(0, formsIndex) : defaultView;

        return new ListUserMappedDrive
        {
            HasAccess = perms.Any(x => x.PermissionLevels?.Any() == true),
            Url = siteUrl.TrimEnd('/') + "/" + mappedPath.TrimStart('/')
        };
    }

    /// <summary>
    ///     Grants the user a permission level on the library and verifies, by reading the library's
    ///     role assignments back, that the grant is really in place. Throws when SharePoint does not
    ///     report the assignment.
    /// </summary>
    public void AddListUserPermissionLevel(string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
    {
        var list = FindListById(listId) ?? throw new InvalidOperationException(
            $"Library '{listId}' does not exist on site '{_siteContext.Url}'.");
        // The same role name is used to grant and to verify. BreakRoleInheritance(true, true)
        // gives the list its own permissions, copying the inherited assignments and clearing
        // unique permissions below it.
        var roleName = PermissionsHelper.GetName(roleDefinition);

        //PRECONDITION
        list.BreakRoleInheritance(true, true);

        //Add permission
        list.AddPermissionLevelToUser(userPrincipalName, roleName, false);

        // Read the library's permissions back to verify the grant.
        var wanted = userPrincipalName.Split('|').Last();
        var assignments = list.RoleAssignments;
        ExecuteQueryWithThrottleRetry(() =>
        {
            _siteContext.Load(assignments, all => all.Include(ra => ra.Member, ra => ra.RoleDefinitionBindings));
            _siteContext.ExecuteQuery();
        }, _siteContext.Url);

        if (!assignments.Any(a => MC.StringExtensions.EqualsCI((a.Member.LoginName ?? string.Empty).Split('|').Last(), wanted) &&
                                  a.RoleDefinitionBindings.Any(r =>
                                      string.Equals(r.Name, roleName, StringComparison.OrdinalIgnoreCase))))
            throw new InvalidOperationException(
                $"SharePoint did not keep the '{roleName}' permission for '{userPrincipalName}' on " +
                $"library '{listId}' of site '{_siteContext.Url}'.");
    }

    public void RemoveListUserPermissionLevel(string userPrincipalName, Guid listId,
        RoleDefinition roleDefinition)
    {
        var list = FindListById(listId) ?? throw new InvalidOperationException(
            $"Library '{listId}' does not exist on site '{_siteContext.Url}'.");
        // Unlike the add path, nothing is read back after the removal.
        list.RemovePermissionLevelFromUser(userPrincipalName, PermissionsHelper.GetName(roleDefinition));
    }


    public SharePointOnlineSiteCollection GetSiteCollection(int siteId)
    {
        var tenant = new Tenant(_siteContext);
        var props = tenant.GetSiteProperties(0, true);
        _siteContext.Load(props);
        _siteContext.ExecuteQuery();

        // The site is chosen by comparing siteId with the value GetId returns for each site URL.
        var site = tenant.GetSiteCollections().FirstOrDefault(s => siteId == SharePointOnlineSiteCollection.GetId(s.Url));
        var result = ConvertCentre.Get(site);

        var siteDetail = tenant.GetSiteByUrl(site?.Url);
        _siteContext.Load(siteDetail.Owner);

        // An owner that cannot be loaded leaves OwnerName empty and OwnerEmail as ConvertCentre
        // set it; the site data is still returned.
        try
        {
            _siteContext.ExecuteQuery();
            result.OwnerName = siteDetail.Owner.Title;
            result.OwnerEmail = siteDetail.Owner.Email;
        }
        catch
        {
            result.OwnerName = string.Empty;
        }

        ;

        return result;
    }

    public string GetSiteOwnerTitle(Uri siteUrl)
    {
        var tenant = new Tenant(_siteContext);
        // Unlike GetSiteCollection, a failure loading the owner propagates to the caller.
        var siteDetail = tenant.GetSiteByUrl(siteUrl.ToString());
        _siteContext.Load(siteDetail.Owner);
        _siteContext.ExecuteQuery();
        return siteDetail.Owner.Title;
    }

    public Guid GetSpSiteId(string siteUrl)
    {
        var site = _siteContext.Site;
        _siteContext.Load(site);
        _siteContext.ExecuteQuery();
        return site.Id;
    }

    public Guid GetSpWebId()
    {
        var web = _siteContext.Web;
        _siteContext.Load(web);
        _siteContext.ExecuteQuery();
        return web.Id;
    }


    public void DeleteSiteCollection(SharePointOnlineSiteCollection siteProps)
    {
        var tenant = new Tenant(_siteContext);

        // Deletion has two phases: RemoveSite moves the site to the recycle bin, and only once
        // that operation completes is RemoveDeletedSite issued to purge it.
        var spoOperation = tenant.RemoveSite(siteProps.Url);
        _siteContext.Load(tenant);
        _siteContext.Load(spoOperation, i => i.IsComplete);
        _siteContext.ExecuteQuery();

        // Polls every 3 seconds; RefreshLoad queues a reload of IsComplete for the next
        // ExecuteQuery. The loop ends only when SharePoint reports the operation complete.
        while (!spoOperation.IsComplete)
        {
            Thread.Sleep(3000);
            spoOperation.RefreshLoad();
            _siteContext.ExecuteQuery();
        }

        spoOperation = tenant.RemoveDeletedSite(siteProps.Url);
        _siteContext.Load(spoOperation, i => i.IsComplete);
        _siteContext.ExecuteQuery();

        while (!spoOperation.IsComplete)
        {
            Thread.Sleep(3000);
            spoOperation.RefreshLoad();
            _siteContext.ExecuteQuery();
        }
    }

    public void CreateSiteCollection(SharePointOnlineSiteCollection siteProps)
    {
        var tenant = new Tenant(_siteContext);
        // STS#0 is the classic team site template. Storage is scaled by 1024 and a negative value
        // becomes 0, so 5 gives 5120 and -1 gives 0.
        var siteCreationProperties = new SiteCreationProperties
        {
            Url = siteProps.Url,
            Title = siteProps.Title,
            Owner = siteProps.OwnerLogin,
            Template = "STS#0",
            StorageMaximumLevel = siteProps.MaxSiteStorage < 0 ? 0 : siteProps.MaxSiteStorage * 1024,
            Lcid = siteProps.LocaleId
        };

        // Creation is asynchronous on the server; the loop below blocks until the operation
        // reports completion before the site is changed further.
        var spoOperation = tenant.CreateSite(siteCreationProperties);
        _siteContext.Load(tenant);
        _siteContext.Load(spoOperation, i => i.IsComplete);
        _siteContext.ExecuteQuery();

        while (!spoOperation.IsComplete)
        {
            Thread.Sleep(3000);
            spoOperation.RefreshLoad();
            _siteContext.ExecuteQuery();
        }

        // A new site collection takes no warning level, so it is set once the site exists.
        tenant.SetSiteProperties(siteProps.Url, null, null, null, null, siteProps.WarningStorage < 0 ? 0 : siteProps.WarningStorage * 1024);

        // Runs only after the creation loop has finished and the warning level has been set.
        AssignReadOnlyUsers(siteProps.Url, tenant, siteProps.OwnerLogin);
    }

    public void UpdateStorageQuotas(SharePointOnlineSiteCollection siteProps)
    {
        //The quotas are in MB, but is stored in KB in SPO
        var newSiteQuotaInKb = siteProps.MaxSiteStorage * 1024;
        // A negative warning value stays negative here and is set to 0 just before it is sent.
        var newWarningQuotaInKb = siteProps.WarningStorage * 1024;

        var tenant = new Tenant(_siteContext);

        var siteProperties = tenant.GetSitePropertiesByUrl(siteProps.Url, true);
        _siteContext.Load(siteProperties);
        // The site's current quota and usage must be known before the two checks below.
        tenant.Context.ExecuteQuery();

        // Only raising the quota is allowed: a current maximum of 1048576 KB with MaxSiteStorage
        // 2048 (2097152 KB) passes this check.
        if (siteProperties.StorageMaximumLevel > newSiteQuotaInKb)
            throw new ArgumentException("You can not set a quota which is lower than the current quota");

        // The new quota must also cover the space already used; the warning level is not compared
        // with either value.
        if (siteProperties.StorageUsage > newSiteQuotaInKb)
            throw new ArgumentException("You can not set a quota which is lower than the current used space");

        newWarningQuotaInKb = newWarningQuotaInKb < 0 ? 0 : newWarningQuotaInKb;

        tenant.SetSiteProperties(siteProps.Url, null, null, null, newSiteQuotaInKb, newWarningQuotaInKb);
    }


    public SharePointOnlineSiteDiskSpace[] GetSiteCollectionsDiskSpaces()
    {
        var tenant = new Tenant(_siteContext);
        tenant.GetSiteProperties(0, true);
        _siteContext.Load(tenant);
        _siteContext.ExecuteQuery();

        try
        {
            // A ServerException while reading the sites is logged and turns into a null return,
            // which callers must handle. The initial ExecuteQuery is outside the try, so its
            // failures propagate.
            return tenant.GetSiteCollections().Select(s => ConvertCentre.GetDiskSpace(s)).ToArray();
        }
        catch (Microsoft.SharePoint.Client.ServerException ex)
        {
            Log.WriteError(ex);

            return null;
        }
    }

    public IEnumerable<int> GetSupportedUILanguages()
    {
        var web = _siteContext.Web;
        _siteContext.Load(web, w => w.SupportedUILanguageIds, w => w.TitleResource);
        _siteContext.ExecuteQuery();
        return web.SupportedUILanguageIds;
    }

    public bool VerifySharePointOnlineSiteAvailability()
    {
        // The site is loaded inside the try, so a failure here is logged and reported as
        // unavailable instead of thrown.
        try
        {
            var site = _siteContext.Site;
            _siteContext.Load(site);
            _siteContext.ExecuteQuery();
            var siteId = _siteContext.Site.Id;
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            return false;
        }

        return true;
    }

    public double CalcualteAllowedStorage()
    {
        var tenant = new Tenant(_siteContext);
        tenant.GetSiteProperties(0, true);
        _siteContext.Load(tenant);
        _siteContext.ExecuteQuery();

        var listSite = tenant.GetSiteCollections().Select(s => ConvertCentre.Get(s)).ToList();

        // Remaining tenant storage is the tenant quota minus the summed site usage, divided by
        // 1024: 10240 minus 3072 and 1024 gives 6.0. It becomes negative when usage exceeds the
        // quota.
        return (tenant.StorageQuota - tenant.GetSiteCollections().Sum(s => s.StorageUsage)) / 1024.0;
    }

    public double GetTenantStorageQuota()
    {
        var tenant = new Tenant(_siteContext);
        tenant.GetSiteProperties(0, true);
        _siteContext.Load(tenant);
        _siteContext.ExecuteQuery();
        // Same tenant load as above, returning only the quota scaled down by 1024.
        return tenant.StorageQuota / 1024.0;
    }

    public SpoUser GetCompanyAdministrator()
    {
        var tenant = new Tenant(_siteContext);
        var adminSite = GetSharePointOnlineUrlFormOrganizationSettings(_adminName);

        var site = tenant.GetSiteByUrl(adminSite);
        _siteContext.Load(site.Owner);
        _siteContext.ExecuteQuery();

        return new SpoUser {DisplayName = site.Owner.Title, LoginName = site.Owner.LoginName};
    }

    private static List<string> GetReadOnlyGroupName(RoleAssignmentCollection rac)
    {
        var login = new List<string>();

        // A null or empty collection gives an empty list. Role bindings and members must already
        // be loaded, since nothing is queried here.
        if (rac != null && rac.Count != 0)
            foreach (var ra in rac)
                if (ra.RoleDefinitionBindings.Any(r => r.Name.Equals(readPermissionName)))
                    login.Add(ra.Member.Title);

        return login;
    }

    /// <summary>
    ///     Construct the sharepointonline url base on the organization name
    ///     Because we can't get the url when we don't have access to the site
    /// </summary>
    private static string GetSharePointOnlineUrlFormOrganizationSettings(string userName)
    {
        var orgName = userName.Split('@').Last().Replace(microsoftDomainTemplate, "");
        return string.Format(sharePointOnlineUrlTemplate, orgName);
    }
}
