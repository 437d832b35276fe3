using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.Statistics;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Statistics users keep their stored password across the page: a read flags the users that have
/// one, and a save reuses it only for a user stored under the same name.
/// </summary>
public class StatisticsControllerTests
{
	[Fact]
	public async Task Stored_passwords_are_flagged_on_read_and_kept_on_save_only_for_a_stored_user_of_that_name()
	{
		var fakes = new OrganizationServiceFakes().On("GetSite", new StatsSite
		{
			Users = [new StatsUser { Username = "Ann", Password = "secret" }, new StatsUser { Username = "Bob" }]
		});
		var controller = new StatisticsController(fakes.Provider, null!);

		// A read flags the user with a stored password and clears the flag of the one without.
		var site = await controller.GetSite(1);
		Assert.Equal([true, false], site!.Users.Select(u => u.UseExistingPassword));

		// A save keeps the stored password of a user matched by name (any case) and sends the typed one otherwise.
		await controller.UpdateSite(new StatsSiteUi
		{
			Users = [new StatsUserUi { Username = "ann", Password = "typed" }, new StatsUserUi { Username = "Cy", Password = "new" }]
		});
		var sent = (StatsSite)fakes.ArgsOf("UpdateSite")[0];
		Assert.Null(sent.Users[0].Password);
		Assert.True(sent.Users[0].UseExistingPassword);
		Assert.Equal("new", sent.Users[1].Password);
		Assert.False(sent.Users[1].UseExistingPassword);

		// A user asking to keep a password that is not stored, with none typed, is refused.
		await Assert.ThrowsAsync<ApiException>(() => controller.UpdateSite(new StatsSiteUi { Users = [new StatsUserUi { Username = "Dan" }] }));

		// A new site has no stored passwords: every user sends its own.
		await controller.AddSite(new StatsSiteUi { Users = [new StatsUserUi { Username = "Eve", Password = "pw" }] });
		Assert.False(((StatsSite)fakes.ArgsOf("AddSite")[0]).Users[0].UseExistingPassword);
	}
}
