using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The server info dialog of an RDS collection's servers (053): it asks for the server by name, server and
/// Azure service, names a drive without a volume name as a local disk, and shows the first network adapter only; a
/// failed request shows its error.</summary>
public class RdsServerInfoModalDialogTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task TheServersDrivesAndFirstAdapterAreShown_OrTheError(bool refused)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IRdsController>((name, _) => name != nameof(IRdsController.GetRdsServerInfo) ? throw new InvalidOperationException(name)
			: refused ? Task.FromException<RdsServerInfoUi?>(new InvalidOperationException("unreachable"))
			: Task.FromResult<RdsServerInfoUi?>(new RdsServerInfoUi
			{
				Drives = [new RdsServerDriveInfoUi { DeviceId = "C:", VolumeName = " ", SizeMb = 100, FreeSpaceMb = 40 }],
				NetworkAdapters = [new RdsNetworkAdapterInfoUi { IpAddress = "10.0.0.5" }, new RdsNetworkAdapterInfoUi { IpAddress = "10.0.0.6" }],
			}));
		context.Services.AddSingleton(controller);

		var cut = context.Render<ServerInfoModalDialog>();
		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new RdsServerUi { FqdName = "rds1.contoso.test", ServerId = 7, AzureServiceId = 3 }));

		Assert.Equal(new object?[] { null, "rds1.contoso.test", 7, 3 }, Assert.Single(fake.Calls).Args);
		Assert.Empty(cut.FindAll(".sim-loading"));
		Assert.Equal(refused, context.JSInterop.Invocations.Any(i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error"));
		if (!refused)
		{
			Assert.Contains(cut.FindAll(".sim-label"), l => l.TextContent == "Label_LocalDisk (C:)");
			Assert.Contains(cut.FindAll(".sim-value"), v => v.TextContent == "10.0.0.5");
			Assert.DoesNotContain(cut.FindAll(".sim-value"), v => v.TextContent == "10.0.0.6");
		}
	}
}
