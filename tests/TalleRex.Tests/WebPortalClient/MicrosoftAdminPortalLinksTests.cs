using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The Microsoft admin portal links of an organization (053, Shared/Organization): a link shows only for an
/// organization with a Microsoft 365 tenant (the one given, or else the organization's), and leads into that tenant;
/// the Teams link leads to the organization's onmicrosoft.com domain instead.</summary>
public class MicrosoftAdminPortalLinksTests
{
	[Fact]
	public async Task ALink_LeadsIntoTheTenant_AndShowsOnlyWhenThereIsOne()
	{
		var tenant = Guid.NewGuid();
		Guid? orgTenant = tenant;
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (shared, fake) = ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetOrganizationO365TenantIdCashed) => Task.FromResult(orgTenant),
			nameof(IOrganizationSharedController.GetOrganizationOnMicrosoftComDomain) => Task.FromResult("contoso.onmicrosoft.com"),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(shared);

		var teams = context.Render<MicrosoftTeamsAdminPortal>(p => p.Add(x => x.OrgItemId, 3).Add(x => x.TenantId, Guid.NewGuid()));
		var security = context.Render<MicrosoftSecurityAdminPortal>(p => p.Add(x => x.OrgItemId, 3));
		teams.WaitForAssertion(() => Assert.Equal("https://admin.teams.microsoft.com/?delegatedOrg=contoso.onmicrosoft.com", teams.Find("a").GetAttribute("href")));
		security.WaitForAssertion(() => Assert.Equal($"https://security.microsoft.com/?tid={tenant}", security.Find("a").GetAttribute("href")));
		// The Teams link was given its tenant, so only the security link looked the organization's up.
		Assert.Equal(["GetOrganizationO365TenantIdCashed:3", "GetOrganizationOnMicrosoftComDomain:3"], fake.Calls.Select(c => $"{c.Name}:{c.Args[0]}").Order());

		orgTenant = null;
		var none = context.Render<O365ManagementPortal>(p => p.Add(x => x.OrgItemId, 4));
		Assert.Equal("", none.Markup.Trim());
	}
}
