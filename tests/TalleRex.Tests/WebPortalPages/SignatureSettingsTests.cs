using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization's signature settings (part 065): no default signature reads as "none" (0), and making a
/// signature the default from the list saves it at once as the reply or the new-mail default, the other kept.</summary>
public class SignatureSettingsTests
{
	[Fact]
	public async Task ADefaultChosenFromTheListIsSavedForReplyOrNewMail()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<MailboxSignatureSelector>();
		var saved = new List<(int OrgItemId, int? SignatureId, int? ReplySignatureId, bool UpdateAll)>();
		var (controller, _) = ControllerFake.Create<IOrganizationSignatureController>((name, args) => name switch
		{
			nameof(IOrganizationSignatureController.GetEmailSignatureSettings) => Task.FromResult(new EmailSignatureSettingsUi { SignatureId = null, ReplySignatureId = 2 }),
			nameof(IOrganizationSignatureController.UpdateOrganizationSignatureSettings) => Save(args),
			_ => throw new InvalidOperationException(name)
		});
		Task Save(object?[] args)
		{
			var settings = (EmailSignatureSettingsUi)args[1]!;
			saved.Add(((int)args[0]!, settings.SignatureId, settings.ReplySignatureId, (bool)args[2]!));
			return Task.CompletedTask;
		}
		context.Services.AddSingleton(controller);
		var actions = context.Render<BackgroundActions>().Instance;
		EmailSignatureSettingsUi? loaded = null;

		var cut = context.Render<SignatureSettings>(p => p.AddCascadingValue(actions).Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2)
			.Add(x => x.SettingsLoaded, (EmailSignatureSettingsUi value) => loaded = value));
		cut.WaitForAssertion(() => Assert.NotNull(loaded));
		Assert.Equal(0, loaded!.SignatureId);

		await cut.InvokeAsync(() => cut.Instance.SetDefaultClicked(5, true));
		await cut.InvokeAsync(() => cut.Instance.SetDefaultClicked(6, false));

		Assert.Equal([(4, 0, 5, false), (4, 6, 5, false)], saved);
	}
}
