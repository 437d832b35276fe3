using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A deleted user's general page: service level and VIP show only for a package with service
/// levels, a consumer quota other than 1 hides the subscriber number, and the deleted-user record
/// reads as Yes/No texts with unset values shown as empty or "No".
/// </summary>
public class DeletedUserGeneralServiceTests
{
	private static DeletedUserGeneralService Service(OrganizationServiceFakes fakes) =>
		new(fakes.Provider, new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }));

	private static PackageContext Package(bool serviceLevels) => new()
	{
		GroupsArray = serviceLevels ? [new HostingPlanGroupInfo { GroupName = "Service Levels" }] : [],
		QuotasArray = [new QuotaValueInfo { QuotaName = "Exchange2007.IsConsumer", QuotaAllocatedValue = 0, QuotaTypeId = 1 }],
	};

	[Fact]
	public async Task Service_level_and_vip_need_service_levels_and_the_deleted_record_reads_as_texts()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetPackageContext", Package(serviceLevels: true))
			.On("GetAccount", new ExchangeAccount { DisplayName = "Ann", ItemId = 3, LevelId = 4, IsVIP = true, OrganizationLocationId = 6 })
			.On("GetOrganizationDeletedUser", new OrganizationDeletedUser
			{
				DeletedBy = 0, DeletedByDisplayName = "Bob", DeletedOn = DateTime.MinValue, IsAzureADUser = true, KindOfLicenses = "", EmailSignatureId = 2,
			})
			.On("GetSupportServiceLevel", new ServiceLevel { LevelName = "Gold", LevelDescription = "24/7" })
			.On("GetOrganizationLocation", new OrganizationLocation { LocationName = "Oslo" });

		var model = await Service(fakes).GetDeletedUserGeneralModel(7, 3, 11);

		Assert.Equal((true, false, true, "Gold", "24/7", true), (model.ServiceLevelsVisible, model.ServiceLevelsIsCollapsed, model.ServiceLevelVisible, model.ServiceLevelName, model.ServiceLevelToolTip, model.VipChecked));
		// The consumer quota is not 1: no subscriber number.
		Assert.False(model.SubscriberNumberVisible);
		// No deleting user recorded and no date: both empty; flags and unset texts read Yes/No; the location by its id.
		Assert.Equal(("", "", "Yes", "No", "Yes", "Oslo"), (model.DeletedBy, model.DeletedOn, model.IsAzureUser, model.KindOfLicenses, model.EmailSignature, model.Location));
		Assert.Equal(new object[] { 3, 6 }, fakes.ArgsOf("GetOrganizationLocation"));

		// Without service levels: no level is looked up and a VIP account is not shown as one; without
		// a deleted-user record only the account's fields are filled in.
		var plain = new OrganizationServiceFakes()
			.On("GetPackageContext", Package(serviceLevels: false))
			.On("GetAccount", new ExchangeAccount { DisplayName = "Ann", LevelId = 4, IsVIP = true });
		var model2 = await Service(plain).GetDeletedUserGeneralModel(7, 3, 11);
		Assert.Equal(("Ann", false, false, null), (model2.DisplayName, model2.ServiceLevelVisible, model2.VipChecked, model2.IsAzureUser));
		Assert.DoesNotContain(plain.Calls, c => c.Name == "GetSupportServiceLevel");
	}
}
