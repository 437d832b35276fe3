using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Exchange Online distribution list's address editor (part 065): the address handed to the form is the
/// name typed at the organization's domain (its default one to start with, among the Microsoft Online domains when
/// asked).</summary>
public class EOEmailAdressEditorTests
{
	[Fact]
	public async Task TheTypedNameIsSentAtTheOrganizationsDefaultDomain()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (domains, fake) = ControllerFake.Create<IDomainSelectorController>((name, _) => name == nameof(IDomainSelectorController.GetOrganizationDomains)
			? Task.FromResult(new[]
			{
				new OrganizationDomainNameUi { DomainName = "contoso.onmicrosoft.com" },
				new OrganizationDomainNameUi { DomainName = "contoso.com", IsDefault = true },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(domains);
		var sent = new List<string>();

		var cut = context.Render<EOEmailAdressEditor>(p => p.Add(x => x.OrgItemId, 9).Add(x => x.ShowOnlyMosDomains, true)
			.Add(x => x.Email, new OrgEmailAddress())
			.Add(x => x.EmailChanged, (OrgEmailAddress e) => sent.Add(e.Email)));
		await cut.Find("input[type=text]").ChangeAsync(new() { Value = "Sales" });

		Assert.Equal([9, true], fake.Calls.Single().Args);
		Assert.Equal("sales@contoso.com", sent.Last());
	}
}
