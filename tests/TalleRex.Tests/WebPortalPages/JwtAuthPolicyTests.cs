using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The token sign-in policy (016, TalleRex policy controls): a new signing key shorter than 32 characters
/// is refused with a message and nothing is saved; a key of full length is sent with the policy.</summary>
public class JwtAuthPolicyTests
{
	[Fact]
	public async Task AShortNewKey_IsNotSaved_AFullLengthKeyIs()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var policy = new JwtAuthPolicyUi { PolicyEnabled = true, UseExistingSecretKey = false, SecretKey = "too-short", Source = SettingsSource.OverrideHost };
		var (controller, fake) = ControllerFake.Create<ITalleRexPoliciesController>((name, args) => name switch
		{
			nameof(ITalleRexPoliciesController.GetJwtAuthPolicySettings) => Task.FromResult(policy),
			nameof(ITalleRexPoliciesController.SaveJwtAuthPolicySettings) => Task.FromResult((JwtAuthPolicyUi)args[1]!),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<JwtAuthPolicy>(ps => ps.Add(x => x.UserId, 1));
		cut.WaitForAssertion(() => cut.Find("form"));
		cut.Find("form").Submit();

		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(ITalleRexPoliciesController.SaveJwtAuthPolicySettings));
		Assert.Contains("at least 32 characters", cut.Find(".validation-message").TextContent);

		string key = new('k', 32);
		cut.Find("input[type=password]").Change(key);
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ITalleRexPoliciesController.SaveJwtAuthPolicySettings)));
		var saved = Assert.IsType<JwtAuthPolicyUi>(fake.Calls.Single(c => c.Name == nameof(ITalleRexPoliciesController.SaveJwtAuthPolicySettings)).Args[1]);
		Assert.Equal(key, saved.SecretKey);
	}
}
