/*
 * Exposes documentation settings and Teams-channel document operations as awaitable methods over
 * one esDocumentsController, built from the documents controller, background controller and
 * security context passed to the constructor. Controller methods that are synchronous are wrapped
 * in Task.Run and run on a thread-pool thread. Controller methods that already return an awaitable
 * are awaited directly, so their work starts on the caller's thread. Results, including null from
 * the methods typed to allow it, are passed back unchanged, and controller exceptions reach the
 * caller at the await.
 */
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Documentation.Documents;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esDocuments
    {
        /// <summary>
        /// The security context is fixed at construction, so this one controller uses the same
        /// context for every later call on the instance.
        /// </summary>
        private readonly esDocumentsController _base;

        /// <summary>
        /// All three dependencies go straight into the controller; none is stored or checked here.
        /// </summary>
        public esDocuments(
            IDocumentsController documentsController,
            IBackgroundController backgroundController,
            SecurityContext securityContext)
        {
            _base = new esDocumentsController(documentsController, backgroundController, securityContext);
        }

        public async Task<DocumentationEnabled> DocumentationEnabledAsync(int userId)
        {
            return await Task.Run(() => _base.DocumentationEnabled(userId));
        }

        public async Task<UserSettings> GetAuthorizePolicyAsync(int userId)
        {
            return await Task.Run(() => _base.GetAuthorizePolicy(userId));
        }

        public async Task<UserSettings> GetTeamSettingsAsync(int userId)
        {
            return await Task.Run(() => _base.GetTeamSettings(userId));
        }

        public async Task<bool> IsCreateTeamAndChannelTaskScheduledAsync(int userId)
        {
            return await Task.Run(() => _base.IsCreateTeamAndChannelTaskScheduled(userId));
        }

        public async Task<bool> IsSyncTeamsOwnersTaskScheduledAsync(int userId)
        {
            return await Task.Run(() => _base.IsSyncTeamsOwnersTaskScheduled(userId));
        }

        public async Task<bool> IsServeradminPartnerOrganizationSpecifiedAsync()
        {
            return await Task.Run(() => _base.IsServeradminPartnerOrganizationSpecified());
        }

        public async Task<bool> HasCurrentUserLinkedServerAdminPartnerOrgAccountAsync()
        {
            return await Task.Run(() => _base.HasCurrentUserLinkedServerAdminPartnerOrgAccount());
        }

        /// <summary>
        /// Unlike the Task.Run wrappers, this awaits the controller's own task, so no extra
        /// thread-pool hop is added and AttachTeam starts on the calling thread.
        /// </summary>
        public async Task<TeamChannelSettings> AttachTeamAsync(int userId, string teamId)
        {
            return await _base.AttachTeam(userId, teamId);
        }

        /// <summary>
        /// There is no result to return: the task either completes or faults with the controller's
        /// exception.
        /// </summary>
        public async Task DetachTeamAsync(int userId)
        {
            await Task.Run(() => _base.DetachTeam(userId));
        }

        public async Task SyncTeamOwnersAsync(int userId)
        {
            await _base.SyncTeamOwners(userId);
        }

        /// <summary>
        /// SyncTeamsOwnersTask is awaited directly, while CreateTeamAndChannelTask below goes
        /// through Task.Run, so these two int-returning calls start their controller work on
        /// different threads.
        /// </summary>
        public async Task<int> SyncTeamsOwnersTaskAsync(int userId)
        {
            return await _base.SyncTeamsOwnersTask(userId);
        }

        public async Task<int> CreateTeamAndChannelTaskAsync(int userId)
        {
            return await Task.Run(() => _base.CreateTeamAndChannelTask(userId));
        }

        public async Task<TeamChannelDocumentExt[]> GetTeamsChannelDocumentsAsync(int userId, string folderId)
        {
            return await _base.GetTeamsChannelDocuments(userId, folderId);
        }

        public async Task<TeamChannelDocumentExt[]> GetAllTeamsChannelDocumentsAsync(int userId)
        {
            return await _base.GetAllTeamsChannelDocuments(userId);
        }

        public async Task<TeamChannelDocumentsPaged> GetTeamsChannelDocumentsTablePagedAsync(int userId,
            DocumentsTablePagedFilter filter)
        {
            return await _base.GetTeamsChannelDocumentsTablePaged(userId, filter);
        }

        /// <summary>
        /// parentFolderId is declared nullable here and in CreateFolderAsync but not in
        /// RenameTeamsChannelDocumentAsync. The whole file travels as one in-memory byte array, so
        /// its size is bounded by what a single array can hold.
        /// </summary>
        public async Task<TeamChannelDocumentExt> UploadTeamsChannelDocumentAsync(int userId, string? parentFolderId,
            string fileName, byte[] buffer, DriveItemConflictBehavior conflictBehavior)
        {
            return await _base.UploadTeamsChannelDocument(userId, parentFolderId, fileName, buffer, conflictBehavior);
        }

        public async Task<byte[]> DownloadTeamsChannelDocumentAsync(int userId, string fileId)
        {
            return await _base.DownloadTeamsChannelDocument(userId, fileId);
        }

        public async Task DeleteTeamsChannelDocumentAsync(int userId, string driveItemId)
        {
            await _base.DeleteTeamsChannelDocument(userId, driveItemId);
        }

        public async Task<TeamChannelDocumentExt> RenameTeamsChannelDocumentAsync(int userId, string parentFolderId,
            string fileId, string newFileName)
        {
            return await _base.RenameTeamsChannelDocument(userId, parentFolderId, fileId, newFileName);
        }

        public async Task<TeamChannelDocumentExt> CreateFolderAsync(int userId, string? parentFolderId,
            string folderName)
        {
            return await _base.CreateFolder(userId, parentFolderId, folderName);
        }

        /// <summary>
        /// A null from the controller is passed through, so callers must check the result before
        /// using it.
        /// </summary>
        public async Task<TeamChannelDocumentExt?> GetFolderAsync(int userId, string? parentFolderId, string folderName)
        {
            return await _base.GetFolder(userId, parentFolderId, folderName);
        }

        /// <summary>
        /// This lookup and the account, device and location ones below may each return a null
        /// array, which is distinct from an empty one, so callers should handle both.
        /// </summary>
        public async Task<TeamChannelDocumentExt[]?> GetAssetDocumentsAsync(int assetId)
        {
            return await _base.GetAssetDocuments(assetId);
        }

        public async Task<TeamChannelDocumentExt[]?> GetActiveUserDocumentsAsync(int accountId)
        {
            return await _base.GetActiveUserDocuments(accountId);
        }

        public async Task<TeamChannelDocumentExt[]?> GetDeviceDocumentsAsync(int deviceId)
        {
            return await _base.GetDeviceDocuments(deviceId);
        }

        public async Task<TeamChannelDocumentExt[]?> GetLocationDocumentsAsync(int locationId)
        {
            return await _base.GetLocationDocuments(locationId);
        }

        /// <summary>
        /// Like the other synchronous checks, this runs on the pool, and the flag comes straight
        /// from the controller.
        /// </summary>
        public async Task<bool> AmIDocumentationAuthorizerAsync(int userId)
        {
            return await Task.Run(() => _base.AmIDocumentationAuthorizer(userId));
        }
    }
}
