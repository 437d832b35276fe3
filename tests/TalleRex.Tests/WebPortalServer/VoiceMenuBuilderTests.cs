using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The voice menu of a space shows its PBX tenants when the space has the PBX group and a tenants quota,
/// and never to a plain user or without a space.
/// </summary>
public class VoiceMenuBuilderTests
{
	private static Task<MenuItem?> Menu(UserRole selectedRole, int? packageId, params QuotaValueInfo[] quotas)
	{
		var fakes = new OrganizationServiceFakes().On("GetPackageContext", new PackageContext
			{ GroupsArray = [new() { GroupName = "PBX" }], QuotasArray = quotas });
		var accessor = new HttpContextAccessor { HttpContext = new DefaultHttpContext() };
		// The PBX tenants page names no permission, so no peer role service is asked.
		var builder = new VoiceMenuBuilder(new Keys<VoiceMenuBuilder>(), null!, accessor, fakes.Provider, new PackageContextService(fakes.Provider, accessor));
		return builder.Build(new UserInfo { UserId = 1, Role = UserRole.Reseller }, new UserInfo { UserId = 5, Role = selectedRole }, packageId);
	}

	[Fact]
	public async Task Pbx_tenants_show_for_a_space_with_the_group_and_a_tenants_quota_but_not_to_a_plain_user()
	{
		var tenants = new QuotaValueInfo { QuotaName = "PBX.Tenants", QuotaAllocatedValue = 2 };

		var menu = await Menu(UserRole.Reseller, 12, tenants);
		Assert.Equal(MenuItemKey.Voice, menu!.Key);
		Assert.Equal([UrlInfo.BuildUrl(Control.SpaceVoicePbxTenants_Index, userId: 5, packageId: 12)], menu.Items.Select(i => i.Url));

		// No tenants quota (or none allocated), a plain user, or no space: no menu.
		Assert.Null(await Menu(UserRole.Reseller, 12));
		Assert.Null(await Menu(UserRole.Reseller, 12, new QuotaValueInfo { QuotaName = "PBX.Tenants", QuotaAllocatedValue = 0 }));
		Assert.Null(await Menu(UserRole.User, 12, tenants));
		Assert.Null(await Menu(UserRole.Reseller, null, tenants));
	}
}
