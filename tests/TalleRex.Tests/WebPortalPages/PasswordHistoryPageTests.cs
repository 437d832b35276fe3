using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using PasswordHistory = TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.History;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A documentation password's history (part 037): the history is asked for only once the user has access to
/// the password, and revealing a row asks for the value of that row's version of the password of the query and
/// shows it.</summary>
public class PasswordHistoryPageTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task HistoryNeedsAccess_AndARevealShowsThatVersionsValue(bool hasAccess)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PasswordViewTabs>();
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "ann" })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDocAccessController>((_, _) => Task.FromResult(hasAccess)).Controller);
		var (passwords, fake) = ControllerFake.Create<IDocPasswordsController>((name, args) => name switch
		{
			nameof(IDocPasswordsController.GetHistory) => Task.FromResult(new[]
			{
				new DocPasswordHistory { Version = "v-old", Created = new DateTime(2026, 1, 1), Enabled = false },
				new DocPasswordHistory { Version = "v-new", Created = new DateTime(2026, 6, 1), Enabled = true },
			}),
			nameof(IDocPasswordsController.GetValueByVersion) => Task.FromResult("secret-of-" + args[1]),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(passwords);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=5&passwordId=7");

		var cut = context.Render<PasswordHistory>();

		if (!hasAccess)
		{
			cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".password-history-loading")));
			Assert.Empty(cut.FindAll(".password-history-reveal"));
			Assert.Empty(fake.Calls);
			return;
		}
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".password-history-reveal").Count));
		var row = cut.FindAll("tr").First(r => r.TextContent.Contains("v-old"));
		row.QuerySelector(".password-history-reveal")!.Click();

		cut.WaitForAssertion(() => Assert.Equal("secret-of-v-old", cut.Find(".password-history-value").TextContent.Trim()));
		Assert.Equal([7, "v-old"], fake.Calls.Single(c => c.Name == nameof(IDocPasswordsController.GetValueByVersion)).Args);
	}
}
