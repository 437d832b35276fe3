using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft Online services settings (016, service settings components): having no settings of their
/// own, they lead to the Azure policy of the account named in the page's address, keeping this page in the history.</summary>
public class MicrosoftOnlineServicesSettingsTests
{
	[Fact]
	public async Task TheButtonOpensTheAzurePolicyOfTheAccountInTheAddress()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IServiceController>((name, _) => name == nameof(IServiceController.GetServiceSettings)
			? Task.FromResult(new Dictionary<string, string>())
			: throw new InvalidOperationException(name)).Controller);
		var navigation = context.Services.GetRequiredService<Bunit.TestDoubles.BunitNavigationManager>();
		navigation.NavigateTo("servers/editservice?userId=4&serviceId=8");

		var cut = context.Render<MicrosoftOnlineServicesSettings>(p => p.Add(x => x.ServiceId, 8));
		cut.WaitForElement("button").Click();

		var uri = new Uri(navigation.Uri);
		Assert.Equal("/settings/policies/edit", uri.AbsolutePath, ignoreCase: true);
		Assert.Contains("userId=4", uri.Query);
		Assert.Contains("=SettingsAzurePolicy", uri.Query);
		Assert.Contains("=AzurePolicy", uri.Query);
		Assert.False(navigation.History.First().Options.ReplaceHistoryEntry);
	}
}
