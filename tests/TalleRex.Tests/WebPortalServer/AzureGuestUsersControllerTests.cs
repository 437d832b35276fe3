using NodaTime;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Guest users: the days left before a guest expires count from the clock's now, a guest is
/// disabled by sending "not enabled", and a bulk action reports only the guests it failed on.
/// </summary>
public class AzureGuestUsersControllerTests
{
	// A clock standing at one instant.
	[Fact]
	public async Task Expiry_days_count_from_now_disabling_sends_not_enabled_and_bulk_reports_the_failures()
	{
		var now = Instant.FromUtc(2024, 1, 1, 0, 0);
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetGuestUser"] = args => (string)args[1] == Guid.Empty.ToString()
			? new GuestUser { DisplayName = "never" }
			: new GuestUser { DisplayName = "soon", ExpirationTime = new DateTime(2024, 1, 11, 0, 0, 0, DateTimeKind.Utc) };
		fakes.Table["SetO365UserEnablingByUpn"] = args => (string)args[1] == "bad@x.test" ? throw new InvalidOperationException("refused") : null;
		var controller = new AzureGuestUsersController(fakes.Provider, null!, new At(now), null!);

		// An expiry ten days after now gives ten days; none gives no expiry.
		var soon = await controller.GetGuestUser(1, Guid.NewGuid());
		Assert.Equal((true, 10), (soon.IsExpirationDefined, soon.ExpirationTimeInDays));
		var never = await controller.GetGuestUser(1, Guid.Empty);
		Assert.Equal((false, (int?)null), (never.IsExpirationDefined, never.ExpirationTimeInDays));

		// Disabling one guest sends enabled = false.
		await controller.SetGuestUserState(1, "a@x.test", Guid.NewGuid(), disable: true);
		Assert.False((bool)fakes.Calls.Last().Args[3]);

		// Enabling two guests: each is asked to be enabled, only the failure is reported, with its reason.
		var results = await controller.EnableGuestUsers([new GuestUserUi { DisplayName = "Good", UserPrincipalName = "good@x.test" }, new GuestUserUi { DisplayName = "Bad", UserPrincipalName = "bad@x.test" }], 1);
		Assert.Equal([true, true], fakes.Calls.Where(c => c.Name == "SetO365UserEnablingByUpn").Skip(1).Select(c => (bool)c.Args[3]));
		Assert.Equal(("Bad", "refused"), (results.Single().UserName, results.Single().StatusCode));
	}
}
