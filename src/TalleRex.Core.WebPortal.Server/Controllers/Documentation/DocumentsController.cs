/*
 * Exposes document operations for team channels, and for assets, accounts, devices and locations,
 * as authenticated POST endpoints. Each action passes its arguments to Proxies.Documents and turns
 * the returned model into a UI type through the WebMapper extension methods, so the controller
 * keeps no state of its own between calls. The only extra logic turns an error value from task
 * creation into an exception and passes a null folder result through as null.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation
{
	/// <summary>
	/// Resolves to api/Documentation/Documents/{action name}; the class-level Authorize covers
	/// every action, since none opts out with AllowAnonymous.
	/// </summary>
	[ApiController, Route("api/Documentation/[controller]/[action]"), Authorize]
	public class DocumentsController : ControllerBaseExt, IDocumentsController
	{

		/// <summary>
		/// Both dependencies go straight to the base class, which supplies the Proxies property
		/// that every action uses.
		/// </summary>
		public DocumentsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
		{
		}

		[HttpPost]
		public async Task<TeamChannelSettingsUi> GetDocumentsUserSettings(int userId)
		{
			// The user id comes from the request arguments, and the proxy settings model is mapped
			// to the UI settings type before it is returned.
			var result = await Proxies.Documents.GetTeamSettingsAsync(userId);
			return result.ToTeamChannelSettingsUi();
		}

		[HttpPost]
		public async Task<bool> IsServeradminPartnerOrganizationSpecified()
		{
			return await Proxies.Documents.IsServeradminPartnerOrganizationSpecifiedAsync();
		}

		[HttpPost]
		public async Task<bool> HasCurrentUserLinkedServerAdminPartnerOrgAccount()
		{
			return await Proxies.Documents.HasCurrentUserLinkedServerAdminPartnerOrgAccountAsync();
		}

		[HttpPost]
		public async Task<TeamChannelSettingsUi> AttachTeam(int userId, string teamId)
		{
			// Attaching returns the settings mapped the same way as in GetDocumentsUserSettings,
			// so the client gets the new state from this one call.
			var result = await Proxies.Documents.AttachTeamAsync(userId, teamId);
			return result.ToTeamChannelSettingsUi();
		}

		[HttpPost]
		public async Task DetachTeam(int userId)
		{
			await Proxies.Documents.DetachTeamAsync(userId);
		}

		[HttpPost]
		public async Task<bool> IsCreateTeamAndChannelTaskScheduled(int userId)
		{
			return await Proxies.Documents.IsCreateTeamAndChannelTaskScheduledAsync(userId);
		}

		[HttpPost]
		public async Task<bool> IsSyncTeamsOwnersTaskScheduled(int userId)
		{
			return await Proxies.Documents.IsSyncTeamsOwnersTaskScheduledAsync(userId);
		}

		[HttpPost]
		public async Task CreateTeamAndChannelTask(int userId)
		{
			// The proxy reports failure as a returned error value instead of throwing.
			var error = await Proxies.Documents.CreateTeamAndChannelTaskAsync(userId);

			// Without this check a failed request would complete as a success with an empty
			// response; throwing an API exception makes the failure reach the caller.
			if (ApiExceptionHelper.IsError(error)) throw ApiExceptionHelper.CreateApiException(error);
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi[]> GetAllTeamsChannelDocuments(int userId)
		{
			var result = await Proxies.Documents.GetAllTeamsChannelDocumentsAsync(userId);
			// Each element of the proxy array is mapped one by one, and the other list actions
			// below follow the same pattern.
			return result.ToArray(WebMapper.ToTeamChannelDocumentUi);
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi[]> GetTeamsChannelDocuments(int userId, string folderId)
		{
			var result = await Proxies.Documents.GetTeamsChannelDocumentsAsync(userId, folderId);
			return result.ToArray(WebMapper.ToTeamChannelDocumentUi);
		}

		[HttpPost]
		public async Task<TablePagedDataUi<TeamChannelDocumentUi>> GetTeamsChannelDocumentsTablePaged(int userId, DocumentsTablePagedFilter filter)
		{
			// The UI filter must be translated to the proxy's filter model before the call, and
			// the paged result is mapped back to the UI table type.
			var filterModel = filter.ToDocumentsTablePagedFilter();
			var result = await Proxies.Documents.GetTeamsChannelDocumentsTablePagedAsync(userId, filterModel);
			return result.ToTablePagedDataUiTeamChannelDocumentUi();
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi> UploadTeamsChannelDocument(int userId, string parentFolderId, string fileName,
			byte[] buffer, DriveItemConflictBehaviorUi conflictBehavior)
		{
			// The whole file arrives as one byte array in the request, and the UI conflict enum is
			// translated to the proxy's own enum type before the call.
			var result = await Proxies.Documents.UploadTeamsChannelDocumentAsync(userId, parentFolderId, fileName, buffer, WebMapper.ToDriveItemConflictBehavior(conflictBehavior));
			return result.ToTeamChannelDocumentUi();
		}

		[HttpPost]
		public async Task<byte[]> DownloadTeamsChannelDocument(int userId, string fileId)
		{
			// The raw file bytes are returned unchanged, so no mapping is needed.
			var result = await Proxies.Documents.DownloadTeamsChannelDocumentAsync(userId, fileId);
			return result;
		}


		[HttpPost]
		public async Task DeleteTeamsChannelDocument(int userId, string fileId)
		{
			await Proxies.Documents.DeleteTeamsChannelDocumentAsync(userId, fileId);
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi> RenameTeamsChannelDocument(int userId, string parentFolderId,
			string fileId, string newFileName)
		{
			// Renaming needs the parent folder id as well as the file id, and it returns the
			// renamed item in UI form.
			var result = await Proxies.Documents.RenameTeamsChannelDocumentAsync(userId, parentFolderId, fileId, newFileName);
			return result.ToTeamChannelDocumentUi();
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi> CreateFolder(int userId, string parentFolderId, string folderName)
		{
			var result = await Proxies.Documents.CreateFolderAsync(userId, parentFolderId, folderName);
			return result.ToTeamChannelDocumentUi();
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi> GetFolder(int userId, string parentFolderId, string folderName)
		{
			var result = await Proxies.Documents.GetFolderAsync(userId, parentFolderId, folderName);
			// The null-conditional call lets a null proxy result reach the client as null instead
			// of raising a NullReferenceException in the mapper.
			return result?.ToTeamChannelDocumentUi();
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi[]> GetAssetDocuments(int assetId)
		{
			// The asset, account, device and location lookups take only that entity's id, with no
			// user id, but share the channel document mapping.
			var result = await Proxies.Documents.GetAssetDocumentsAsync(assetId);
			return result.ToArray(WebMapper.ToTeamChannelDocumentUi);
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi[]> GetActiveUserDocuments(int accountId)
		{
			var result = await Proxies.Documents.GetActiveUserDocumentsAsync(accountId);
			return result.ToArray(WebMapper.ToTeamChannelDocumentUi);
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi[]> GetDeviceDocuments(int deviceId)
		{
			var result = await Proxies.Documents.GetDeviceDocumentsAsync(deviceId);
			return result.ToArray(WebMapper.ToTeamChannelDocumentUi);
		}

		[HttpPost]
		public async Task<TeamChannelDocumentUi[]> GetLocationDocuments(int locationId)
		{
			var result = await Proxies.Documents.GetLocationDocumentsAsync(locationId);
			return result.ToArray(WebMapper.ToTeamChannelDocumentUi);
		}

	}
}
