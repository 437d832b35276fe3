using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

namespace TalleRex.EnterpriseServer.Code.Documentation.Documents;

/// <summary>
/// Service that esDocumentsController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IDocumentsController
{
    DocumentationEnabled DocumentationEnabled(int userId);
    UserSettings GetAuthorizePolicy(int userId);
    UserSettings GetTeamSettings(int userId);
    bool IsCreateTeamAndChannelTaskScheduled(int userId);
    bool IsSyncTeamsOwnersTaskScheduled(int userId);
    bool IsServeradminPartnerOrganizationSpecified();
    bool HasCurrentUserLinkedServerAdminPartnerOrgAccount();
    Task<TeamChannelSettings> AttachTeam(int userId, string teamId);
    void DetachTeam(int userId);
    Task SyncTeamOwners(int userId);
    Task<int> SyncTeamsOwnersTask(int userId);
    int CreateTeamAndChannelTask(int userId);
    Task<TeamChannelDocumentExt[]> GetTeamsChannelDocuments(int userId, string folderId);
    Task<TeamChannelDocumentExt[]> GetAllTeamsChannelDocuments(int userId);
    Task<TeamChannelDocumentsPaged> GetTeamsChannelDocumentsTablePaged(int userId, DocumentsTablePagedFilter filter);
    Task<TeamChannelDocumentExt> UploadTeamsChannelDocument(int userId, string? parentFolderId, string fileName, byte[] buffer, DriveItemConflictBehavior conflictBehavior);
    Task<byte[]> DownloadTeamsChannelDocument(int userId, string fileId);
    Task DeleteTeamsChannelDocument(int userId, string driveItemId);
    Task<TeamChannelDocumentExt> RenameTeamsChannelDocument(int userId, string parentFolderId, string fileId, string newFileName);
    Task<TeamChannelDocumentExt> CreateFolder(int userId, string? parentFolderId, string folderName);
    Task<TeamChannelDocumentExt?> GetFolder(int userId, string? parentFolderId, string folderName);
    Task<TeamChannelDocumentExt[]?> GetAssetDocuments(int assetId);
    Task<TeamChannelDocumentExt[]?> GetActiveUserDocuments(int accountId);
    Task<TeamChannelDocumentExt[]?> GetDeviceDocuments(int deviceId);
    Task<TeamChannelDocumentExt[]?> GetLocationDocuments(int locationId);
    bool AmIDocumentationAuthorizer(int userId);
}
