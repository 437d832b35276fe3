using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Cloudflare DNS service settings (053): a stored API token is kept by default, so the save sends it
/// blank with its keep flag set; turning "use existing" off and typing a token sends the new token with the flag
/// cleared.</summary>
public class CloudflareDnsSettingsTests
{
	[Fact]
	public async Task AStoredTokenIsKept_UntilANewOneIsTyped()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string>
			{
				["apitoken"] = "", ["apitoken.useexisting"] = "True", ["accountid"] = "acc-1"
			}),
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<CloudflareDnsSettings>(p => p.Add(x => x.ServiceId, 8));
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "acc-1"));
		Assert.Empty(cut.FindAll("input[type=password]"));

		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));
		var kept = Saved(fake, 0);
		Assert.Equal(("", "True", "acc-1"), (kept["apitoken"], kept["apitoken.useexisting"], kept["accountid"]));

		await cut.Find("input[type=checkbox]").ChangeAsync(new() { Value = false });
		await cut.Find("input[type=password]").ChangeAsync(new() { Value = "tok-2" });
		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));
		var replaced = Saved(fake, 1);
		Assert.Equal(("tok-2", "False"), (replaced["apitoken"], replaced["apitoken.useexisting"]));
	}

	private static Dictionary<string, string> Saved(ControllerFake fake, int index)
	{
		var save = fake.Calls.Where(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).ElementAt(index);
		Assert.Equal(8, save.Args[0]);
		return (Dictionary<string, string>)save.Args[1]!;
	}
}
