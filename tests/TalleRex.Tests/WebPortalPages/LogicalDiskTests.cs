using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's logical disk card (053): for a BitLocker disk the card asks whether the device's recovery key for
/// that drive is stored and shows the answer; a disk without BitLocker asks nothing.</summary>
public class LogicalDiskTests
{
	[Theory]
	[InlineData(true, "status-chip--danger")]
	[InlineData(false, null)]
	public async Task ABitLockerDisk_ShowsWhetherItsKeyIsStored(bool bitLocker, string? keyChip)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (passwords, fake) = ControllerFake.Create<IDocPasswordsController>((name, _) =>
			name == nameof(IDocPasswordsController.IsBitLockerKeySaved) ? Task.FromResult(false) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(passwords);
		var device = Guid.Parse("6f1c2d3e-0000-4000-8000-00000000abcd");
		var disk = new DiskLogical { Caption = "D:", DeviceId = "D:", IsBitlockerEnabled = bitLocker };

		var cut = context.Render<LogicalDisk>(p => p.Add(x => x.Disk, disk).Add(x => x.DeviceGuid, device));

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".agent-info-row")));
		var keyRow = cut.FindAll(".agent-info-row").SingleOrDefault(r => r.QuerySelector(".agent-info-label")!.TextContent.Trim() == nameof(DiskLogical.IsBitLockerKeySaved));
		Assert.Equal(keyChip, keyRow?.QuerySelector(".status-chip")!.ClassList.Single(c => c.StartsWith("status-chip--")));
		Assert.Equal(bitLocker ? new object?[] { device, "D:" } : null, fake.Calls.SingleOrDefault().Args);
	}
}
