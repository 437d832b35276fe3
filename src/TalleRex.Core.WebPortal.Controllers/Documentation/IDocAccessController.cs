namespace TalleRex.Core.WebPortal.Controllers.Documentation
{

    using TalleRex.Core.WebPortal.Dto.Documentation;

    /// <summary>
    /// Actions of the WebPortal server's DocAccessController, called by the client through its proxy.
    /// </summary>
    public interface IDocAccessController
    {
        Task ConfirmAccessRequest(DocItemType type, int id, int userId, int requestUserId, string comment, DocAccessPeriod period, bool approved);

        Task<DocConfirmModel> GetConfirmAccessModel(DocItemType type, int id, int userId, int requestUserId);

        Task<DocAccessRequestConfirmType[]> GetDocAccessRequestConfirmTypes();

        Task RequestAccess(int userId, Guid requestId, string code, DocItemType type, int id, string reasonForAccess);

        Task<Guid> SendRequestItemAccessCreationConfirm(DocAccessRequestConfirmType type);

        Task<bool> HasDocumentationAccess(DocItemType type, int id);
    }
}
