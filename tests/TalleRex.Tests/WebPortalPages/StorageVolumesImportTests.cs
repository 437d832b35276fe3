using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using VolumesIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.StorageVolumes.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Storage volumes (016), the import dialog: it offers the fixed volumes of the first service whose label no
/// registered volume already has (in any case), and imports the ticked ones into that service.</summary>
public class StorageVolumesImportTests
{
	[Fact]
	public async Task ImportOffersOnlyUnregisteredFixedVolumes_AndSendsTheTickedOnes()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		var (volumes, fake) = ControllerFake.Create<IStorageSpaceVolumesController>((name, _) => name switch
		{
			nameof(IStorageSpaceVolumesController.GetStorageVolumePaged) => Task.FromResult(new TablePagedDataUi<StorageVolumeUi> { Total = 1, Data = [new StorageVolumeUi { Id = 1, Name = "DATA" }] }),
			nameof(IStorageSpaceVolumesController.GetStorageVolumesSupportedServices) => Task.FromResult(new[] { new ServiceInfoUi { ServiceId = 3, ServiceName = "S2D cluster" } }),
			nameof(IStorageSpaceVolumesController.GetStorageVolumeForImport) => Task.FromResult(new[]
			{
				new VolumeUi { FileSystemLabel = "data", DriveLetter = "D", DriveType = VolumeDriveType.Fixed },
				new VolumeUi { FileSystemLabel = "Backup", DriveLetter = "E", DriveType = VolumeDriveType.Fixed },
				new VolumeUi { FileSystemLabel = "Stick", DriveLetter = "F", DriveType = (VolumeDriveType)2 }
			}),
			nameof(IStorageSpaceVolumesController.ImportStorageVolumes) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(volumes);

		var cut = context.Render<VolumesIndex>();
		cut.WaitForAssertion(() => Assert.Contains("DATA", cut.Markup));
		await cut.FindAll("a, button").First(b => b.TextContent.Trim() == "ImportVolumeButton").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains("Backup", cut.Markup));
		Assert.Equal(3, Assert.Single(fake.Calls, c => c.Name == nameof(IStorageSpaceVolumesController.GetStorageVolumeForImport)).Args[0]);
		var offered = cut.FindAll(".modal tbody tr");
		Assert.Equal(["Backup"], offered.Select(r => r.QuerySelector("td:nth-last-child(2)")!.TextContent.Trim()));
		await offered[0].QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll(".modal button").First(b => b.TextContent.Trim() == "Import").ClickAsync(new());

		var import = Assert.Single(fake.Calls, c => c.Name == nameof(IStorageSpaceVolumesController.ImportStorageVolumes));
		Assert.Equal(3, import.Args[0]);
		Assert.Equal(["Backup"], ((VolumeUi[])import.Args[1]!).Select(v => v.FileSystemLabel));
	}

	[Fact]
	public async Task ImportWithNoSupportedService_ShowsTheTable_NotAnEndlessSpinner()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		var (volumes, fake) = ControllerFake.Create<IStorageSpaceVolumesController>((name, _) => name switch
		{
			nameof(IStorageSpaceVolumesController.GetStorageVolumePaged) => Task.FromResult(new TablePagedDataUi<StorageVolumeUi> { Total = 1, Data = [new StorageVolumeUi { Id = 1, Name = "DATA" }] }),
			nameof(IStorageSpaceVolumesController.GetStorageVolumesSupportedServices) => Task.FromResult(Array.Empty<ServiceInfoUi>()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(volumes);

		var cut = context.Render<VolumesIndex>();
		cut.WaitForAssertion(() => Assert.Contains("DATA", cut.Markup));
		await cut.FindAll("a, button").First(b => b.TextContent.Trim() == "ImportVolumeButton").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<SimpleTable<VolumeUi>>()));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IStorageSpaceVolumesController.GetStorageVolumeForImport));
	}
}
