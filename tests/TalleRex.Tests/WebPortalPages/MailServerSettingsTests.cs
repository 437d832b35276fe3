using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The mail server settings (016, SmarterMail and hMailServer): a SmarterMail100 service's editor saves the
/// URL, admin login and password that the SmarterMail100 provider reads.</summary>
public class MailServerSettingsTests
{
	[Fact]
	public async Task ASmarterMail100ServiceSavesItsUrlLoginAndPassword()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<SelectIPAddress>();
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string> { ["serviceurl"] = "http://old.test" }),
			nameof(IServiceController.GetEmailSecurityRoutes) => Task.FromResult(new Dictionary<int, string>()),
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);
		Assert.Equal(typeof(MailServerSettings), ServiceSettingsComponentsHelper.GetProvider("SmarterMail100"));

		var cut = context.Render<MailServerSettings>(p => p.Add(x => x.ServiceId, 6).Add(x => x.ProviderEditorControl, "SmarterMail100"));
		await cut.WaitForElement("input[value='http://old.test']").ChangeAsync(new() { Value = "http://mail.test" });
		await cut.FindAll("input[type=text]")[^1].ChangeAsync(new() { Value = "admin" });
		await cut.Find("input[type=password]").ChangeAsync(new() { Value = "secret-1" });

		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));
		var saved = (Dictionary<string, string>)fake.Calls.Single(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).Args[1]!;
		Assert.Equal(("http://mail.test", "admin", "secret-1"), (saved["serviceurl"], saved["adminusername"], saved["adminpassword"]));
	}
}
