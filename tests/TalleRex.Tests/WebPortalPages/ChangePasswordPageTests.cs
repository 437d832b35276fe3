using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using ChangePasswordPage = TalleRex.Core.WebPortal.Client.Pages.Account.ChangePassword.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The change password page (part 052): Save stays disabled until the password has six characters and its
/// confirmation matches, and then the new password is sent for the user that the page was opened for.</summary>
public class ChangePasswordPageTests
{
	[Fact]
	public async Task SaveWaitsForAMatchingPassword_ThenSendsItForTheUser()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (users, fake) = ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetUserInfo) => Task.FromResult(new UserUi { UserName = "ann", Role = UserRoleUi.Customer }),
			nameof(IUsersController.ChangeUserPassword) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(users);
		context.ComponentFactories.AddStub<PasswordComponentFor>();
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/account/change-password?userId=3");

		var cut = context.Render<ChangePasswordPage>();
		var password = cut.FindComponent<Stub<PasswordComponentFor>>();
		AngleSharp.Dom.IElement Save() => cut.Find("button[type=submit]");
		async Task Type(string typed, string confirmation)
		{
			await cut.InvokeAsync(() => password.Instance.Parameters.Get(x => x.PasswordChanged).InvokeAsync(typed));
			await cut.InvokeAsync(() => password.Instance.Parameters.Get(x => x.ConfirmPasswordChanged).InvokeAsync(confirmation));
		}

		await Type("Ab#12", "Ab#12");
		Assert.True(Save().HasAttribute("disabled"));
		await Type("Secret#2024x", "Secret#2024y");
		Assert.True(Save().HasAttribute("disabled"));
		await Type("Secret#2024x", "Secret#2024x");
		Assert.False(Save().HasAttribute("disabled"));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IUsersController.ChangeUserPassword)));
		Assert.Equal([3, "Secret#2024x"], fake.Calls.Single(c => c.Name == nameof(IUsersController.ChangeUserPassword)).Args);
	}
}
