using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A documentation password's share history (part 037): the shares are asked for only once the user has
/// access to the password of the query, and a share sent to no address shows a dash in place of the address.</summary>
public class PasswordShareHistoryPageTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task SharesNeedAccess_AndAShareWithoutAddressShowsADash(bool hasAccess)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		// In a browser the table's spinner call returns after the page has rendered and holds the table; held here till then.
		var spinner = context.JSInterop.SetupVoid("showSpinner", _ => true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PasswordViewTabs>();
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "ann" })).Controller);
		var (access, accessFake) = ControllerFake.Create<IDocAccessController>((_, _) => Task.FromResult(hasAccess));
		context.Services.AddSingleton(access);
		var (passwords, fake) = ControllerFake.Create<IDocPasswordsController>((name, _) => name switch
		{
			nameof(IDocPasswordsController.GetPasswordShareHistory) => Task.FromResult(new TablePagedDataUi<PasswordShareHistoryUi>
			{
				Total = 2,
				Data =
				[
					new PasswordShareHistoryUi { Username = "ann", Date = new DateTime(2026, 3, 1), SentToEmail = "bob@contoso.com" },
					new PasswordShareHistoryUi { Username = "carl", Date = new DateTime(2026, 2, 1), SentToEmail = " " },
				]
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(passwords);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=5&passwordId=7");

		var cut = context.Render<ShareHistory>();

		if (!hasAccess)
		{
			cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".password-share-history-loading")));
			Assert.Empty(cut.FindAll(".password-share-email"));
			Assert.Empty(fake.Calls);
			Assert.Equal(7, accessFake.Calls.Single().Args[1]);
			return;
		}
		spinner.SetVoidResult();
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".password-share-email").Count));
		Assert.Equal(7, fake.Calls.Single().Args[0]);
		var carl = cut.FindAll("tr").Single(r => r.TextContent.Contains("carl"));
		Assert.Equal("—", carl.QuerySelector(".password-share-email")!.TextContent.Trim());
		var ann = cut.FindAll("tr").Single(r => r.TextContent.Contains("ann"));
		Assert.Equal("bob@contoso.com", ann.QuerySelector(".password-share-email")!.TextContent.Trim());
	}
}
