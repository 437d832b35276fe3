using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.User.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A user's two-factor editor (053): it shows only to a user allowed to see it, and then warns when no
/// method is chosen although the user must have one.</summary>
public class TwoFactorAuthTests
{
	[Fact]
	public async Task NoMethodForAUserWhoMustHaveOne_ShowsTheWarning_AndNoAccessShowsNothing()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var access = RoleAccessTypeUi.None;
		var (users, fake) = ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetRoleAccessToTwoFactorAuth) => Task.FromResult(access),
			nameof(IUsersController.IsTwoFactorProviderRequired) => Task.FromResult(true),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(users);

		var hidden = context.Render<TwoFactorAuth>(p => p.Add(x => x.UserId, 12).Add(x => x.TwoFactor, TwoFactorProviderUi.None));
		Assert.Equal("", hidden.Markup.Trim());
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IUsersController.IsTwoFactorProviderRequired));

		access = RoleAccessTypeUi.View;
		var cut = context.Render<TwoFactorAuth>(p => p.Add(x => x.UserId, 12).Add(x => x.TwoFactor, TwoFactorProviderUi.None));
		cut.WaitForAssertion(() => Assert.Contains("TwoFactorIsRequired", cut.Markup));
		Assert.Equal(12, (int)fake.Calls.Single(c => c.Name == nameof(IUsersController.IsTwoFactorProviderRequired)).Args[0]!);

		cut.Render(p => p.Add(x => x.TwoFactor, TwoFactorProviderUi.EmailCode));
		cut.WaitForAssertion(() => Assert.DoesNotContain("TwoFactorIsRequired", cut.Markup));
	}
}
