/*
 * A paged table filter narrowed to the log of one asset id.
 */
using TalleRex.Core.WebPortal.Dto.Common;


namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetsLogFilter : TableSearchPagedFilter
    {
        public int AssetId { get; set; }
    }
}
