using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.InstallLetsEncryptSSL;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Website SSL tabs (part 043): a Let's Encrypt certificate is installed only once its terms are agreed
/// to, for the chosen host name with the site's other names (its own and its pointers') as alternative names,
/// never the chosen one twice.</summary>
public class LetsEncryptInstallTests
{
	[Fact]
	public async Task InstallsForTheChosenNameWithTheOthersAsAlternatives_OnceAgreed()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (websites, fake) = ControllerFake.Create<IWebsiteController>((name, _) =>
			name == nameof(IWebsiteController.InstallLetsEncryptCertificate) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(websites);
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((name, _) =>
			name == nameof(IDomainController.GetWebSitePointers)
				? Task.FromResult(new[] { new DomainUi { Name = "a.com" }, new DomainUi { Name = "shop.a.com" } })
				: throw new InvalidOperationException(name)).Controller);
		var installed = 0;

		var cut = context.Render<InstallLetsEncryptSSL>(p => p
			.Add(x => x.Website, new WebsiteUi { Id = 9, HostName = "www.a.com" })
			.Add(x => x.OnSSLInstalled, () => installed++));

		var install = () => cut.Find(".website-ssl-lets-encrypt-actions button");
		Assert.Equal(["a.com", "shop.a.com"], cut.FindComponent<CheckBoxList<string>>().Instance.SelectedItems);
		Assert.True(install().HasAttribute("disabled"));

		var hostNames = cut.FindComponent<DropdownSelector<string>>();
		await cut.InvokeAsync(() => hostNames.Instance.OnItemSelected.InvokeAsync("a.com"));
		cut.Find(".website-ssl-lets-encrypt-form input[type=checkbox]").Change(true);
		Assert.False(install().HasAttribute("disabled"));
		install().Click();

		cut.WaitForAssertion(() => Assert.Equal(1, installed));
		var args = fake.Calls.Single().Args;
		Assert.Equal(9, args[0]);
		Assert.Equal("a.com", args[1]);
		Assert.Equal(["www.a.com", "shop.a.com"], (string[])args[2]!);
	}
}
