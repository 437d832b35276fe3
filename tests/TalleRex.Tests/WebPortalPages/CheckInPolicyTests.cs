using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The check-in policy (016): a utilization target past 100 is refused by its validator before anything is
/// sent, and a target within it is saved.</summary>
public class CheckInPolicyTests
{
	[Fact]
	public async Task ATargetPast100IsRefused_AndOneWithinIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (policies, fake) = ControllerFake.Create<ITalleRexPoliciesController>((name, args) => name switch
		{
			nameof(ITalleRexPoliciesController.GetCheckInPolicySettings) => Task.FromResult(new CheckInPolicyUi { Source = SettingsSource.OverrideHost, PolicyEnabled = true, LunchScheduleType = "L", VacationScheduleType = "V" }),
			nameof(ITalleRexPoliciesController.SaveCheckInPolicySettings) => Task.FromResult((CheckInPolicyUi)args[1]!),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(policies);
		context.Services.AddSingleton(ControllerFake.Create<IPeersController>((_, _) => Task.FromResult(Array.Empty<PeerRow>())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);

		var cut = context.Render<CheckInPolicy>(p => p.Add(x => x.UserId, 1));
		cut.WaitForAssertion(() => cut.Find("input[type=number]"));
		await cut.Find("input[type=number]").ChangeAsync(new() { Value = "150" });
		await cut.Find("form").SubmitAsync();
		cut.WaitForAssertion(() => Assert.Contains("must be between 0 and 100", cut.Markup));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(ITalleRexPoliciesController.SaveCheckInPolicySettings));
		await cut.Find("input[type=number]").ChangeAsync(new() { Value = "80" });
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ITalleRexPoliciesController.SaveCheckInPolicySettings)));
		Assert.Equal(80, ((CheckInPolicyUi)fake.Calls.Single(c => c.Name == nameof(ITalleRexPoliciesController.SaveCheckInPolicySettings)).Args[1]!).MinUtilizationRate);
	}
}
