namespace TalleRex.Core.WebPortal.Controllers.AssetManager
{

    using TalleRex.Core.WebPortal.Dto.AssetManager;

    /// <summary>
    /// Actions of the WebPortal server's AssetManagerCategoriesController, called by the client through its proxy.
    /// </summary>
    public interface IAssetManagerCategoriesController
    {
        Task<AssetManagerCategoryUi[]> GetCategories();

        Task<int> AddCategory(AssetManagerCategoryUi category);

        Task UpdateCategory(AssetManagerCategoryUi category);

        Task DeleteCategory(int id);

        Task<AssetManagerCategoryUi?> GetCategory(int id);

        Task<AssetManagerCategoryForTableUi[]> GetCategoriesForTable(int? sectionId);
    }
}
