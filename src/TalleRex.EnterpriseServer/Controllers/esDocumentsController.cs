using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Documentation.Documents;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esDocuments: passes each call on to the service that does the work, with the arguments as given.
/// The background controller and security context are taken as esDocuments hands them over; the
/// documents service does the task scheduling and access checks itself.
/// </summary>
public class esDocumentsController
{
    private readonly IDocumentsController _documentsController;

    public esDocumentsController(IDocumentsController documentsController, IBackgroundController backgroundController, SecurityContext securityContext)
    {
        _documentsController = documentsController;
    }

    public DocumentationEnabled DocumentationEnabled(int userId) => _documentsController.DocumentationEnabled(userId);

    public UserSettings GetAuthorizePolicy(int userId) => _documentsController.GetAuthorizePolicy(userId);

    public UserSettings GetTeamSettings(int userId) => _documentsController.GetTeamSettings(userId);

    public bool IsCreateTeamAndChannelTaskScheduled(int userId) => _documentsController.IsCreateTeamAndChannelTaskScheduled(userId);

    public bool IsSyncTeamsOwnersTaskScheduled(int userId) => _documentsController.IsSyncTeamsOwnersTaskScheduled(userId);

    public bool IsServeradminPartnerOrganizationSpecified() => _documentsController.IsServeradminPartnerOrganizationSpecified();

    public bool HasCurrentUserLinkedServerAdminPartnerOrgAccount() => _documentsController.HasCurrentUserLinkedServerAdminPartnerOrgAccount();

    public Task<TeamChannelSettings> AttachTeam(int userId, string teamId) => _documentsController.AttachTeam(userId, teamId);

    public void DetachTeam(int userId) => _documentsController.DetachTeam(userId);

    public Task SyncTeamOwners(int userId) => _documentsController.SyncTeamOwners(userId);

    public Task<int> SyncTeamsOwnersTask(int userId) => _documentsController.SyncTeamsOwnersTask(userId);

    public int CreateTeamAndChannelTask(int userId) => _documentsController.CreateTeamAndChannelTask(userId);

    public Task<TeamChannelDocumentExt[]> GetTeamsChannelDocuments(int userId, string folderId) => _documentsController.GetTeamsChannelDocuments(userId, folderId);

    public Task<TeamChannelDocumentExt[]> GetAllTeamsChannelDocuments(int userId) => _documentsController.GetAllTeamsChannelDocuments(userId);

    public Task<TeamChannelDocumentsPaged> GetTeamsChannelDocumentsTablePaged(int userId, DocumentsTablePagedFilter filter) => _documentsController.GetTeamsChannelDocumentsTablePaged(userId, filter);

    public Task<TeamChannelDocumentExt> UploadTeamsChannelDocument(int userId, string? parentFolderId, string fileName, byte[] buffer, DriveItemConflictBehavior conflictBehavior) => _documentsController.UploadTeamsChannelDocument(userId, parentFolderId, fileName, buffer, conflictBehavior);

    public Task<byte[]> DownloadTeamsChannelDocument(int userId, string fileId) => _documentsController.DownloadTeamsChannelDocument(userId, fileId);

    public Task DeleteTeamsChannelDocument(int userId, string driveItemId) => _documentsController.DeleteTeamsChannelDocument(userId, driveItemId);

    public Task<TeamChannelDocumentExt> RenameTeamsChannelDocument(int userId, string parentFolderId, string fileId, string newFileName) => _documentsController.RenameTeamsChannelDocument(userId, parentFolderId, fileId, newFileName);

    public Task<TeamChannelDocumentExt> CreateFolder(int userId, string? parentFolderId, string folderName) => _documentsController.CreateFolder(userId, parentFolderId, folderName);

    public Task<TeamChannelDocumentExt?> GetFolder(int userId, string? parentFolderId, string folderName) => _documentsController.GetFolder(userId, parentFolderId, folderName);

    public Task<TeamChannelDocumentExt[]?> GetAssetDocuments(int assetId) => _documentsController.GetAssetDocuments(assetId);

    public Task<TeamChannelDocumentExt[]?> GetActiveUserDocuments(int accountId) => _documentsController.GetActiveUserDocuments(accountId);

    public Task<TeamChannelDocumentExt[]?> GetDeviceDocuments(int deviceId) => _documentsController.GetDeviceDocuments(deviceId);

    public Task<TeamChannelDocumentExt[]?> GetLocationDocuments(int locationId) => _documentsController.GetLocationDocuments(locationId);

    public bool AmIDocumentationAuthorizer(int userId) => _documentsController.AmIDocumentationAuthorizer(userId);
}
