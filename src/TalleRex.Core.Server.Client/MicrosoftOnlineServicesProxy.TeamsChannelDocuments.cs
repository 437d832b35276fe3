/*
 * Forwards Teams channel document operations and tenant-level Teams settings requests to the
 * server's MicrosoftOnlineServices endpoints as POST calls, one endpoint path per operation. Each
 * method builds the endpoint URI with EnviromentHelper.GetUri, packs its arguments into the
 * request body and awaits SendPostRequestAsync inherited from ServiceProxy. Most operations come
 * as a pair: the async method awaits the call, and the blocking method runs the same call through
 * AsyncHelpers.RunSync. Both check IsSuccess on the returned result and either throw the exception
 * it supplies or return its Data, so callers see a failed remote call as an exception, not as a
 * result object. No state is kept between calls.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using System;
using System.Threading.Tasks;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        #region TeamsChannelsDocuments
        /// <summary>
        /// Lists the documents of one folder in a drive. The folder is chosen by driveId plus
        /// folderId, and the server endpoint does the lookup; this method only relays the array it
        /// returns.
        /// </summary>
        public TeamChannelDocument[] GetTeamsChannelDocuments(OrganizationO365Settings settings, string driveId,
            string folderId)
        {
            // The body is an anonymous object, so its property names are taken from the local
            // variable names (settings, driveId, folderId). Renaming a parameter therefore renames
            // the field the endpoint receives.
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamChannelDocument[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocuments"),
                    new { settings, driveId, folderId }));
            // The check runs after RunSync has returned, so the exception from GetException is
            // thrown from this method itself, on the caller's thread.
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async twin of GetTeamsChannelDocuments, using the same endpoint and body. The failure
        /// exception comes out of the returned task when it is awaited.
        /// </summary>
        public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsAsync(OrganizationO365Settings settings, string driveId,
            string folderId)
        {
            var result = await SendPostRequestAsync<TeamChannelDocument[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocuments"),
                    new { settings, driveId, folderId });
            
            // Data is read only when the call succeeded. On failure nothing is returned and the
            // exception is the only outcome.
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Fetches specific items by their drive item ids within one drive, instead of listing a
        /// folder. The whole id array travels in a single request, so the result covers every id
        /// passed in one round trip.
        /// </summary>
        public TeamChannelDocument[] GetTeamsChannelDocumentsByDriveItemIds(OrganizationO365Settings settings, string driveId,
            string[] driveItemIds)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamChannelDocument[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocumentsByDriveItemIds"),
                    new { settings, driveId, driveItemIds }));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async form of the lookup by drive item ids, with an identical body and endpoint path.
        /// </summary>
        public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsByDriveItemIdsAsync(OrganizationO365Settings settings, string driveId,
            string[] driveItemIds)
        {
            var result = await SendPostRequestAsync<TeamChannelDocument[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocumentsByDriveItemIds"),
                    new { settings, driveId, driveItemIds });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Variant that sends ids already grouped as DriveItemParentGroup values. The grouping is
        /// passed through unchanged under the property name groupedDriveItemIds, and any handling
        /// of the groups happens on the server.
        /// </summary>
        public TeamChannelDocument[] GetTeamsChannelDocumentsByGroupedDriveItemIds(OrganizationO365Settings settings, string driveId,
            DriveItemParentGroup[] groupedDriveItemIds)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamChannelDocument[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocumentsByGroupedDriveItemIds"),
                    new { settings, driveId, groupedDriveItemIds }));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async form of the grouped lookup. The response type is the same TeamChannelDocument
        /// array as the ungrouped variants.
        /// </summary>
        public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsByGroupedDriveItemIdsAsync(OrganizationO365Settings settings, string driveId,
            DriveItemParentGroup[] groupedDriveItemIds)
        {
            var result = await SendPostRequestAsync<TeamChannelDocument[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocumentsByGroupedDriveItemIds"),
                    new { settings, driveId, groupedDriveItemIds });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Returns one page of a folder's documents. It differs from the plain listing in the extra
        /// filter argument and in the response type, TeamChannelDocumentsPaged, instead of a bare
        /// array.
        /// </summary>
        public TeamChannelDocumentsPaged GetTeamsChannelDocumentsTablePaged(OrganizationO365Settings settings, string driveId,
            string folderId, DocumentsTablePagedFilter filter)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamChannelDocumentsPaged, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocumentsTablePaged"),
                    new { settings, driveId, folderId, filter }));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async form of the paged listing. The filter object is forwarded as is, and this code
        /// does not check or change it.
        /// </summary>
        public async Task<TeamChannelDocumentsPaged> GetTeamsChannelDocumentsTablePagedAsync(OrganizationO365Settings settings, string driveId,
            string folderId, DocumentsTablePagedFilter filter)
        {
            var result = await SendPostRequestAsync<TeamChannelDocumentsPaged, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocumentsTablePaged"),
                    new { settings, driveId, folderId, filter });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }
        /// <summary>
        /// Uploads a file into a folder and returns the created document. The full content travels
        /// as one byte array inside the POST body, so the request grows with the file.
        /// conflictBehavior is forwarded so the server can decide what happens when the name
        /// already exists.
        /// </summary>
        public TeamChannelDocument UploadTeamsChannelDocument(OrganizationO365Settings settings, string driveId, string folderId, String fileName, Byte[] buffer, DriveItemConflictBehavior conflictBehavior)
        {
            // fileName, buffer and conflictBehavior become body fields of those exact names
            // alongside settings, driveId and folderId.
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamChannelDocument, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/UploadTeamsChannelDocument"),
                    new { settings, driveId, folderId, fileName, buffer, conflictBehavior }));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async form of the upload, with the same body, including the whole buffer.
        /// </summary>
        public async Task<TeamChannelDocument> UploadTeamsChannelDocumentAsync(OrganizationO365Settings settings, string driveId, string folderId, String fileName, Byte[] buffer, DriveItemConflictBehavior conflictBehavior)
        {
            var result = await SendPostRequestAsync<TeamChannelDocument, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/UploadTeamsChannelDocument"),
                    new { settings, driveId, folderId, fileName, buffer, conflictBehavior });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Downloads a file's content. The bytes come back as the response Data in one piece, not
        /// as a stream.
        /// </summary>
        public byte[] DownloadTeamsChannelDocument(OrganizationO365Settings settings, string driveId, string fileId)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<Byte[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/DownloadTeamsChannelDocument"),
                    new { settings, driveId, fileId }));
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Async form of the download, returning the same byte array once the call succeeds.
        /// </summary>
        public async Task<byte[]> DownloadTeamsChannelDocumentAsync(OrganizationO365Settings settings, string driveId, string fileId)
        {
            var result = await SendPostRequestAsync<Byte[], object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/DownloadTeamsChannelDocument"),
                    new { settings, driveId, fileId });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Deletes a file. It uses the non-generic SendPostRequestAsync because no data is expected
        /// back, so the success check is the method's only observable result.
        /// </summary>
        public void DeleteTeamsChannelDocument(OrganizationO365Settings settings, string driveId, string fileId)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteTeamsChannelDocument"),
                    new { settings, driveId, fileId }));
            // There is no Data to return here. A failed delete surfaces only through this throw.
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of the delete. On success the returned task completes without a value.
        /// </summary>
        public async Task DeleteTeamsChannelDocumentAsync(OrganizationO365Settings settings, string driveId, string fileId)
        {
            var result = await SendPostRequestAsync(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteTeamsChannelDocument"),
                    new { settings, driveId, fileId });

            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Renames a file and returns its updated document. parentFolderId travels next to fileId
        /// in the body, so callers must supply the folder that holds the file.
        /// </summary>
        public TeamChannelDocument RenameTeamsChannelDocument(OrganizationO365Settings settings, string driveId, string parentFolderId,
            string fileId, string newFileName)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamChannelDocument, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameTeamsChannelDocument"),
                    new { settings, driveId, parentFolderId, fileId, newFileName }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of the rename, posting the same five fields.
        /// </summary>
        public async Task<TeamChannelDocument> RenameTeamsChannelDocumentAsync(OrganizationO365Settings settings, string driveId, string parentFolderId,
            string fileId, string newFileName)
        {
            var result = await SendPostRequestAsync<TeamChannelDocument, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameTeamsChannelDocument"),
                    new { settings, driveId, parentFolderId, fileId, newFileName });

            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Creates a folder named folderName under parentFolderId and returns it as a
        /// TeamChannelDocument, the same type used for files.
        /// </summary>
        public TeamChannelDocument CreateFolder(OrganizationO365Settings settings, string driveId, string parentFolderId, string folderName)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamChannelDocument, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateFolder"),
                    new { settings, driveId, parentFolderId, folderName }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of folder creation, with the same body and endpoint.
        /// </summary>
        public async Task<TeamChannelDocument> CreateFolderAsync(OrganizationO365Settings settings, string driveId, string parentFolderId, string folderName)
        {
            var result = await SendPostRequestAsync<TeamChannelDocument, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateFolder"),
                    new { settings, driveId, parentFolderId, folderName });

            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Looks up a folder by parent and name rather than by id. It takes the same arguments as
        /// CreateFolder but posts to the GetFolder endpoint.
        /// </summary>
        public TeamChannelDocument GetFolder(OrganizationO365Settings settings, string driveId, string parentFolderId, string folderName)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamChannelDocument, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetFolder"),
                    new { settings, driveId, parentFolderId, folderName }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of the folder lookup by name.
        /// </summary>
        public async Task<TeamChannelDocument> GetFolderAsync(OrganizationO365Settings settings, string driveId, string parentFolderId, string folderName)
        {
            var result = await SendPostRequestAsync<TeamChannelDocument, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetFolder"),
                    new { settings, driveId, parentFolderId, folderName });
            
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        #endregion

        #region Teams Settings

        /// <summary>
        /// Reads a snapshot of the tenant's Teams voice policy. Only a tenant id is needed; no
        /// OrganizationO365Settings are sent.
        /// </summary>
        public TeamsTenantVoicePolicySnapshot GetTeamsTenantVoicePolicySnapshot(string tenantId)
        {
            // Unlike the other calls here, tenantId is passed as the request body itself rather
            // than as a named property of an anonymous object.
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamsTenantVoicePolicySnapshot, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsTenantVoicePolicySnapshot"),
                    tenantId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of the snapshot request, also posting the bare tenantId as the body.
        /// </summary>
        public async Task<TeamsTenantVoicePolicySnapshot> GetTeamsTenantVoicePolicySnapshotAsync(string tenantId)
        {
            var result = await SendPostRequestAsync<TeamsTenantVoicePolicySnapshot, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsTenantVoicePolicySnapshot"),
                    tenantId);

            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Asks the server to create a Teams PSTN gateway for the tenant from an SBC domain and
        /// returns the resulting TeamsPstnGatewayInfo. Both values go in an anonymous object, so
        /// the fields are named tenantId and sbcDomain.
        /// </summary>
        public TeamsPstnGatewayInfo CreateTeamsPstnGateway(string tenantId, string sbcDomain)
        {
            var result = AsyncHelpers.RunSync(async () =>
                await SendPostRequestAsync<TeamsPstnGatewayInfo, object>(
                    EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamsPstnGateway"),
                    new { tenantId, sbcDomain }));
            // On failure the exception from the result is thrown and no gateway information is
            // returned.
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        #endregion
    }
}
