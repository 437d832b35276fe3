using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A website's certificate request (part 043): the host name offers the site's name and pointers, with a
/// wildcard only for the site's own name; the request sent renews the existing certificate, for the chosen host name,
/// with every other name as an alternative name.</summary>
public class GenerateCsrTests
{
	[Fact]
	public async Task TheRenewalRequestCarriesTheChosenHostAndTheOtherNames()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<CountrySelector>();
		context.ComponentFactories.AddStub<StateSelector>();
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) => name switch
		{
			nameof(IDomainController.GetWebSitePointers) => Task.FromResult(new[]
			{
				new DomainUi { Name = "shop.net", IsDomainPointer = true },
				new DomainUi { Name = "www.example.com", IsDomainPointer = true },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (websites, fake) = ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.CertificateRequest) => Task.FromResult(new SslCertificateUi { Id = 31, Csr = "-----CSR-----" }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(websites);
		var existing = new SslCertificateUi { Id = 30, CsrLength = 4096, Organization = "Contoso", OrganizationUnit = "IT", Country = "US", State = "WA", City = "Redmond" };

		var cut = context.Render<GenerateCSR>(p => p
			.Add(x => x.Website, new WebsiteUi { Id = 11, HostName = "example.com" })
			.Add(x => x.ExistingSSLCertificate, existing));
		var hostNames = cut.FindComponent<DropdownSelector<string>>();
		Assert.Equal(["shop.net", "www.example.com", "example.com", "*.example.com"], hostNames.Instance.Items.Select(i => i.Key));

		await cut.InvokeAsync(() => hostNames.Instance.OnItemSelected.InvokeAsync("shop.net"));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IWebsiteController.CertificateRequest)));
		var call = fake.Calls.Single(c => c.Name == nameof(IWebsiteController.CertificateRequest)).Args;
		var sent = (SslCertificateUi)call[0]!;
		Assert.Equal(11, call[1]);
		Assert.Equal(("shop.net", "example.com,www.example.com", 4096), (sent.Hostname, sent.San, sent.CsrLength));
		Assert.Equal((true, 30), (sent.IsRenewal, sent.PreviousId));
	}
}
