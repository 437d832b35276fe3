/*
 * Exposes custom-field reads and updates as authorized POST endpoints that pass each call straight
 * to CustomFieldsService with no checks or reshaping of their own. GetCustomFields and
 * UpdateCustomFields take a nullable organization item id, while GetOrganizationCustomFields
 * requires one.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies
{
	[ApiController]
	[Route("api/Settings/Policies/[controller]/[action]")]
	[Authorize]
	public class CustomFieldsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
		CustomFieldsService customFieldsService)
		: ControllerBaseExt(proxies, authorizedUser), ICustomFieldsController
	{
		private readonly CustomFieldsService _customFieldsService = customFieldsService;

		[HttpPost]
		public async Task<CustomFieldUi[]> GetCustomFields(int? orgItemId)
		{
			var result = await _customFieldsService.GetCustomFields(orgItemId);
			
			return result;
		}

		[HttpPost]
		public async Task<CustomFieldUi[]> GetOrganizationCustomFields(int orgItemId)
		{
			var result = await _customFieldsService.GetOrganizationCustomFields(orgItemId);
			
			return result;
		}

		[HttpPost]
		public async Task UpdateCustomFields(int? orgItemId, CustomFieldUi[] customFields)
		{
			await _customFieldsService.UpdateCustomFields(orgItemId, customFields);
		}
	}
}
