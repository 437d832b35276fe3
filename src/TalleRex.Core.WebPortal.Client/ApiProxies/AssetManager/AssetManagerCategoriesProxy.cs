/*
 * Implements IAssetManagerCategoriesController on the client by forwarding each call to the Post
 * helper inherited from ProxyBase, using routes of the form
 * "AssetManager/AssetManagerCategories/<method name>". Each operation is a pair of overloads: one
 * passes null for the cancellation token and timeout, and the other forwards the caller's values.
 * The methods follow the same list, add, update, delete, get and table pattern used for sections
 * and asset types.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.AssetManager;

public class AssetManagerCategoriesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAssetManagerCategoriesController>(httpClientFactory, navigationManager),
        IAssetManagerCategoriesController
{
    /// <summary>
    /// Calling with no arguments binds here rather than to the optional-parameter overload, and the
    /// body is an empty anonymous object.
    /// </summary>
    public async Task<AssetManagerCategoryUi[]> GetCategories() => await Post<AssetManagerCategoryUi[]>("AssetManager/AssetManagerCategories/GetCategories", new { }, null, null);
    public async Task<AssetManagerCategoryUi[]> GetCategories(CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerCategoryUi[]>("AssetManager/AssetManagerCategories/GetCategories", new { }, cancellationToken, timeout);
    /// <summary>
    /// The category object is the whole body, and the int from Post&lt;int&gt; is returned as is.
    /// </summary>
    public async Task<int> AddCategory(AssetManagerCategoryUi category) => await Post<int>("AssetManager/AssetManagerCategories/AddCategory", category, null, null);
    public async Task<int> AddCategory(AssetManagerCategoryUi category, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<int>("AssetManager/AssetManagerCategories/AddCategory", category, cancellationToken, timeout);
    /// <summary>
    /// The non-generic Post is used, so nothing is returned beyond completion of the task.
    /// </summary>
    public async Task UpdateCategory(AssetManagerCategoryUi category) => await Post("AssetManager/AssetManagerCategories/UpdateCategory", category, null, null);
    public async Task UpdateCategory(AssetManagerCategoryUi category, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post("AssetManager/AssetManagerCategories/UpdateCategory", category, cancellationToken, timeout);
    /// <summary>
    /// The id is the entire body as a bare int.
    /// </summary>
    public async Task DeleteCategory(int id) => await Post("AssetManager/AssetManagerCategories/DeleteCategory", id, null, null);
    public async Task DeleteCategory(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post("AssetManager/AssetManagerCategories/DeleteCategory", id, cancellationToken, timeout);
    /// <summary>
    /// The declared result is nullable, so callers must handle null.
    /// </summary>
    public async Task<AssetManagerCategoryUi?> GetCategory(int id) => await Post<AssetManagerCategoryUi?>("AssetManager/AssetManagerCategories/GetCategory", id, null, null);
    public async Task<AssetManagerCategoryUi?> GetCategory(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerCategoryUi?>("AssetManager/AssetManagerCategories/GetCategory", id, cancellationToken, timeout);
    /// <summary>
    /// sectionId is the whole body and is handed to Post unchanged, even when null. This mirrors
    /// GetAssetTypesForTable, which takes a nullable categoryId.
    /// </summary>
    public async Task<AssetManagerCategoryForTableUi[]> GetCategoriesForTable(int? sectionId) => await Post<AssetManagerCategoryForTableUi[]>("AssetManager/AssetManagerCategories/GetCategoriesForTable", sectionId, null, null);
    public async Task<AssetManagerCategoryForTableUi[]> GetCategoriesForTable(int? sectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerCategoryForTableUi[]>("AssetManager/AssetManagerCategories/GetCategoriesForTable", sectionId, cancellationToken, timeout);
}
