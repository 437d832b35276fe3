namespace TalleRex.Core.WebPortal.Controllers.AssetManager
{

    using TalleRex.Core.WebPortal.Dto.AssetManager;

    /// <summary>
    /// Actions of the WebPortal server's AssetManagerSectionsController, called by the client through its proxy.
    /// </summary>
    public interface IAssetManagerSectionsController
    {
        Task<AssetManagerSectionUi[]> GetSections();

        Task<int> AddSection(AssetManagerSectionUi section);

        Task UpdateSection(AssetManagerSectionUi section);

        Task DeleteSection(int id);

        Task<AssetManagerSectionUi?> GetSection(int id);

        Task<AssetManagerSectionForTableUi[]> GetSectionsForTable();

        Task<List<AssetManagerTinySectionUi>> GetTinySections();
    }
}
