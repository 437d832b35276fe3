using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The SmarterMail 6 settings of a mail domain (part 073): for a "Pro" licence an administrator sees no sharing
/// or throttling sections, and the domain is saved with the sharing and throttling values it had, not blanked.</summary>
public class MailDomainSmarterMailControlTests
{
	[Fact]
	public async Task AProLicenceHidesSharingAndThrottling_YetKeepsTheirValues()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IMailController>((name, _) => name switch
		{
			nameof(IMailController.GetMailForwardings) => Task.FromResult(Array.Empty<MailAliasUi>()),
			nameof(IMailController.GetMailAccounts) => Task.FromResult(Array.Empty<MailAccountUi>()),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { Role = UserRoleUi.Administrator })).Controller);
		var cut = context.Render<SmarterMail60>();

		var bound = new MailDomainUi { Name = "mail.test", PackageId = 2, LicenseType = "Pro", SharedCalendars = true, MessagesPerHour = 50, MessagesPerHourEnabled = true };
		await cut.InvokeAsync(() => cut.Instance.BindDomain(bound));
		cut.WaitForAssertion(() => Assert.Contains("Limits", cut.Markup));
		Assert.DoesNotContain("SharedCalendars", cut.Markup);
		Assert.DoesNotContain("Throttling", cut.Markup);

		var saved = new MailDomainUi();
		await cut.InvokeAsync(() => cut.Instance.SaveDomain(saved));

		Assert.True(saved.SharedCalendars);
		Assert.Equal<(int?, bool?)>((50, true), (saved.MessagesPerHour, saved.MessagesPerHourEnabled));
	}

	[Fact]
	public async Task ASmarterMail10DomainBoundWhileThePageRenders_ShowsItsSettings()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IMailController>((name, _) => name switch
		{
			nameof(IMailController.GetMailForwardings) => Task.FromResult(Array.Empty<MailAliasUi>()),
			nameof(IMailController.GetMailAccounts) => Task.FromResult(Array.Empty<MailAccountUi>()),
			nameof(IMailController.GetDkimCert) => Task.FromResult(""),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { Role = UserRoleUi.Administrator })).Controller);
		var cut = context.Render<BindsOnNewParameters>();

		cut.Render(p => p.Add(x => x.MailDomain, new MailDomainUi { Name = "mail.test", PackageId = 2 }));

		cut.WaitForAssertion(() => Assert.Contains("Limits", cut.Markup));
	}

	/// <summary>Binds the domain from its own parameters, that is while a render is in progress.</summary>
	private sealed class BindsOnNewParameters : ComponentBase
	{
		private SmarterMail100 _control = null!;

		[Parameter] public MailDomainUi? MailDomain { get; set; }

		protected override Task OnParametersSetAsync() => MailDomain is null ? Task.CompletedTask : _control.BindDomain(MailDomain);

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<SmarterMail100>(0);
			builder.AddComponentReferenceCapture(1, c => _control = (SmarterMail100)c);
			builder.CloseComponent();
		}
	}
}
