/*
 * Reads the user's items-per-page setting through the controller on every call and converts it to
 * SimpleTablePageSize with an explicit cast.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Client.Services
{
    public class PageSizeProvider : IPageSizeProvider
    {
        private readonly ICynedexDataTableExtController _cynedexDataTableExtController;

        public PageSizeProvider(ICynedexDataTableExtController cynedexDataTableExtController)
        {
            _cynedexDataTableExtController = cynedexDataTableExtController;
        }

        public async Task<SimpleTablePageSize> GetPageSize()
        {
            return (SimpleTablePageSize)await _cynedexDataTableExtController.GetItemsPerPageUserSetting();
        }
    }
}
