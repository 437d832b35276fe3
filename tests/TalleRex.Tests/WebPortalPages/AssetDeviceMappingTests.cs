using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.DeviceMapping.Components;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The asset manager's device mapping (053): each property of the mapped asset type takes its saved
/// device property, and saving sends only the properties that have one.</summary>
public class AssetDeviceMappingTests
{
	[Fact]
	public async Task Saving_SendsOnlyThePropertiesThatAreMapped()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var serial = new AssetManagerAssetTypePropertyUi { Id = 10, Name = "Serial", Order = 1 };
		var colour = new AssetManagerAssetTypePropertyUi { Id = 11, Name = "Colour", Order = 0 };
		var mapping = new AssetManagerDeviceMappingUi
		{
			AssetTypeId = 3,
			AssetManagerDeviceMappingProperty = [new AssetManagerDeviceMappingPropertyUi { AssetTypePropertyId = 10, DeviceInfoProperty = "SerialNumber" }]
		};
		var (types, fake) = ControllerFake.Create<IAssetManagerAssetTypesController>((name, _) => name switch
		{
			nameof(IAssetManagerAssetTypesController.GetAssetManagerDeviceMapping) => Task.FromResult<AssetManagerDeviceMappingUi?>(mapping),
			nameof(IAssetManagerAssetTypesController.GetAssetTypes) => Task.FromResult(new[] { new AssetManagerAssetTypeUi { Id = 3, Name = "Laptop", Properties = [serial, colour] } }),
			nameof(IAssetManagerAssetTypesController.SetAssetManagerDeviceMapping) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(types);
		context.ComponentFactories.AddStub<AssetTypeSelector>();
		context.ComponentFactories.AddStub<DevicePropertySelector>();

		var cut = context.Render<AssetDeviceMapping>(p => p.Add(x => x.DeviceType, default(DeviceTypeUi)));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		await cut.FindAll("button").Single(b => b.TextContent.Contains("SaveChanges")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAssetManagerAssetTypesController.SetAssetManagerDeviceMapping)));
		var sent = (AssetManagerDeviceMappingUi)fake.Calls.Single(c => c.Name == nameof(IAssetManagerAssetTypesController.SetAssetManagerDeviceMapping)).Args[0]!;
		var row = Assert.Single(sent.AssetManagerDeviceMappingProperty);
		Assert.Equal((10, "SerialNumber"), (row.AssetTypePropertyId, row.DeviceInfoProperty));
	}
}
