using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebsitePointers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Website pointers (part 043): the add page offers the space's domains that are not pointers
/// themselves, by name, and with SSL ticked adds the new host name to the site's Let's Encrypt certificate
/// after the pointer is made.</summary>
public class WebsitePointerAddPageTests
{
	[Fact]
	public async Task OffersRealDomainsOnly_AndAddsTheNewNameToTheCertificate()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var certificate = new SslCertificateUi { Installed = true, IsLetsEncryptCertificate = true, San = "shop.example.com" };
		var (websites, fake) = ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.GetHostNameFromSettings) => Task.FromResult<string?>("www"),
			nameof(IWebsiteController.GetCertificatesForSite) => Task.FromResult(new[] { new SslCertificateUi { Installed = false, IsLetsEncryptCertificate = false }, certificate }),
			nameof(IWebsiteController.AddWebsitePointer) or nameof(IWebsiteController.RenewLetsEncryptCertificate) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(websites);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) =>
			name == nameof(IDomainController.GetMyDomains)
				? Task.FromResult(new[] { new DomainUi { Id = 2, Name = "b.com" }, new DomainUi { Id = 3, Name = "a.net", IsDomainPointer = true }, new DomainUi { Id = 1, Name = "a.com" } })
				: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserId = 5 })).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?packageId=4&id=9");
		var cut = context.Render<Add>();
		cut.WaitForAssertion(() => cut.Find("form"));

		var domains = cut.FindComponent<DropdownSelector<int>>();
		Assert.Equal([1, 2], domains.Instance.Items.Select(i => i.Key));
		await cut.InvokeAsync(() => domains.Instance.SelectedValueChanged.InvokeAsync(2));
		cut.Find(".website-pointer-add-ssl input[type=checkbox]").Change(true);
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IWebsiteController.RenewLetsEncryptCertificate)));
		var pointer = (WebsitePointerAddSettingsUi)fake.Calls.Single(c => c.Name == nameof(IWebsiteController.AddWebsitePointer)).Args[0]!;
		Assert.Equal((9, 2, "www"), (pointer.WebsiteId, pointer.DomainId, pointer.HostName));
		Assert.Equal("shop.example.com,www.b.com", certificate.San);
	}
}
