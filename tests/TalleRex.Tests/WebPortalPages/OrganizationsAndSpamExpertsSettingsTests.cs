using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organizations and SpamExperts service settings (016), which no provider of this tree answers: an unset
/// user name format, scheme, report frequency, journal language and format are saved as the editors' defaults, under the
/// keys that the providers read, and the organization's shadow groups are saved with them.</summary>
public class OrganizationsAndSpamExpertsSettingsTests
{
	[Fact]
	public async Task Unset_choices_are_saved_as_the_editors_defaults()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string> { ["rootou"] = "OU=Hosting", ["url"] = "spam.example.test", ["user"] = "admin" }),
			nameof(IServiceController.GetServicePamShadowGroups) => Task.FromResult(new List<ServicePamShadowGroupEntryUi>()),
			nameof(IServiceController.UpdateServicePamShadowGroups) => Task.CompletedTask,
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var organizations = context.Render<OrganizationsSettings>(p => p.Add(x => x.ServiceId, 4));
		organizations.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IServiceController.GetServicePamShadowGroups)));
		Assert.True(await organizations.InvokeAsync(() => organizations.Instance.UpdateSettings()));
		Assert.Contains(fake.Calls, c => c.Name == nameof(IServiceController.UpdateServicePamShadowGroups) && (int)c.Args[0]! == 4);
		Assert.Equal("1", Saved(fake, 0)["usernameformat"]);

		var spamExperts = context.Render<SpamExpertsSettings>(p => p.Add(x => x.ServiceId, 5));
		spamExperts.WaitForAssertion(() => Assert.Contains(spamExperts.FindAll("input"), i => i.GetAttribute("value") == "spam.example.test"));
		Assert.True(await spamExperts.InvokeAsync(() => spamExperts.Instance.UpdateSettings()));
		var saved = Saved(fake, 1);
		Assert.Equal(("https", "7", "En", "Pdf", "admin"), (saved["schema"], saved["frequency"], saved["language"], saved["format"], saved["user"]));
	}

	[Fact]
	public async Task A_shadow_group_edited_but_not_confirmed_is_saved_unchanged()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string> { ["rootou"] = "OU=Hosting", ["privilegedaccessmanagementenabled"] = "True" }),
			nameof(IServiceController.GetServicePamShadowGroups) => Task.FromResult(new List<ServicePamShadowGroupEntryUi> { new() { Id = 1, ServiceId = 4, DisplayName = "Admins", ShadowGroup = "CN=Admins" } }),
			nameof(IServiceController.UpdateServicePamShadowGroups) => Task.CompletedTask,
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<OrganizationsSettings>(p => p.Add(x => x.ServiceId, 4));
		cut.WaitForAssertion(() => Assert.Contains("CN=Admins", cut.Markup));
		await cut.Find("a[title=Edit]").ClickAsync(new());
		cut.WaitForElement(".modal input[value=Admins]").Change("Operators");

		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));
		var sent = (List<ServicePamShadowGroupEntryUi>)fake.Calls.Single(c => c.Name == nameof(IServiceController.UpdateServicePamShadowGroups)).Args[1]!;
		Assert.Equal("Admins", Assert.Single(sent).DisplayName);
	}

	private static Dictionary<string, string> Saved(ControllerFake fake, int index) =>
		(Dictionary<string, string>)fake.Calls.Where(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).ElementAt(index).Args[1]!;
}
