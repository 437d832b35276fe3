using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The groups a security group is a member of: saving the page's list takes the security group out of
/// the groups left off and puts it into the new ones, and reports the first failed addition at the end.
/// </summary>
public class SecurityGroupsServiceTests
{
	[Fact]
	public async Task Saving_the_member_of_list_moves_the_security_group_itself_and_reports_the_first_failed_addition()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetPackageContext", new PackageContext
			{
				GroupsArray = [],
				QuotasArray = [new QuotaValueInfo { QuotaName = "HostedSolution.SecurityGroups", QuotaAllocatedValue = 1, QuotaTypeId = 1 }],
			})
			.On("GetSecurityGroupsByMemberFast", new[]
			{
				new ExchangeAccount { AccountId = 11, AccountName = "Sales" },
				new ExchangeAccount { AccountId = 12, AccountName = "Staff" },
			});
		fakes.Table["AddObjectToSecurityGroup"] = args => (string)args[2] == "Board" ? -2705 : 0;
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
		var service = new SecurityGroupsService(fakes.Provider, packages);

		var error = await Assert.ThrowsAsync<ApiException>(() => service.UpdateSecurityGroupAccounts(3, 7, 50,
			[new ExchangeAccountUi { AccountName = "Staff" }, new ExchangeAccountUi { AccountName = "Board" }, new ExchangeAccountUi { AccountName = "Ops" }]));

		// The group left off loses security group 50 (not its own id), the new ones get it.
		Assert.Equal(new object[] { 3, 50, "Sales" }, fakes.ArgsOf("DeleteObjectFromSecurityGroup"));
		Assert.Equal(["Board", "Ops"], fakes.Calls.Where(c => c.Name == "AddObjectToSecurityGroup").Select(c => (string)c.Args[2]));
		Assert.All(fakes.Calls.Where(c => c.Name == "AddObjectToSecurityGroup"), c => Assert.Equal(50, c.Args[1]));
		Assert.Equal(-2705, Assert.Single(error.Errors).Code);
	}
}
