/*
 * Implements the documents controller interface on the client side by turning each call into a
 * POST to a route string, which is the controller path followed by the method's own name. The
 * route and body go to the Post helpers inherited from ProxyBase. Every operation has two
 * overloads: a short one, and one that also passes a nullable cancellation token and timeout, with
 * the same route and body. One argument is sent as the bare value, several are bundled into an
 * anonymous object, and a call with no arguments sends an empty object. The proxy keeps no state
 * of its own; its constructor hands everything to the base.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Threading;

    using TalleRex.Core.WebPortal.Controllers.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
    using TalleRex.Core.WebPortal.Dto.Common;

    /// <summary>
    /// The class implements IDocumentsController itself and also passes it as ProxyBase's generic
    /// argument, so callers can hold this proxy through the interface.
    /// </summary>
    public class DocumentsProxy : ProxyBase<IDocumentsController>, IDocumentsController
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor and no fields are kept here, so
        /// any per-request setup comes from the base.
        /// </summary>
        public DocumentsProxy(IHttpClientFactory httpClientFactory, Microsoft.AspNetCore.Components.NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The user id is cast to object and becomes the whole request body, so the payload is the
        /// integer itself rather than an object with a userId field.
        /// </summary>
        public async Task<Dto.Documentation.Documents.TeamChannelSettingsUi> GetDocumentsUserSettings(int userId)
        {
            return await this.Post<Dto.Documentation.Documents.TeamChannelSettingsUi>("Documentation/Documents/GetDocumentsUserSettings", (object)userId);
        }

        /// <summary>
        /// This sends the same route and body as the overload above; the token and timeout, null or
        /// not, are passed through unchanged to the base Post.
        /// </summary>
        public async Task<Dto.Documentation.Documents.TeamChannelSettingsUi> GetDocumentsUserSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<Dto.Documentation.Documents.TeamChannelSettingsUi>("Documentation/Documents/GetDocumentsUserSettings", (object)userId, cancellationToken, timeout);
        }

        /// <summary>
        /// There is nothing to send, so an empty anonymous object is posted as the body and only
        /// the bool answer is read back.
        /// </summary>
        public async Task<bool> IsServeradminPartnerOrganizationSpecified()
        {
            return await this.Post<bool>("Documentation/Documents/IsServeradminPartnerOrganizationSpecified", (object)new { });
        }

        public async Task<bool> IsServeradminPartnerOrganizationSpecified(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<bool>("Documentation/Documents/IsServeradminPartnerOrganizationSpecified", (object)new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Like the call above, this sends an empty body, so the server works out "current user"
        /// from the request itself rather than from any id passed here.
        /// </summary>
        public async Task<bool> HasCurrentUserLinkedServerAdminPartnerOrgAccount()
        {
            return await this.Post<bool>("Documentation/Documents/HasCurrentUserLinkedServerAdminPartnerOrgAccount", (object)new { });
        }

        public async Task<bool> HasCurrentUserLinkedServerAdminPartnerOrgAccount(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<bool>("Documentation/Documents/HasCurrentUserLinkedServerAdminPartnerOrgAccount", (object)new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// With several arguments, the values go in an anonymous object whose property names are
        /// taken from the parameter names. For example, userId 5 and teamId "abc" become fields
        /// named userId and teamId, so renaming a parameter here changes the field name the server
        /// receives.
        /// </summary>
        public async Task<Dto.Documentation.Documents.TeamChannelSettingsUi> AttachTeam(int userId, string teamId)
        {
            return await this.Post<Dto.Documentation.Documents.TeamChannelSettingsUi>("Documentation/Documents/AttachTeam", (object)new { userId, teamId });
        }

        public async Task<Dto.Documentation.Documents.TeamChannelSettingsUi> AttachTeam(int userId, string teamId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<Dto.Documentation.Documents.TeamChannelSettingsUi>("Documentation/Documents/AttachTeam", (object)new { userId, teamId }, cancellationToken, timeout);
        }

        /// <summary>
        /// The non-generic Post is used because no result is read back; the returned task only
        /// signals that the call finished.
        /// </summary>
        public async Task DetachTeam(int userId)
        {
            await this.Post("Documentation/Documents/DetachTeam", (object)userId);
        }

        public async Task DetachTeam(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await this.Post("Documentation/Documents/DetachTeam", (object)userId, cancellationToken, timeout);
        }

        /// <summary>
        /// Only the user id is sent, and the server's answer is read as a bool.
        /// </summary>
        public async Task<bool> IsCreateTeamAndChannelTaskScheduled(int userId)
        {
            return await this.Post<bool>("Documentation/Documents/IsCreateTeamAndChannelTaskScheduled", (object)userId);
        }

        public async Task<bool> IsCreateTeamAndChannelTaskScheduled(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<bool>("Documentation/Documents/IsCreateTeamAndChannelTaskScheduled", (object)userId, cancellationToken, timeout);
        }

        /// <summary>
        /// This uses the same bare-integer body as the call above but a different route, so only
        /// the route text tells the two checks apart.
        /// </summary>
        public async Task<bool> IsSyncTeamsOwnersTaskScheduled(int userId)
        {
            return await this.Post<bool>("Documentation/Documents/IsSyncTeamsOwnersTaskScheduled", (object)userId);
        }

        public async Task<bool> IsSyncTeamsOwnersTaskScheduled(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<bool>("Documentation/Documents/IsSyncTeamsOwnersTaskScheduled", (object)userId, cancellationToken, timeout);
        }

        /// <summary>
        /// This posts the user id and reads nothing back, so the caller learns nothing about the
        /// task beyond the call completing.
        /// </summary>
        public async Task CreateTeamAndChannelTask(int userId)
        {
            await this.Post("Documentation/Documents/CreateTeamAndChannelTask", (object)userId);
        }

        public async Task CreateTeamAndChannelTask(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await this.Post("Documentation/Documents/CreateTeamAndChannelTask", (object)userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The body is the bare user id, with no folder id, unlike GetTeamsChannelDocuments below,
        /// which sends both in an object.
        /// </summary>
        public async Task<TeamChannelDocumentUi[]> GetAllTeamsChannelDocuments(int userId)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetAllTeamsChannelDocuments", (object)userId);
        }

        public async Task<TeamChannelDocumentUi[]> GetAllTeamsChannelDocuments(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetAllTeamsChannelDocuments", (object)userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The body holds userId and folderId as named fields; the result is the array of entries
        /// the server returns for that folder.
        /// </summary>
        public async Task<TeamChannelDocumentUi[]> GetTeamsChannelDocuments(int userId, string folderId)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetTeamsChannelDocuments", (object)new { userId, folderId });
        }

        public async Task<TeamChannelDocumentUi[]> GetTeamsChannelDocuments(int userId, string folderId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetTeamsChannelDocuments", (object)new { userId, folderId }, cancellationToken, timeout);
        }

        /// <summary>
        /// The paged filter is nested under a filter property next to userId, unlike
        /// PrivilegedAccessHistoryProxy, where the filter is the entire body.
        /// </summary>
        public async Task<TablePagedDataUi<TeamChannelDocumentUi>> GetTeamsChannelDocumentsTablePaged(int userId, DocumentsTablePagedFilter filter)
        {
            return await this.Post<TablePagedDataUi<TeamChannelDocumentUi>>("Documentation/Documents/GetTeamsChannelDocumentsTablePaged", (object)new { userId, filter });
        }

        public async Task<TablePagedDataUi<TeamChannelDocumentUi>> GetTeamsChannelDocumentsTablePaged(int userId, DocumentsTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TablePagedDataUi<TeamChannelDocumentUi>>("Documentation/Documents/GetTeamsChannelDocumentsTablePaged", (object)new { userId, filter }, cancellationToken, timeout);
        }

        /// <summary>
        /// The whole file content is sent in the request body as the buffer field, together with
        /// the parent folder, file name and conflict behavior. The entire file is therefore held as
        /// one byte array on the client.
        /// </summary>
        public async Task<TeamChannelDocumentUi> UploadTeamsChannelDocument(int userId, string parentFolderId, string fileName, byte[] buffer, DriveItemConflictBehaviorUi conflictBehavior)
        {
            return await this.Post<TeamChannelDocumentUi>("Documentation/Documents/UploadTeamsChannelDocument", (object)new { userId, parentFolderId, fileName, buffer, conflictBehavior });
        }

        /// <summary>
        /// The timeout parameter reaches the base Post here too, which is the way to set a per-call
        /// limit for a large upload body.
        /// </summary>
        public async Task<TeamChannelDocumentUi> UploadTeamsChannelDocument(int userId, string parentFolderId, string fileName, byte[] buffer, DriveItemConflictBehaviorUi conflictBehavior, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi>("Documentation/Documents/UploadTeamsChannelDocument", (object)new { userId, parentFolderId, fileName, buffer, conflictBehavior }, cancellationToken, timeout);
        }

        /// <summary>
        /// The file is returned as one byte array read from the response, so it is fully in memory
        /// on the client once the call completes.
        /// </summary>
        public async Task<byte[]> DownloadTeamsChannelDocument(int userId, string fileId)
        {
            return await this.Post<byte[]>("Documentation/Documents/DownloadTeamsChannelDocument", (object)new { userId, fileId });
        }

        public async Task<byte[]> DownloadTeamsChannelDocument(int userId, string fileId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<byte[]>("Documentation/Documents/DownloadTeamsChannelDocument", (object)new { userId, fileId }, cancellationToken, timeout);
        }

        /// <summary>
        /// This posts userId and fileId and reads no result, so the caller gets no data back to
        /// confirm the deletion.
        /// </summary>
        public async Task DeleteTeamsChannelDocument(int userId, string fileId)
        {
            await this.Post("Documentation/Documents/DeleteTeamsChannelDocument", (object)new { userId, fileId });
        }

        public async Task DeleteTeamsChannelDocument(int userId, string fileId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await this.Post("Documentation/Documents/DeleteTeamsChannelDocument", (object)new { userId, fileId }, cancellationToken, timeout);
        }

        /// <summary>
        /// parentFolderId is sent together with fileId and the new name; the server's reply is read
        /// back as a single document entry.
        /// </summary>
        public async Task<TeamChannelDocumentUi> RenameTeamsChannelDocument(int userId, string parentFolderId, string fileId, string newFileName)
        {
            return await this.Post<TeamChannelDocumentUi>("Documentation/Documents/RenameTeamsChannelDocument", (object)new { userId, parentFolderId, fileId, newFileName });
        }

        public async Task<TeamChannelDocumentUi> RenameTeamsChannelDocument(int userId, string parentFolderId, string fileId, string newFileName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi>("Documentation/Documents/RenameTeamsChannelDocument", (object)new { userId, parentFolderId, fileId, newFileName }, cancellationToken, timeout);
        }

        /// <summary>
        /// The folder name and parent id are sent as named fields, and the created folder comes
        /// back as a document entry.
        /// </summary>
        public async Task<TeamChannelDocumentUi> CreateFolder(int userId, string parentFolderId, string folderName)
        {
            return await this.Post<TeamChannelDocumentUi>("Documentation/Documents/CreateFolder", (object)new { userId, parentFolderId, folderName });
        }

        public async Task<TeamChannelDocumentUi> CreateFolder(int userId, string parentFolderId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi>("Documentation/Documents/CreateFolder", (object)new { userId, parentFolderId, folderName }, cancellationToken, timeout);
        }

        /// <summary>
        /// Unlike the other calls, this one uses PostNullable without the object cast and declares
        /// a nullable result. The answer can therefore be null instead of an entry, and callers
        /// must check for that before using it.
        /// </summary>
        public async Task<TeamChannelDocumentUi?> GetFolder(int userId, string parentFolderId, string folderName)
        {
            return await this.PostNullable<TeamChannelDocumentUi>("Documentation/Documents/GetFolder", new { userId, parentFolderId, folderName });
        }

        public async Task<TeamChannelDocumentUi?> GetFolder(int userId, string parentFolderId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.PostNullable<TeamChannelDocumentUi>("Documentation/Documents/GetFolder", new { userId, parentFolderId, folderName }, cancellationToken, timeout);
        }

        /// <summary>
        /// This and the three lookups after it each send one integer id as the bare body, differing
        /// only in route and parameter name.
        /// </summary>
        public async Task<TeamChannelDocumentUi[]> GetAssetDocuments(int assetId)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetAssetDocuments", (object)assetId);
        }

        public async Task<TeamChannelDocumentUi[]> GetAssetDocuments(int assetId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetAssetDocuments", (object)assetId, cancellationToken, timeout);
        }

        /// <summary>
        /// The parameter is an account id, even though the method name says user; it is posted as
        /// the bare integer like the other lookups.
        /// </summary>
        public async Task<TeamChannelDocumentUi[]> GetActiveUserDocuments(int accountId)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetActiveUserDocuments", (object)accountId);
        }

        public async Task<TeamChannelDocumentUi[]> GetActiveUserDocuments(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetActiveUserDocuments", (object)accountId, cancellationToken, timeout);
        }

        /// <summary>
        /// The device id is the whole body; the reply is read as an array of document entries.
        /// </summary>
        public async Task<TeamChannelDocumentUi[]> GetDeviceDocuments(int deviceId)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetDeviceDocuments", (object)deviceId);
        }

        public async Task<TeamChannelDocumentUi[]> GetDeviceDocuments(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetDeviceDocuments", (object)deviceId, cancellationToken, timeout);
        }

        /// <summary>
        /// The location id is sent the same way as the asset, account and device ids above.
        /// </summary>
        public async Task<TeamChannelDocumentUi[]> GetLocationDocuments(int locationId)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetLocationDocuments", (object)locationId);
        }

        public async Task<TeamChannelDocumentUi[]> GetLocationDocuments(int locationId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TeamChannelDocumentUi[]>("Documentation/Documents/GetLocationDocuments", (object)locationId, cancellationToken, timeout);
        }
    }
}
