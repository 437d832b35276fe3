namespace TalleRex.Core.WebPortal.Controllers.Web
{

    using TalleRex.Core.WebPortal.Dto.Web;

    /// <summary>
    /// Actions of the WebPortal server's SharedSslFolderController, called by the client through its proxy.
    /// </summary>
    public interface ISharedSslFolderController
    {
        Task<SharedSslFolderUi> GetSharedSslFolder(int itemId);

        Task AddSharedSslFolder(AddSharedSslFolderUi sslFolder);

        Task UpdateSharedSslFolder(SharedSslFolderUi sslFolder);

        Task DeleteSharedSslFolder(int itemId);
    }
}
