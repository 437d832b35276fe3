using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The MySQL service settings (016, SqlSettings): the edit-service page finds the editor by the provider's
/// editor name, and a typed root login and password are saved under the keys the MySQL provider reads, with an unset
/// browse method saved as POST, as the Enterprise Server reads a missing one.</summary>
public class MySqlSettingsTests
{
	[Fact]
	public async Task Typed_root_login_is_saved_with_the_default_browse_method()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string> { ["internaladdress"] = "127.0.0.1" }),
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		Assert.Equal(typeof(SqlSettings), ServiceSettingsComponentsHelper.GetProvider("MySQL"));
		var cut = context.Render<SqlSettings>(p => p.Add(x => x.ServiceId, 6));
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "127.0.0.1"));
		await cut.FindAll("input[type=text]")[4].ChangeAsync(new() { Value = "tallerex" });
		await cut.Find("input[type=password]").ChangeAsync(new() { Value = "tallerex-mysql" });

		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));
		var saved = (Dictionary<string, string>)fake.Calls.Single(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).Args[1]!;
		Assert.Equal(("127.0.0.1", "tallerex", "tallerex-mysql", "POST"), (saved["internaladdress"], saved["rootlogin"], saved["rootpassword"], saved["browsemethod"]));
	}
}
