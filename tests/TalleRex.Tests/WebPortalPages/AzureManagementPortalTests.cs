using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Azure portal link of an organization (053): an organization with a Microsoft 365 tenant gets a link
/// to the portal of its default domain, and a failed domain lookup shows no link rather than a lasting spinner.</summary>
public class AzureManagementPortalTests
{
	[Theory]
	[InlineData(true, "https://portal.azure.com/contoso.onmicrosoft.com")]
	[InlineData(false, null)]
	public async Task TheLinkLeadsToTheDefaultDomain_AFailedLookupShowsNone(bool domainFound, string? link)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (shared, fake) = ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetOrganizationO365TenantIdCashed) => Task.FromResult<Guid?>(Guid.NewGuid()),
			nameof(IOrganizationSharedController.GetO365DefaultDomainName) => domainFound
				? Task.FromResult("contoso.onmicrosoft.com")
				: Task.FromException<string>(new InvalidOperationException("no domain")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(shared);

		var cut = context.Render<AzureManagementPortal>(p => p.Add(x => x.OrgItemId, 3));

		cut.WaitForAssertion(() =>
		{
			Assert.Empty(cut.FindComponents<TalleRex.Core.WebPortal.Components.FormControls.Spinner>());
			Assert.Equal(link, cut.FindAll("a").SingleOrDefault()?.GetAttribute("href"));
		});
		Assert.Equal(new object?[] { 3 }, fake.Calls.Single(c => c.Name == nameof(IOrganizationSharedController.GetO365DefaultDomainName)).Args);
	}
}
