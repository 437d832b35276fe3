namespace TalleRex.Core.WebPortal.Controllers.AssetManager
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.AssetManager;
    using TalleRex.Core.WebPortal.Dto.Common;

    /// <summary>
    /// Actions of the WebPortal server's AssetsLogController, called by the client through its proxy.
    /// </summary>
    public interface IAssetsLogController
    {
        Task<TablePagedDataUi<AssetsLogRow>> GetLogs(AssetsLogFilter filter);
    }
}
