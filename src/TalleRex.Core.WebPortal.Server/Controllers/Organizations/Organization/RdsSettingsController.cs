/*
 * Exposes HTTP POST endpoints that read and update the settings of an RDS collection: client
 * settings, server settings and user-experience settings. Each action passes its arguments
 * unchanged to the injected RdsSettingsService and returns that service's task. Any validation,
 * lookup or error handling therefore happens in the service. The proxies and authorized-user
 * providers go only to the base class; no action here uses them.
 */
#region

using JetBrains.Annotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Rds;
using System.Threading.Tasks;

#endregion

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[Authorize]
[ApiController]
[Route("api/Organizations/Rds/[controller]/[action]")]
[PublicAPI]
public class RdsSettingsController : ControllerBaseExt, IRdsSettingsController 
{
	/// <summary>
	/// Set once by the constructor and shared by every action; the controller holds no other state
	/// of its own.
	/// </summary>
	private readonly RdsSettingsService _rdsSettingsService;

    #region Constructors

    public RdsSettingsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, 
		RdsSettingsService rdsSettingsService)
    : base(proxies, authorizedUser)
	{
		_rdsSettingsService = rdsSettingsService;
	}

	#endregion

	[HttpPost]
	public Task<EditCollectionClientSettingsUi> GetCollectionClientSettings(int orgItemId, int collectionId)
	{
		return _rdsSettingsService.GetCollectionClientSettings(orgItemId, collectionId);
	}

	[HttpPost]
	public Task<RdsCollectionSettingsUi> GetCollectionServerSettings(int orgItemId, int collectionId)
	{
		return _rdsSettingsService.GetCollectionServerSettings(orgItemId, collectionId);
	}

	[HttpPost]
	public Task<EditCollectionUserExperienceUi> GetUserExperienceSettings(int collectionId)
	{
		// Unlike the other two reads, this lookup takes only the collection id, with no
		// organization item id.
		return _rdsSettingsService.GetUserExperienceSettings(collectionId);
	}

	[HttpPost]
	public Task UpdateCollectionClientSettings(EditCollectionClientSettingsUi model)
	{
		return _rdsSettingsService.UpdateCollectionClientSettings(model);
	}

	[HttpPost]
	public Task UpdateCollectionServerSettings(RdsCollectionSettingsUi model)
	{
		return _rdsSettingsService.UpdateCollectionServerSettings(model);
	}

	[HttpPost]
	public Task UpdateUserExperienceSettings(EditCollectionUserExperienceUi model)
	{
		return _rdsSettingsService.UpdateUserExperienceSettings(model);
	}
}
