using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization's multiple domains picker (053): it offers every domain of the organization but the
/// excluded one, if one is named.</summary>
public class DomainsSelectorTests
{
	[Theory]
	[InlineData(null, "a.test|b.test|c.test")]
	[InlineData("b.test", "a.test|c.test")]
	public async Task EveryDomainButTheExcludedOneIsOffered(string? excluded, string offered)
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

		var cut = context.Render<DomainsSelector>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.ExcludedDomain, excluded));

		cut.WaitForAssertion(() => Assert.Equal(offered,
			string.Join("|", cut.FindComponent<Select2<Select2Item, string>>().Instance.Items!.Select(i => i.Value))));
		Assert.Equal(new object?[] { 4, false }, fake.Calls.Single().Args);
	}
}
