using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The account summary letter page (part 052): the letter is addressed to the user's own e-mail, can be
/// sent only to an address with "@", and goes out for the user in the query with an empty copy address when none
/// is given; a failed send shows an error and no success.</summary>
public class AccountSummaryLetterTests
{
	[Fact]
	public async Task TheLetterGoesToTheUsersAddressWithAnEmptyCopy()
	{
		await using var context = new BunitContext();
		var (cut, fake) = RenderLetter(context, Task.CompletedTask);
		cut.WaitForAssertion(() => Assert.Equal("ann@contoso.test", cut.FindAll("input")[0].GetAttribute("value")));
		Assert.False(cut.Find("button[type=submit]").HasAttribute("disabled"));
		cut.FindAll("input")[0].Change("nobody");
		Assert.True(cut.Find("button[type=submit]").HasAttribute("disabled"));
		cut.FindAll("input")[0].Change("bob@contoso.test");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IPackageController.SendAccountSummaryLetter)));
		Assert.Equal(new object?[] { 9, "bob@contoso.test", "" }, fake.Calls.Single(c => c.Name == nameof(IPackageController.SendAccountSummaryLetter)).Args);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "success"));
	}

	[Fact]
	public async Task AFailedSendShowsOnlyTheError()
	{
		await using var context = new BunitContext();
		var (cut, fake) = RenderLetter(context, Task.FromException(new InvalidOperationException("refused")));
		cut.WaitForAssertion(() => Assert.Equal("ann@contoso.test", cut.FindAll("input")[0].GetAttribute("value")));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error")));
		Assert.DoesNotContain(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "success"));
		Assert.Contains(fake.Calls, c => c.Name == nameof(IPackageController.SendAccountSummaryLetter));
	}

	private static (IRenderedComponent<AccountSummaryLetter> Cut, ControllerFake Fake) RenderLetter(BunitContext context, Task send)
	{
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetUserInfo) => Task.FromResult(new UserUi { Email = "ann@contoso.test" }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (packages, fake) = ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetEvaluatedAccountTemplateBody) => Task.FromResult("<p>Welcome</p>"),
			nameof(IPackageController.SendAccountSummaryLetter) => send,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(packages);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/account/summary-letter?userId=9");
		return (context.Render<AccountSummaryLetter>(), fake);
	}
}
