namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Storage;

    /// <summary>
    /// Actions of the WebDavPortal server's WopiController that open a document in Office Online, called by the client through its proxy.
    /// </summary>
    public interface IWopiController
    {
        Task<WopiDocumentDto> ViewFile(string filePath);

        Task<WopiDocumentDto> EditFile(string filePath);
    }
}
