using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Public link views (part 035): the domain access view asks for the message of its link and shows its
/// first sentence as the heading and the rest below it.</summary>
public class PublicLinksComponentsTests
{
	[Fact]
	public async Task DomainAccessViewSplitsTheLinksMessageIntoHeadingAndText()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IOrganizationDomainController>((name, _) =>
			name == nameof(IOrganizationDomainController.GetDomainExpirationMessage)
				? Task.FromResult<string?>("Domain expired! Contact support. Soon.")
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);

		var cut = context.Render<DomainAccessView>(p => p.Add(x => x.Link, "abc123"));

		Assert.Equal("abc123", Assert.Single(fake.Calls).Args[0]);
		Assert.Equal("Domain expired!", cut.Find("h1.display-4").TextContent);
		Assert.Equal("Contact support. Soon.", cut.Find("p.paragraph-style").TextContent);
	}
}
