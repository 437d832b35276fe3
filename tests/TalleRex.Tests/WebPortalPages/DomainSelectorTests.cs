using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization's domain picker (053): it starts on the organization's default domain, or on the domain
/// the form names, and hands that domain to the form.</summary>
public class DomainSelectorTests
{
	[Theory]
	[InlineData(null, "b.test")]
	[InlineData("c.test", "c.test")]
	public async Task ThePickerStartsOnTheDefaultOrTheNamedDomain(string? initial, string chosen)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (domains, fake) = ControllerFake.Create<IDomainSelectorController>((name, _) => name == nameof(IDomainSelectorController.GetOrganizationDomains)
			? Task.FromResult(new[]
			{
				new OrganizationDomainNameUi { DomainName = "a.test" },
				new OrganizationDomainNameUi { DomainName = "b.test", IsDefault = true },
				new OrganizationDomainNameUi { DomainName = "c.test" },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(domains);
		var reported = new List<string>();

		context.Render<DomainSelector>(p => p.Add(x => x.OrgItemId, 9).Add(x => x.ShowOnlyMosDomains, true)
			.Add(x => x.InitialDomainName, initial).Add(x => x.OrganizationDomainChanged, d => reported.Add(d.DomainName)));

		Assert.Equal([chosen], reported);
		Assert.Equal(new object?[] { 9, true }, fake.Calls.Single().Args);
	}
}
