using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The guest users' redirect page (part 004): it shows the organization's own page content, read for the
/// organization in the address, only after sanitizing it, so scripts and script links in that content never reach
/// the guest's browser.</summary>
public class GuestUsersRedirectPageTests
{
	[Fact]
	public async Task ShowsTheOrganizationsContent_WithoutScripts()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (guests, fake) = ControllerFake.Create<IAzureGuestUsersController>((name, _) => name == nameof(IAzureGuestUsersController.GetGuestUsersRedirectPage)
			? Task.FromResult("<h2>Welcome to Contoso</h2><script>steal()</script><a href=\"javascript:steal()\" onclick=\"steal()\">Continue</a>")
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(guests);
		context.ComponentFactories.AddStub<Logo>();
		context.ComponentFactories.AddStub<CreditsTag>();
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/guest-user-redirect-page?orgItemId=14");

		var cut = context.Render<GuestUsersRedirectPage>();

		cut.WaitForAssertion(() => Assert.Equal("Welcome to Contoso", cut.Find("h2").TextContent));
		Assert.Equal([14], fake.Calls.Single().Args);
		Assert.Contains("Continue", cut.Find("a:not(.page-logo-link)").TextContent);
		Assert.DoesNotContain("steal()", cut.Markup);
		Assert.Empty(cut.FindAll("script"));
	}
}
