/*
 * Passes asset manager category operations straight through to the AssetManager proxy. WebMapper
 * converts UI DTOs on the way in and service objects on the way out. Add returns the id the proxy
 * produces. Lists come in a plain form and a table form, and the table read can be narrowed by
 * section.
 */
namespace TalleRex.Core.WebPortal.Server.Controllers.AssetManager;

using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

[ApiController]
[Route("api/AssetManager/[controller]/[action]")]
[Authorize]
public class AssetManagerCategoriesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IAssetManagerCategoriesController {
    /// <summary>
    /// Returns the proxy task without awaiting it, so any fault reaches the caller through that
    /// task.
    /// </summary>
    public Task<int> AddCategory(AssetManagerCategoryUi category) => Proxies.AssetManager.AddCategoryAsync(WebMapper.ToAssetManagerCategory(category));

    public Task DeleteCategory(int id) => Proxies.AssetManager.DeleteCategoryAsync(id);

    public async Task<AssetManagerCategoryUi[]> GetCategories() {
        var categories = await Proxies.AssetManager.GetCategoriesAsync();
        return WebMapper.ToArray(categories, WebMapper.ToAssetManagerCategoryUi);
    }

    /// <summary>
    /// A null sectionId is passed on unchanged, and what it selects is decided by the proxy.
    /// </summary>
    public async Task<AssetManagerCategoryForTableUi[]> GetCategoriesForTable(int? sectionId) {
        var categories = await Proxies.AssetManager.GetCategoriesForTableAsync(sectionId);
        return WebMapper.ToArray(categories, WebMapper.ToAssetManagerCategoryForTableUi);
    }

    public async Task<AssetManagerCategoryUi> GetCategory(int id) {
        var category = await Proxies.AssetManager.GetCategoryAsync(id);
        return WebMapper.ToAssetManagerCategoryUi(category);
    }

    public Task UpdateCategory(AssetManagerCategoryUi category) => Proxies.AssetManager.UpdateCategoryAsync(WebMapper.ToAssetManagerCategory(category));
}
