using System.Data;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Shared organization answers: a service level is offered while its quota has room (or is
/// unlimited, or always with the exhausted ones), an Office 365 user's icon takes the last state
/// that applies, and a package's organization is its default one.
/// </summary>
public class OrganizationSharedControllerTests
{
	private static OrganizationSharedController Controller(OrganizationServiceFakes fakes) =>
		new(fakes.Provider, null!, new Keys<OrganizationSharedController>(), null!, null!, null!);

	[Fact]
	public async Task Service_levels_follow_their_quota_the_icon_takes_the_last_state_and_the_default_organization_wins()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetSupportServiceLevels", new[]
			{
				new ServiceLevel { LevelName = "Gold" }, new ServiceLevel { LevelName = "Silver" }, new ServiceLevel { LevelName = "Bronze" },
				new ServiceLevel { LevelName = "Tin" }, new ServiceLevel { LevelName = "Lead" },
			})
			.On("GetOrganizationStatisticsByOrganization", new OrganizationStatistics
			{
				ServiceLevels =
				[
					new QuotaValueInfo { QuotaName = "ServiceLevel.Gold", QuotaAllocatedValue = 5, QuotaUsedValue = 5 },
					new QuotaValueInfo { QuotaName = "ServiceLevel.Silver", QuotaAllocatedValue = 5, QuotaUsedValue = 4 },
					new QuotaValueInfo { QuotaName = "ServiceLevel.Bronze", QuotaAllocatedValue = -1, QuotaUsedValue = 9 },
					new QuotaValueInfo { QuotaName = "ServiceLevel.Tin", QuotaAllocatedValue = 0 },
				],
			})
			.On("GetUserO365Licenses", new List<O365UserLicense> { new() { Name = "E3", OfferId = "e3" }, new() { Name = "Teams", OfferId = "t", IsExternal = true } });
		var controller = Controller(fakes);

		// Room left or unlimited; a used-up level only with the exhausted ones; no quota or none allocated never.
		Assert.Equal(["Silver", "Bronze"], (await controller.GetOrganizationServiceLevels(3)).Select(l => l.LevelName));
		Assert.Equal(["Gold", "Silver", "Bronze"], (await controller.GetOrganizationServiceLevelsAll(3)).Select(l => l.LevelName));

		// Licensed: one line per licence; a password not synced turns it into a warning.
		var licensed = await controller.GetOrganizationO365IconInfo(3, 11, true, false, false);
		Assert.Equal(OrganisationIconType.WarningSyncState, licensed.Type);
		Assert.Equal(["E3", " External:Teams", "Mos.o365.PasswordNotSet"], licensed.TooltipTitles);
		// Missing on Office 365: only that line; an Azure admin's title goes first and sets the icon.
		var cracked = await controller.GetOrganizationO365IconInfo(3, 11, true, false, true, isAzureAdmin: true);
		Assert.Equal(OrganisationIconType.AzureAdmin, cracked.Type);
		Assert.Equal(["Azure Admin User", "Mos.o365.UserNotExistsOnOffice365"], cracked.TooltipTitles);
		// Not an Office 365 user: no licences asked for, an empty icon.
		fakes.Calls.Clear();
		Assert.Null((await controller.GetOrganizationO365IconInfo(3, 11, false, true, false)).TooltipTitles);
		Assert.Empty(fakes.Calls);

		// The package's organization: the default one, else the first by name.
		var organizations = new DataTable();
		organizations.Columns.Add("ItemID", typeof(int));
		organizations.Columns.Add("IsDefault", typeof(bool));
		organizations.Rows.Add(21, false);
		organizations.Rows.Add(22, true);
		var set = new DataSet();
		set.Tables.Add(new DataTable());
		set.Tables.Add(organizations);
		fakes.On("GetRawOrganizationsPaged", set);
		Assert.Equal(22, await controller.GetOrganizationIdByPackageId(7));
		organizations.Rows[1]["IsDefault"] = false;
		Assert.Equal(21, await controller.GetOrganizationIdByPackageId(7));
		Assert.Null(await controller.GetOrganizationIdByPackageId(null));
	}
}
