/*
 * Gives the menu builders shared services and helpers for turning controls into menu items. A
 * helper can add an item only when the current user has read access to the control's permission.
 * The policy settings check is cached in the request's HttpContext.Items, so repeated checks
 * within one request make one remote call per policy and property.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;

namespace  TalleRex.Core.WebPortal.Server.Services.Menu;

public class MenuBuilderBase
{
    protected IStringLocalizer Loc { get; }
    protected PeerRoleService PeerRoleService { get; }
    protected IHttpContextAccessor HttpContextAccessors { get; }
    protected IProxyProvider ProxyProvider { get; }

    public MenuBuilderBase(IStringLocalizer loc,PeerRoleService peerRoleService,IHttpContextAccessor httpContextAccessors,IProxyProvider proxyProvider)
    {
       
        Loc = loc;
        PeerRoleService = peerRoleService;
        HttpContextAccessors = httpContextAccessors;
        ProxyProvider = proxyProvider;

    }

    /// <summary>
    /// Static, so one lock is shared by every builder instance and request, and all cache reads and
    /// writes in the process run one at a time.
    /// </summary>
    private static readonly SemaphoreSlim SemaphoreSlim = new (1, 1);

    protected async Task<bool> CheckRequiredPolicyCached(int userId, string policyName, string propertyName,
        bool defaultValue = false)
    {
        // The key holds only the policy and property names, so any userId with the same pair
        // reuses the cached value within a request.
        var key = $"CheckRequiredPolicy_{policyName}_{propertyName}";
        var httpContext =  HttpContextAccessors.HttpContext;
        string? result = await TryGetRequiredPolicyCached(key, httpContext);
        if (result == null)
        {
            var data = await ProxyProvider.Users.GetUserSettingsAsync(userId, policyName);
            // A null settings result or a null entry falls back to the default. For example,
            // defaultValue true with no stored setting caches "True" and returns true.
            result=data?[propertyName] ?? (defaultValue ? Boolean.TrueString : Boolean.FalseString);
            await CacheRequiredPolicy(key, result, httpContext);
        }
        // Boolean.Parse accepts only "True" or "False", ignoring case and surrounding whitespace,
        // and throws FormatException on any other stored value.
        return Boolean.Parse(result);
    }

    private async Task<string?> TryGetRequiredPolicyCached(string key, HttpContext? httpContext)
    {
        var result = default(string);
        // Without an HttpContext nothing is cached, so every call fetches the settings again.
        if (httpContext == null)
        {
            return result;
        }
        try
        {
            await SemaphoreSlim.WaitAsync();
            var exist = httpContext.Items.TryGetValue(key, out object? objResult);
            if (exist && objResult!=null)
            {
                result = objResult as string;
            }
        }
        catch (Exception e)
        {
            // A failure is logged as a warning and treated as a cache miss, not rethrown.
            await ProxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.UnHandled, "TryGetRequiredPolicyCached", null, e.Message);
        }
        finally
        {
            SemaphoreSlim.Release();
        }
        return result;
    }

    private async Task CacheRequiredPolicy(string key, string result, HttpContext? httpContext)
    {
        if (httpContext == null)
        {
            return;
        }
        try
        {
            await SemaphoreSlim.WaitAsync();
            httpContext.Items[key] = result;
        }
        catch (Exception e)
        {
            await ProxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.UnHandled, "CacheRequiredPolicy", null, e.Message);
        }
        finally
        {
            SemaphoreSlim.Release();
        }
    }

    protected MenuItem CreateMenuItem(Consts.Control control, int? selectedUserId = null, int? packageId = null,
        int? orgId = null, HomeIconType home = HomeIconType.Default)
    {
        return new MenuItem
        {
            Title = control.Title,
            Url = Shared.Url.UrlInfo.BuildUrl(control, userId:selectedUserId,packageId:packageId,orgItemId:orgId),
            Icon = control.Icon,
            HomeIcon = home
        };
    }

    protected void AddMenuItemWithoutRestriction(List<MenuItem> list, Consts.Control? control, int? selectedUserId = null,
        int? packageId = null,
        int? orgId = null, HomeIconType home = HomeIconType.Default)
    {
        if (control== null) throw new ArgumentNullException(nameof(control));
        if (list == null) throw new ArgumentNullException(nameof(list));
        
        list.Add(CreateMenuItem(control, selectedUserId, packageId, orgId, home));
    }

    /// <summary>
    /// Returns whether the item was added. HypervMenuBuilder uses this to decide whether to show
    /// its network items.
    /// </summary>
    protected async Task<bool> AddMenuItemIfAllowed(List<MenuItem> list,UserInfo currentUser,  Consts.Control? control, int? selectedUserId = null,
        int? packageId = null,
        int? orgId = null, HomeIconType home = HomeIconType.Default)
    {
        if (control == null) throw new ArgumentNullException(nameof(control));
        if (list == null) throw new ArgumentNullException(nameof(list));
        var perm = control.Perm;
        // A control without a permission is always shown.
        if (perm == null)
        {
            list.Add(CreateMenuItem(control, selectedUserId, packageId, orgId, home));
            return true;
        }

        // Read access to the control's permission is enough to add the item.
        var hasPerm = await PeerRoleService.HasPerm(currentUser, perm.Value, Dto.Auth.RoleAccessTypeUi.Read, false);
        if (!hasPerm)
        {
            return false;
        }

        list.Add(CreateMenuItem(control, selectedUserId, packageId, orgId, home));
        return true;

    }
}
