/*
 * Exposes authenticated POST endpoints for the GDAP policy settings page. Two of them fetch
 * directory roles and partner security groups from the Microsoft Online proxy and map them to UI
 * objects. The other four read or write a user's settings through UserSettingsService. The
 * single-policy and multi-policy pairs all use the same AZURE_GDAP_POLICY key and differ only in
 * the type the stored value is read as or written from.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure
{
	[Authorize]
	[ApiController]
    [Route("api/Settings/Policies/Azure/[controller]/[action]")]
    public class GdapPolicyController : ControllerBaseExt, IGdapPolicyController
	{
		readonly UserSettingsService _userSettingsService;

		/// <summary>
		/// Every save passes this same control value to UpdateUserSettings.
		/// </summary>
		static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;

		public GdapPolicyController(IProxyProvider proxies,
			AuthorizedUserProvider authorizedUser,
			UserSettingsService userSettingsService) : base(proxies, authorizedUser)
		{
			_userSettingsService = userSettingsService;
		}

		[HttpPost]
		public async Task<DirectoryRoleUi[]> GetDirectoryRoles()
		{
			var directoryRoles = await Proxies.MicrosoftOnline.GetDirectoryRolesAsync();
			// Each role returned by the proxy is mapped with WebMapper.ToDirectoryRoleUi into an
			// array of the same order.
			return directoryRoles.ToArray(WebMapper.ToDirectoryRoleUi);
		}

		[HttpPost]
		public async Task<SecurityGroupUi[]> GetPartnerSecurityGroups()
		{
			var securityGroups = await Proxies.MicrosoftOnline.GetPartnerSecurityGroupsAsync();
			return securityGroups.ToArray(WebMapper.ToSecurityGroupUi);
		}

		[HttpPost]
		public async Task<GdapPolicies> GetAzureGdapPoliciesSettings(int userId)
		{
			// This reads the same key as GetAzureGdapPolicySettings, but as the GdapPolicies type.
			var settings = await _userSettingsService.GetUserSettings<GdapPolicies>(userId, UserSettings.AZURE_GDAP_POLICY);
			return settings;
		}

		[HttpPost]
		public async Task<GdapPolicyUi> GetAzureGdapPolicySettings(int userId)
		{
			var settings = await _userSettingsService.GetUserSettings<GdapPolicyUi>(userId, UserSettings.AZURE_GDAP_POLICY);
			return settings;
		}

		[HttpPost]
		public async Task SaveAzureGdapPolicySettings(int userId, GdapPolicyUi policyModel)
		{
			// This writes the single GdapPolicyUi shape under the key that
			// SaveAzureGdapPoliciesSettings also writes, so each save replaces what the other
			// stored.
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.AZURE_GDAP_POLICY, policyModel, CurrentControl);
		}

		[HttpPost]
		public async Task SaveAzureGdapPoliciesSettings(int userId, GdapPolicies policyModel)
		{
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.AZURE_GDAP_POLICY, policyModel, CurrentControl);
		}
	}
}
