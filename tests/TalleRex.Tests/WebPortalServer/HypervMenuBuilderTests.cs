using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The virtual machine menu of a customer's space: without virtual networks, one entry per network the
/// space's quotas and the server's settings provide (the management network for administrators only);
/// with them, the virtual network entry.
/// </summary>
public class HypervMenuBuilderTests
{
	private static readonly UserInfo Customer = new() { UserId = 9, Username = "customer", Role = UserRole.User };

	// Space 12 with every network quota; the server has external and management networks, no private address.
	// No control of this menu names a permission, so no peer role service is asked.
	private static Task<MenuItem?> Build(UserInfo signedIn, PeerPermContext accountType, UserInfo selected, bool virtualNetworks)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", signedIn)
			.On("IsVirtualNetworkEnabled", virtualNetworks)
			.On("GetServiceSettingsByPackageId", new List<KeyValue> { new() { Key = "ExternalNetworkId", Value = "ext" }, new() { Key = "ManagementNetworkId", Value = "mgmt" } })
			.On("GetPackageContext", new PackageContext
			{
				Package = new PackageInfo { PackageId = 12 },
				GroupsArray = [new() { GroupName = "VPS" }],
				QuotasArray = new[] { "ExternalNetworkEnabled", "ManagementNetworkEnabled", "PrivateNetworkEnabled", "NumberOfVirtualNetworks" }
					.Select(q => new QuotaValueInfo { QuotaName = "VPS2016." + q, QuotaAllocatedValue = 1 }).ToArray()
			});
		var (authorized, _) = SignedIn(fakes.Provider, Claims(signedIn, accountType));
		// The accessors share the request: the package context is kept in the signed-in one.
		var accessor = new HttpContextAccessor();
		return new HypervMenuBuilder(new Keys<HypervMenuBuilder>(), null!, accessor, fakes.Provider, new PackageContextService(fakes.Provider, accessor), authorized)
			.Build(signedIn, selected, 12);
	}

	private static string[] Urls(params Control[] controls) => controls.Select(c => UrlInfo.BuildUrl(c, 9, 12)).ToArray();

	[Fact]
	public async Task Network_entries_follow_quotas_settings_and_role_and_give_way_to_virtual_networks()
	{
		// A customer: the external network; no private address is set, the management network is the administrators'.
		var menu = await Build(Customer, PeerPermContext.Customer, Customer, false);
		Assert.Equal(Urls(Control.SpaceVPS2016_Index, Control.SpaceVPS2016_VdcExternalNetwork, Control.SpaceVPS2016_VdcAuditLog),
			menu!.Items.Select(i => i.Url));

		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		Assert.Equal(Urls(Control.SpaceVPS2016_Index, Control.SpaceVPS2016_VdcExternalNetwork, Control.SpaceVPS2016_VdcManagementNetwork,
			Control.SpaceVPS2016_VdcAuditLog), (await Build(admin, PeerPermContext.Admin, Customer, false))!.Items.Select(i => i.Url));

		// Virtual networks on: their entry instead of the networks.
		Assert.Equal(Urls(Control.SpaceVPS2016_Index, Control.SpaceVPS2016_VdcVirtualNetwork, Control.SpaceVPS2016_VdcAuditLog),
			(await Build(Customer, PeerPermContext.Customer, Customer, true))!.Items.Select(i => i.Url));

		// A reseller's view: no menu.
		Assert.Null(await Build(admin, PeerPermContext.Admin, new UserInfo { UserId = 2, Role = UserRole.Reseller }, false));
	}
}
