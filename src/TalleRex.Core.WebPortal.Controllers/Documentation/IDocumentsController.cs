namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation.Documents;

    /// <summary>
    /// Actions of the WebPortal server's DocumentsController, called by the client through its proxy.
    /// </summary>
    public interface IDocumentsController
    {
        Task<Dto.Documentation.Documents.TeamChannelSettingsUi> GetDocumentsUserSettings(int userId);

        Task<bool> IsServeradminPartnerOrganizationSpecified();

        Task<bool> HasCurrentUserLinkedServerAdminPartnerOrgAccount();

        Task<Dto.Documentation.Documents.TeamChannelSettingsUi> AttachTeam(int userId, string teamId);

        Task DetachTeam(int userId);

        Task<bool> IsCreateTeamAndChannelTaskScheduled(int userId);

        Task<bool> IsSyncTeamsOwnersTaskScheduled(int userId);

        Task CreateTeamAndChannelTask(int userId);

        Task<TeamChannelDocumentUi[]> GetAllTeamsChannelDocuments(int userId);

        Task<TeamChannelDocumentUi[]> GetTeamsChannelDocuments(int userId, string folderId);

        Task<TablePagedDataUi<TeamChannelDocumentUi>> GetTeamsChannelDocumentsTablePaged(int userId, DocumentsTablePagedFilter filter);

        Task<TeamChannelDocumentUi> UploadTeamsChannelDocument(int userId, string parentFolderId, string fileName, byte[] buffer, DriveItemConflictBehaviorUi conflictBehavior);

        Task<byte[]> DownloadTeamsChannelDocument(int userId, string fileId);

        Task DeleteTeamsChannelDocument(int userId, string fileId);

        Task<TeamChannelDocumentUi> RenameTeamsChannelDocument(int userId, string parentFolderId, string fileId, string newFileName);

        Task<TeamChannelDocumentUi> CreateFolder(int userId, string parentFolderId, string folderName);

        Task<TeamChannelDocumentUi?> GetFolder(int userId, string parentFolderId, string folderName);

        Task<TeamChannelDocumentUi[]> GetAssetDocuments(int assetId);

        Task<TeamChannelDocumentUi[]> GetActiveUserDocuments(int accountId);

        Task<TeamChannelDocumentUi[]> GetDeviceDocuments(int deviceId);

        Task<TeamChannelDocumentUi[]> GetLocationDocuments(int locationId);
    }
}
