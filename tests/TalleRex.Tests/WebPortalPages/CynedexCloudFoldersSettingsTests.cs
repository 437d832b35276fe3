using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The cloud folders service settings (016, service settings components): a users domain typed as an address
/// is saved as its host name only.</summary>
public class CynedexCloudFoldersSettingsTests
{
	[Fact]
	public async Task AUsersDomainGivenAsAnAddress_IsSavedAsItsHost()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string>
			{
				["usersdomain"] = "corp.example.com",
				["cloudfoldergroup"] = "CloudFolderUsers"
			}),
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<CynedexCloudFoldersSettings>(p => p.Add(x => x.ServiceId, 3));
		var domain = cut.WaitForElement("input[value='corp.example.com']");
		domain.Change("https://files.example.org/share/");

		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));

		var saved = (Dictionary<string, string>)fake.Calls.Single(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).Args[1]!;
		Assert.Equal("files.example.org", saved["usersdomain"]);
		Assert.Equal("CloudFolderUsers", saved["cloudfoldergroup"]);
	}
}
