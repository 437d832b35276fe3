using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The settings menu: an administrator's entries follow the installed providers and a group shows only
/// with entries; resellers get the policies unless the server hides them, and plain users no menu.
/// </summary>
public class SettingsMenuBuilderTests
{
	private static readonly UserInfo Admin = new() { UserId = 1, Role = UserRole.Administrator };
	private static readonly UserInfo Reseller = new() { UserId = 2, Role = UserRole.Reseller };

	// No control of this menu names a permission, and no storage provider is installed here, so no
	// peer role service is asked.
	private static Task<MenuItem?> Build(UserInfo current, UserInfo selected, bool policiesHidden, params string[] providers)
	{
		var fakes = new OrganizationServiceFakes().On("HidePoliciesMenuForResellers", policiesHidden);
		var builder = new SettingsMenuBuilder(new Keys<SettingsMenuBuilder>(), null!, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, fakes.Provider);
		return builder.Build(current, selected, 7, providers);
	}

	private static string[] Urls(MenuItem? menu) => menu!.Items.Where(i => i.Url != null).Select(i => i.Url).ToArray();

	[Fact]
	public async Task Entries_follow_the_providers_and_the_role_and_resellers_lose_the_policies_when_hidden()
	{
		var customer = new UserInfo { UserId = 9, Role = UserRole.User };
		var admin = await Build(Admin, customer, true, "RemoteDesktopServices2019", "HyperV2016");

		// Providers match by a part of their name, without regard to case.
		Assert.Contains(UrlInfo.BuildUrl(Control.RDSServers_Index), Urls(admin));
		Assert.Contains(UrlInfo.BuildUrl(Control.VirtualMachinesGrid_Index), Urls(admin));
		Assert.Contains(UrlInfo.BuildUrl(Control.IPAddresses_Index), Urls(admin));
		Assert.DoesNotContain(UrlInfo.BuildUrl(Control.VirtualNetworks_Index), Urls(admin));
		Assert.DoesNotContain(UrlInfo.BuildUrl(Control.EmailSecurityRoutes_Index), Urls(admin));
		// Groups: devices, documentation and system settings always; storage and Azure apps only with their provider.
		Assert.Equal(["Devices", "Documentation", "SystemSettings"], admin!.Items.Where(i => i.Url == null).Select(i => i.Title));
		// The policies of a customer open without a user; hiding them does not touch an administrator.
		Assert.Contains(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index), Urls(admin));

		// A reseller: the policies of the reseller selected, unless hidden from resellers.
		var shown = await Build(Reseller, Reseller, false);
		Assert.Equal([UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index, 2), UrlInfo.BuildUrl(Control.UserAccountMailTemplateSettings_Index),
			UrlInfo.BuildUrl(Control.UserRoleTemplates_Index, 2)], Urls(shown));
		Assert.DoesNotContain(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index, 2), Urls(await Build(Reseller, Reseller, true)));

		// A plain user: no settings menu.
		Assert.Null(await Build(customer, customer, false, "HyperV2016"));
	}
}
