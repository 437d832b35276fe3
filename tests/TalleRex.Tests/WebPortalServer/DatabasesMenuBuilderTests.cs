using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The databases menu of a space: one entry per database engine of the space, or one per service
/// where the space shows service names, and none for an administrator's view.
/// </summary>
public class DatabasesMenuBuilderTests
{
	// A space with SQL Server, MySQL showing its services 12 and 15, and the OS group without ODBC.
	// Service 12 is named, the lookup of service 15 fails.
	private static DatabasesMenuBuilder Builder()
	{
		var packages = Make<IPackageController>((name, args) => name switch
		{
			nameof(IPackageController.GetPackageContext) => new PackageContext
			{
				GroupsArray = [new() { GroupName = "MsSqlServer" }, new() { GroupName = "MySQL" }, new() { GroupName = "OS" }],
				QuotasArray = [new() { QuotaName = "MySQL.ShowServiceName", QuotaAllocatedValue = 1 }, new() { QuotaName = "OS.ODBC", QuotaAllocatedValue = 0 }]
			},
			nameof(IPackageController.GetPackageServiceIds) when (string)args![1]! == "MySQL" => new List<int> { 12, 15 },
			_ => throw new NotSupportedException(name)
		});
		var servers = Make<IServerController>((name, args) => name == nameof(IServerController.GetServiceInfo) && (int)args![0]! == 12
			? new ServiceInfo { ServiceName = "MySQL 8" }
			: throw new InvalidOperationException("no service"));
		var proxies = Proxies(("Packages", new esPackages(packages, null!, new SecurityContext(), null!)),
			("Servers", new esServers(servers, null!, new SecurityContext())));
		var accessor = new HttpContextAccessor { HttpContext = new DefaultHttpContext() };
		// No control of this menu names a permission, so no peer role service is asked.
		return new DatabasesMenuBuilder(new Keys<DatabasesMenuBuilder>(), null!, accessor, proxies, new PackageContextService(proxies, accessor));
	}

	[Fact]
	public async Task A_space_lists_its_engines_and_one_entry_per_named_service_but_not_to_an_administrator()
	{
		var current = new UserInfo { UserId = 1, Role = UserRole.Administrator };

		var menu = await Builder().Build(current, new UserInfo { UserId = 5, Role = UserRole.User }, 12);

		// SQL Server: one entry; MySQL: one per service, titled by its name or, when the lookup fails, the page's.
		Assert.Equal(3, menu!.Items.Count);
		Assert.Equal(UrlInfo.BuildUrl(Control.SpaceMsSqlServer_Index, userId: 5, packageId: 12), menu.Items[0].Url);
		Assert.Equal("MySQL 8", menu.Items[1].Title);
		Assert.Contains("serviceId=12", menu.Items[1].Url);
		Assert.Equal(Control.SpaceMySQL_Index.Title, menu.Items[2].Title);
		Assert.Contains("serviceId=15", menu.Items[2].Url);

		// An administrator's view, or no space: no menu.
		Assert.Null(await Builder().Build(current, new UserInfo { UserId = 1, Role = UserRole.Administrator }, 12));
		Assert.Null(await Builder().Build(current, new UserInfo { UserId = 5, Role = UserRole.User }, null));
	}
}
