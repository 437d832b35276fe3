/*
 * Maps asset manager section requests onto the AssetManager proxy, with WebMapper converting each
 * DTO in either direction. Sections are read in three shapes: full sections, table rows and a tiny
 * form. Add, delete and update return the proxy task directly instead of awaiting it.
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
public class AssetManagerSectionsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IAssetManagerSectionsController {
    /// <summary>
    /// Returns the int that the proxy's AddSectionAsync produces, without awaiting it here.
    /// </summary>
    public Task<int> AddSection(AssetManagerSectionUi section) => Proxies.AssetManager.AddSectionAsync(WebMapper.ToAssetManagerSection(section));

    public Task DeleteSection(int id) => Proxies.AssetManager.DeleteSectionAsync(id);

    public async Task<AssetManagerSectionForTableUi[]> GetSectionsForTable() {
        var sections = await Proxies.AssetManager.GetSectionsForTableAsync();
        return WebMapper.ToArray(sections, WebMapper.ToAssetManagerSectionForTableUi);
    }

    /// <summary>
    /// This is the only read that returns a List rather than an array. It calls the proxy's
    /// GetTinyAssetsSectionsAsync and maps the result through WebMapper.ToList.
    /// </summary>
    public async Task<List<AssetManagerTinySectionUi>> GetTinySections() {
        var tinySections = await Proxies.AssetManager.GetTinyAssetsSectionsAsync();
        return WebMapper.ToList(tinySections, WebMapper.ToAssetManagerTinySectionUi);
    }

    public async Task<AssetManagerSectionUi> GetSection(int id) {
        var section = await Proxies.AssetManager.GetSectionAsync(id);
        return WebMapper.ToAssetManagerSectionUi(section);
    }

    public async Task<AssetManagerSectionUi[]> GetSections() {
        var sections = await Proxies.AssetManager.GetSectionsAsync();
        return WebMapper.ToArray(sections, WebMapper.ToAssetManagerSectionUi);
    }

    public Task UpdateSection(AssetManagerSectionUi section) => Proxies.AssetManager.UpdateSectionAsync(WebMapper.ToAssetManagerSection(section));
}
