namespace TalleRex.Core.WebPortal.Controllers.Shared
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

    /// <summary>
    /// Actions of the WebPortal server's FileController, called by the client through its proxy.
    /// </summary>
    public interface IFileController
    {
        Task<SystemFileUi[]> GetFiles(Int32 packageId, String path, Boolean includeFiles);

        Task DeleteFiles(Int32 packageId, String[] files);
    }
}
