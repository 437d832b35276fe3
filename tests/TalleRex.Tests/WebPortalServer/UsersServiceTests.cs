using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Account;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Adding a customer: a reseller needs the reseller policy to allow it, and the owner's first space
/// must have room in its customers quota (a switched-on or unlimited quota always has); refusals are
/// written to the audit log and a negative result of the Enterprise Server is an error.
/// </summary>
public class UsersServiceTests
{
	private static (UsersService, OrganizationServiceFakes) Service(UserRole role, bool policyAllows, int allocated, int used, int quotaType = 2, int added = 42)
	{
		var me = new UserInfo { UserId = 2, Username = "me", Role = role };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", me)
			.On("GetIsAllowCustomerCreation", policyAllows)
			.On("GetPackageIdsNoRecurse", new List<int> { 30, 31 })
			.On("GetPackageContext", new PackageContext
			{
				GroupsArray = [],
				QuotasArray = [new QuotaValueInfo { QuotaName = "AccountManagement.Customers", QuotaTypeId = quotaType, QuotaAllocatedValue = allocated, QuotaUsedValue = used }],
			})
			.On("AddUser", added);
		var accessor = new HttpContextAccessor { HttpContext = Request(Claims(me, PeerPermContext.Reseller)) };
		var quotas = new PackageQuotasService(new PackageContextService(fakes.Provider, accessor), fakes.Provider, new Keys<PackageQuotasService>());
		return (new UsersService(fakes.Provider, null!, quotas, new AuthorizedUserProvider(accessor, fakes.Provider), NullLogger<UsersService>.Instance), fakes);
	}

	private static UserCreationModel Customer => new() { Username = "new", Password = "pw", OwnerId = 2, Country = new CountryUi { Code = "US" } };

	[Fact]
	public async Task A_customer_is_added_only_within_the_reseller_policy_and_the_owners_customers_quota()
	{
		var (service, fakes) = Service(UserRole.Reseller, true, 5, 4);
		Assert.Equal(42, await service.AddCustomer(Customer));
		// The quota of the owner's first space was checked.
		Assert.Equal(30, fakes.ArgsOf("GetPackageContext")[0]);

		// The reseller policy forbids it: refused and logged before anything else.
		var (refused, refusedFakes) = Service(UserRole.Reseller, false, 5, 0);
		await Assert.ThrowsAsync<InvalidOperationException>(() => refused.AddCustomer(Customer));
		Assert.Contains(refusedFakes.Calls, c => c.Name == "WriteWarning");
		Assert.DoesNotContain(refusedFakes.Calls, c => c.Name is "GetPackageContext" or "AddUser");

		// The policy is the resellers' only; a full quota refuses anyone.
		var (full, fullFakes) = Service(UserRole.Administrator, false, 5, 5);
		await Assert.ThrowsAsync<InvalidOperationException>(() => full.AddCustomer(Customer));
		Assert.DoesNotContain(fullFakes.Calls, c => c.Name == "AddUser");

		// A switched-on (type 1, value 1) or unlimited quota always has room.
		Assert.Equal(42, await Service(UserRole.Reseller, true, 1, 9, quotaType: 1).Item1.AddCustomer(Customer));
		Assert.Equal(42, await Service(UserRole.Reseller, true, -1, 9).Item1.AddCustomer(Customer));

		var failed = await Assert.ThrowsAsync<ApiException>(() => Service(UserRole.Reseller, true, 5, 0, added: -101).Item1.AddCustomer(Customer));
		Assert.Equal(-101, Assert.Single(failed.Errors).Code);
	}
}
