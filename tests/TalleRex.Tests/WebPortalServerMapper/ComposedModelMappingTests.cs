using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Packages;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Mappings whose source is composed of more than one model, or whose member is handed to a list helper:
/// the page gets the members that each part holds, and the provider gets the list, not its type name.
/// </summary>
public class ComposedModelMappingTests
{
	[Fact]
	public void Package_details_take_the_package_first_and_the_plan_name_from_the_summary()
	{
		var package = new PackageInfo { PackageId = 12, PackageName = "Space", ServerId = 3, ServerName = "web1", PlanId = 4 };
		var summary = new PackagePlanSummary { PlanName = "Gold", ServerId = 9, ServerName = "other", DefaultTopPackage = true };

		var details = WebMapper.ToPackageDetailsUi((package, summary));

		// The package's own members reach the page; where both parts hold a member, the package's wins.
		Assert.Equal(12, details.PackageId);
		Assert.Equal("Space", details.PackageName);
		Assert.Equal(3, details.ServerId);
		Assert.Equal("web1", details.ServerName);
		Assert.False(details.DefaultTopPackage);
		// The plan name is only on the summary.
		Assert.Equal("Gold", details.PlanName);
	}

	[Fact]
	public void New_distribution_group_keeps_its_managers_as_a_list()
	{
		var group = WebMapper.ToExchangeOnlineCreateDistributionGroup(new EOCreateDistributionGroup
		{
			Name = "Sales", Email = "sales@contoso.test", ManagedBy = ["ann@contoso.test", "bob@contoso.test"]
		})!;

		Assert.Equal(["ann@contoso.test", "bob@contoso.test"], group.ManagedBy);
	}

	[Fact]
	public void User_models_give_the_account_its_street_and_country_code()
	{
		// The edit model nests the address; the account stores its parts flat, the street line included.
		var edited = WebMapper.ToUserInfo(new UserEditModel { Address = new AddressWithPhonesUi { Address = "1 Main St", City = "Springfield", Country = "US" } });
		Assert.Equal("1 Main St", edited.Address);
		Assert.Equal("US", edited.Country);

		// The creation model picks a country; the account stores its code, as the edit mapping reads it back.
		var created = WebMapper.ToUserInfo(new UserCreationModel { Country = new CountryUi { Code = "DE", Name = "Germany" } })!;
		Assert.Equal("DE", created.Country);
	}
}
