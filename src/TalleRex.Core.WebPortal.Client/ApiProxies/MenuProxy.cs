/*
 * Forwards each IMenuController call to a route named "Menu/<method name>" through the Post and
 * PostNullable helpers of ProxyBase. Every call has two overloads: the short one passes no
 * cancellation token or timeout, and the long one hands both through unchanged. Calls with several
 * arguments wrap them in an anonymous object whose property names match the parameter names, such
 * as selectedUserId, packageId and orgId. Single arguments such as url or selectedUserId go over
 * as the bare value. ResetMenu and GetRootDefaults take no arguments and send an empty object.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Menu;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// The breadcrumb and package-id lookups use PostNullable, while the menu, defaults and home-icon
/// calls use Post with a non-nullable result type. ResetMenu uses the untyped Post and yields no
/// value. GetMenu's updateCache defaults to false only in the short overload, so callers of the
/// long overload must always pass it explicitly.
/// </summary>
public class MenuProxy : ProxyBase<IMenuController>, IMenuController
{
    #region IMenuController Impl

    /// <summary>
    /// Keeps no state of its own and passes both injected dependencies unchanged to the ProxyBase
    /// constructor.
    /// </summary>
    public MenuProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) { }

    /// <inheritdoc />
    public async Task<BreadcrumbModel?> GetBreadcrumb(int? selectedUserId, int? packageId, int? orgId, string url) => await PostNullable<BreadcrumbModel>("Menu/GetBreadcrumb", new
    {
        selectedUserId,
        packageId,
        orgId,
        url
    });

    /// <inheritdoc />
    public async Task<BreadcrumbModel?> GetBreadcrumb(int? selectedUserId, int? packageId, int? orgId, string url, CancellationToken? cancellationToken, TimeSpan? timeout) => await PostNullable<BreadcrumbModel>("Menu/GetBreadcrumb", new
    {
        selectedUserId,
        packageId,
        orgId,
        url
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<MenuModel> GetMenu(int? selectedUserId, int? packageId, int? orgId, bool updateCache = false) => await Post<MenuModel>("Menu/GetMenu", new
    {
        selectedUserId,
        packageId,
        orgId,
        updateCache
    });

    /// <inheritdoc />
    public async Task<MenuModel> GetMenu(int? selectedUserId, int? packageId, int? orgId, bool updateCache, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<MenuModel>("Menu/GetMenu", new
    {
        selectedUserId,
        packageId,
        orgId,
        updateCache
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task ResetMenu() => await Post("Menu/ResetMenu", new
    {});

    /// <inheritdoc />
    public async Task ResetMenu(CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Menu/ResetMenu", new
    {}, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<MenuDefaults> GetRootDefaults() => await Post<MenuDefaults>("Menu/GetRootDefaults", new
    {});

    /// <inheritdoc />
    public async Task<MenuDefaults> GetRootDefaults(CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<MenuDefaults>("Menu/GetRootDefaults", new
    {}, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<MenuDefaults> GetDefaults(string url) => await Post<MenuDefaults>("Menu/GetDefaults", url);

    /// <inheritdoc />
    public async Task<MenuDefaults> GetDefaults(string url, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<MenuDefaults>("Menu/GetDefaults", url, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<HomeIconGroup[]> GetHomeIcons(int? selectedUserId, int? packageId, int? orgId) => await Post<HomeIconGroup[]>("Menu/GetHomeIcons", new
    {
        selectedUserId,
        packageId,
        orgId
    });

    /// <inheritdoc />
    public async Task<HomeIconGroup[]> GetHomeIcons(int? selectedUserId, int? packageId, int? orgId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<HomeIconGroup[]>("Menu/GetHomeIcons", new
    {
        selectedUserId,
        packageId,
        orgId
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<int?> GetPackageIdByUserId(int? selectedUserId) => await PostNullable<int?>("Menu/GetPackageIdByUserId", selectedUserId);

    /// <inheritdoc />
    public async Task<int?> GetPackageIdByUserId(int? selectedUserId, CancellationToken? cancellationToken, TimeSpan? timeout) => await PostNullable<int?>("Menu/GetPackageIdByUserId", selectedUserId, cancellationToken, timeout);

    #endregion IMenuController Impl
}
