using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The dashboards menu: the reports scoped by the viewed user's role, the Microsoft Online reports only
/// with a Microsoft Online service, the backup report only with a recorded backup, the balance report
/// for administrators only and the cloud folders dashboard only with its provider.
/// </summary>
public class DashboardsMenuBuilderTests
{
	// With or without a Microsoft Online service; a backup report is recorded. The reports name no
	// permission; the backup report's check of server access goes to the peer role service.
	private static DashboardsMenuBuilder Builder(UserInfo signedIn, PeerPermContext accountType, bool services)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetAllMsolServices", services ? new[] { new ServiceInfo { ServiceId = 4 } } : Array.Empty<ServiceInfo>())
			.On("GetLatestDeviceBackupReportDate", new DateTime(2026, 12, 1));
		var (_, peerRoles) = SignedIn(fakes.Provider, Claims(signedIn, accountType));
		return new DashboardsMenuBuilder(new Keys<DashboardsMenuBuilder>(), peerRoles, new HttpContextAccessor(), fakes.Provider);
	}

	[Fact]
	public async Task Reports_follow_the_viewed_role_the_services_backups_and_providers()
	{
		// An administrator viewing a customer's organization: the customer reports with the organization's dashboards.
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var menu = await Builder(admin, PeerPermContext.Admin, true).Build(admin, new UserInfo { UserId = 9, Role = UserRole.User }, 12, 30, ["CloudFoldersV2"]);
		Assert.Equal([
			UrlInfo.BuildUrl(Control.DiskspaceReport_Customer, 9, 12, 30), UrlInfo.BuildUrl(Control.BandwidthReport_Customer, 9, 12, 30),
			UrlInfo.BuildUrl(Control.SpaceExchangeServer_WindowsUpdateDashboard, 9, 12, 30), UrlInfo.BuildUrl(Control.SpaceExchangeServer_DexDashboard, 9, 12, 30),
			UrlInfo.BuildUrl(Control.AzureReport_Index), UrlInfo.BuildUrl(Control.RiskyUsersReport_Index), UrlInfo.BuildUrl(Control.VeeamBackupReport_Index),
			UrlInfo.BuildUrl(Control.AzureBackupReport_Index), UrlInfo.BuildUrl(Control.BalanceReport_Index),
			UrlInfo.BuildUrl(Control.CloudFoldersDashboard_Index)], menu!.Items.Select(i => i.Url));

		// A reseller on its own account, no service nor cloud folders: the index reports and the Azure
		// backup report; no backup report (server access is the administrators') nor balance.
		var reseller = new UserInfo { UserId = 2, Username = "reseller", Role = UserRole.Reseller };
		menu = await Builder(reseller, PeerPermContext.Reseller, false).Build(reseller, reseller, 12, null, ["Exchange"]);
		Assert.Equal([
			UrlInfo.BuildUrl(Control.DiskspaceReport_Index, 2, 12), UrlInfo.BuildUrl(Control.BandwidthReport_Index, 2, 12),
			UrlInfo.BuildUrl(Control.WindowsUpdateDashboard_Index, 2, 12), UrlInfo.BuildUrl(Control.DexDashboard_Index, 2, 12),
			UrlInfo.BuildUrl(Control.AzureBackupReport_Index)], menu!.Items.Select(i => i.Url));

		// A customer with no organization chosen: its two reports only.
		var customer = new UserInfo { UserId = 9, Username = "customer", Role = UserRole.User };
		menu = await Builder(customer, PeerPermContext.Customer, true).Build(customer, customer, 12, null, null);
		Assert.Equal([UrlInfo.BuildUrl(Control.DiskspaceReport_Customer, 9, 12), UrlInfo.BuildUrl(Control.BandwidthReport_Customer, 9, 12)],
			menu!.Items.Select(i => i.Url));
	}
}
