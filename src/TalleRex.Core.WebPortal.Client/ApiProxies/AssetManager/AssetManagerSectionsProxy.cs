/*
 * Implements IAssetManagerSectionsController on the client by forwarding each call to the Post
 * helper inherited from ProxyBase, using routes of the form
 * "AssetManager/AssetManagerSections/<method name>". Each operation is a pair of overloads: the
 * short one passes null for the cancellation token and timeout, and the long one forwards the
 * caller's values. Unlike the category and asset type proxies, GetSectionsForTable takes no filter
 * argument, and this proxy adds GetTinySections.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.AssetManager;

public class AssetManagerSectionsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAssetManagerSectionsController>(httpClientFactory, navigationManager),
        IAssetManagerSectionsController
{
    /// <summary>
    /// A call with no arguments picks this overload under C# overload rules, and the body is an
    /// empty anonymous object.
    /// </summary>
    public async Task<AssetManagerSectionUi[]> GetSections() => await Post<AssetManagerSectionUi[]>("AssetManager/AssetManagerSections/GetSections", new { }, null, null);
    public async Task<AssetManagerSectionUi[]> GetSections(CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerSectionUi[]>("AssetManager/AssetManagerSections/GetSections", new { }, cancellationToken, timeout);
    /// <summary>
    /// The section object is posted whole, and the int from Post&lt;int&gt; is the result.
    /// </summary>
    public async Task<int> AddSection(AssetManagerSectionUi section) => await Post<int>("AssetManager/AssetManagerSections/AddSection", section, null, null);
    public async Task<int> AddSection(AssetManagerSectionUi section, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<int>("AssetManager/AssetManagerSections/AddSection", section, cancellationToken, timeout);
    /// <summary>
    /// The non-generic Post is used, so no value comes back.
    /// </summary>
    public async Task UpdateSection(AssetManagerSectionUi section) => await Post("AssetManager/AssetManagerSections/UpdateSection", section, null, null);
    public async Task UpdateSection(AssetManagerSectionUi section, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post("AssetManager/AssetManagerSections/UpdateSection", section, cancellationToken, timeout);
    /// <summary>
    /// The id is sent as a bare int body.
    /// </summary>
    public async Task DeleteSection(int id) => await Post("AssetManager/AssetManagerSections/DeleteSection", id, null, null);
    public async Task DeleteSection(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post("AssetManager/AssetManagerSections/DeleteSection", id, cancellationToken, timeout);
    /// <summary>
    /// The result is declared nullable, so callers must allow for null.
    /// </summary>
    public async Task<AssetManagerSectionUi?> GetSection(int id) => await Post<AssetManagerSectionUi?>("AssetManager/AssetManagerSections/GetSection", id, null, null);
    public async Task<AssetManagerSectionUi?> GetSection(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerSectionUi?>("AssetManager/AssetManagerSections/GetSection", id, cancellationToken, timeout);
    /// <summary>
    /// This takes no argument and sends an empty body, whereas the category and asset type table
    /// calls carry a nullable parent id.
    /// </summary>
    public async Task<AssetManagerSectionForTableUi[]> GetSectionsForTable() => await Post<AssetManagerSectionForTableUi[]>("AssetManager/AssetManagerSections/GetSectionsForTable", new { }, null, null);
    public async Task<AssetManagerSectionForTableUi[]> GetSectionsForTable(CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerSectionForTableUi[]>("AssetManager/AssetManagerSections/GetSectionsForTable", new { }, cancellationToken, timeout);
    /// <summary>
    /// This is the only call in the proxy that returns a List rather than an array. The body is
    /// empty, like GetSections.
    /// </summary>
    public async Task<List<AssetManagerTinySectionUi>> GetTinySections() => await Post<List<AssetManagerTinySectionUi>>("AssetManager/AssetManagerSections/GetTinySections", new { }, null, null);
    public async Task<List<AssetManagerTinySectionUi>> GetTinySections(CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<List<AssetManagerTinySectionUi>>("AssetManager/AssetManagerSections/GetTinySections", new { }, cancellationToken, timeout);
}
