using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Packages;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The package context that the menus and pages read: groups and quotas by name, combined database
/// quotas over the server versions, and one lookup per request.
/// </summary>
public class PackageContextServiceTests
{
	// Counts the GetPackageContext calls.
	private class Counter
	{
		public int Calls;
	}

	// The service over packages that answer GetPackageContext from a factory, and the count of those calls.
	private static (PackageContextService, Counter) Service(Func<PackageContext?> context)
	{
		var packages = new Counter();
		var proxies = Proxies(("Packages", new esPackages(Make<IPackageController>((name, _) =>
		{
			if (name != nameof(IPackageController.GetPackageContext))
				throw new NotSupportedException(name);
			packages.Calls++;
			return context();
		}), null!, new SecurityContext(), null!)));
		var accessor = new HttpContextAccessor { HttpContext = new DefaultHttpContext() };
		return (new PackageContextService(proxies, accessor), packages);
	}

	private static QuotaValueInfo Quota(string name, int allocated, int used) =>
		new() { QuotaName = name, QuotaAllocatedValue = allocated, QuotaUsedValue = used, QuotaDescription = name };

	[Fact]
	public async Task Database_quotas_of_the_server_versions_add_up_to_a_combined_quota_and_an_unknown_package_reads_as_empty()
	{
		var (service, packages) = Service(() => new PackageContext
		{
			GroupsArray = [new() { GroupName = "MsSQL2019", GroupId = 1 }, new() { GroupName = "MsSQL2019", GroupId = 2 }],
			QuotasArray =
			[
				Quota("MsSQL2019.Databases", 10, 2), Quota("MsSQL2022.Databases", 5, 1), Quota("MsSQL2016.Databases", 0, 4),
				Quota("MySQL.Databases", 3, 3), Quota("MySQL8.Databases", 7, 1)
			]
		});

		var context = await service.GetCachedPackageContext(12);

		// The first group of a name is kept.
		Assert.Equal(1, context.Groups["MsSQL2019"].GroupId);
		// Versions with an allocation add up; one with none is left out, used values too.
		var msSql = context.Quotas["MsSQL.Databases"];
		Assert.Equal((15, 3), (msSql.QuotaAllocatedValue, msSql.QuotaUsedValue));
		Assert.Contains(context.QuotasArray, q => q.QuotaName == "MsSQL.Databases");
		// A combined quota already there is left as it is.
		Assert.Equal(3, context.Quotas["MySQL.Databases"].QuotaAllocatedValue);

		// The same package and flag are looked up once per request; the other flag apart.
		Assert.Same(context, await service.GetCachedPackageContext(12));
		await service.GetCachedPackageContext(12, true);
		Assert.Equal(2, packages.Calls);

		// An unlimited version makes the combined quota unlimited.
		var (unlimited, _) = Service(() => new PackageContext
		{
			GroupsArray = [],
			QuotasArray = [Quota("MsSQL2019.Databases", 10, 2), Quota("MsSQL2022.Databases", -1, 1), Quota("MsSQL2025.Databases", 5, 0)]
		});
		Assert.Equal(-1, (await unlimited.GetCachedPackageContext(12)).Quotas["MsSQL.Databases"].QuotaAllocatedValue);

		// No context from the Enterprise Server: an empty one, with empty combined quotas.
		var (empty, _) = Service(() => null);
		var none = await empty.GetCachedPackageContext(13);
		Assert.Empty(none.Groups);
		Assert.Equal(0, none.Quotas["MySQL.Databases"].QuotaAllocatedValue);
		Assert.Equal(2, none.QuotasArray.Length);
	}
}
