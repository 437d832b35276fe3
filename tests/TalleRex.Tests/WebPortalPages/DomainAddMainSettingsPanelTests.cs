using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Add-domain main settings (part 052): a main domain is offered a new or an existing web site only when
/// the space has the Web group, and an existing mail domain only when it has the Mail group; the instant alias and
/// DNS options always show.</summary>
public class DomainAddMainSettingsPanelTests
{
	[Theory]
	[InlineData(ResourceGroupsUi.Web, 4)]
	[InlineData(ResourceGroupsUi.Mail, 3)]
	public async Task TheSpacesGroupsDecideTheOptions(ResourceGroupsUi group, int options)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((_, _) => Task.FromResult(Array.Empty<DomainUi>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IWebsiteController>((_, _) => Task.FromResult(Array.Empty<WebsiteUi>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMailController>((_, _) => Task.FromResult(Array.Empty<MailDomainUi>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(true)).Controller);

		var cut = context.Render<MainSettingsPanel>(p => p
			.Add(x => x.Model, new AddDomainModel { DomainType = DomainType.MainDomain })
			.Add(x => x.User, new AuthUser())
			.Add(x => x.PackageContext, new PackageContextUi { Groups = [group] })
			.Add(x => x.PackageId, 7));

		cut.WaitForAssertion(() => Assert.Equal(options, cut.FindAll("div.da-option").Count));
	}
}
