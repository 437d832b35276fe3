using System.Data;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Database;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A space's service items are asked for by the item type of their resource group; a group with no
/// item type of its own is asked for with none.
/// </summary>
public class PackageControllerTests
{
	// The Enterprise Server's answer: the number of matching items, then the page of them.
	private static DataSet NoItems()
	{
		var data = new DataSet();
		data.Tables.Add().Columns.Add("Count", typeof(int));
		data.Tables[0].Rows.Add(0);
		data.Tables.Add("Items");
		return data;
	}

	[Fact]
	public async Task Sql_server_linux_users_are_asked_for_as_sql_users_dns_as_zones_and_a_group_without_a_type_by_no_type()
	{
		var fakes = new OrganizationServiceFakes().On("GetRawPackageItemsPaged", NoItems());
		var controller = new PackageController(fakes.Provider, null!, null!, null!, null!);

		await controller.GetPackageServiceItemsPaged(new ServiceItemsTablePagedFilter { PackageId = 4, GroupName = ResourceGroupsUi.MsSqlServerLinux, PageSize = 10 });
		Assert.Equal($"{typeof(SqlUser).FullName}, {typeof(SqlUser).Assembly.GetName().Name}", fakes.ArgsOf("GetRawPackageItemsPaged")[2]);

		fakes.Calls.Clear();
		await controller.GetPackageServiceItemsPaged(new ServiceItemsTablePagedFilter { PackageId = 4, GroupName = ResourceGroupsUi.Dns, PageSize = 10 });
		Assert.Equal($"{typeof(DnsZone).FullName}, {typeof(DnsZone).Assembly.GetName().Name}", fakes.ArgsOf("GetRawPackageItemsPaged")[2]);

		fakes.Calls.Clear();
		Assert.Equal(0, (await controller.GetPackageServiceItemsPaged(new ServiceItemsTablePagedFilter { PackageId = 4, GroupName = ResourceGroupsUi.Ftp, PageSize = 10 })).Total);
		Assert.Null(fakes.ArgsOf("GetRawPackageItemsPaged")[2]);
	}

	[Fact]
	public async Task A_space_that_fails_gets_no_organization_and_its_error_is_returned()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganizationServiceLevels", new List<OrganizationServiceLevel> { new() { Id = 1, IsDefault = true } })
			.On("AddPackageWithResources", new PackageResult { Result = -1100 })
			.On("GetUserById", new UserInfo { UserId = 2, Role = UserRole.Reseller });
		var controller = new PackageController(fakes.Provider, null!, null!, null!, null!);

		var result = await controller.AddPackageWithResources(2, new HostingSpaceCreateUi { PlanId = 3, DomainName = "example.com", CreateHostedOrganization = true });

		Assert.Equal(-1100, result.Code);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "CreateOrganization");
	}
}
