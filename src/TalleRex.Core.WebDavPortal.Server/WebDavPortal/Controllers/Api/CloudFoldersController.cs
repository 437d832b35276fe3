/*
 * Exposes a POST endpoint that signs a user in with the posted credentials, fetches that user's
 * cloud folders through the proxy provider, and returns them as a short list of URL and
 * drive-letter pairs.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Device;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.WebDavPortal.Controllers.Api;

[Route("api/[controller]")]
public class CloudFoldersController : BaseApiController
{
	public CloudFoldersController(IProxyProvider proxyProvider, ApiAuthManager authenticationService) : base(proxyProvider, authenticationService)
	{
	}

	[Route("GetAll")]
	[HttpPost("")]
	public async Task<IActionResult> GetAll(AgentAccount model)
	{
		// Login first to get authenticated user information
		await AuthenticationService.Login(model.Login, model.Password);

		// Get user's accessible volumes
		var accessibleVolumes = await ProxyProvider.CynedexCloudFolders.GetUserFoldersAsync(model.Login, true);
		
		// Only Url and DriveLetter go into each RootFolderModel, so no other folder fields reach
		// the response, and ToArray builds the list before it is returned.
		var folders = accessibleVolumes.Select(folder => new RootFolderModel
		{
			Url = folder.Url,
			DriveLetter = folder.DriveLetter
		}).ToArray();
		
		return Ok(folders);
	}
}
