using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The new RDS collection dialog (053): once an Azure service is chosen, only that service's free servers
/// are offered and the servers picked before are dropped, so the collection is created from that service's servers.</summary>
public class CreateRdsCollectionModalTests
{
	[Fact]
	public async Task ChoosingAService_OffersOnlyItsServers_AndDropsThePickedOnes()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (rds, fake) = ControllerFake.Create<IRdsController>((name, _) => name switch
		{
			nameof(IRdsController.GetAzureServicesByItemId) => Task.FromResult(new[] { new ServiceInfoUi { ServiceId = 5, ServiceName = "west" }, new ServiceInfoUi { ServiceId = 6, ServiceName = "east" } }),
			nameof(IRdsController.GetOrganizationFreeRdsServers) => Task.FromResult(new[]
			{
				new RdsServerUi { Id = 1, Name = "rds-1", AzureServiceId = 5 },
				new RdsServerUi { Id = 2, Name = "rds-2", AzureServiceId = 6 },
				new RdsServerUi { Id = 3, Name = "rds-3", AzureServiceId = 5 },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rds);
		var cut = context.Render<CreateCollectionModalDialog>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2));
		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		IRenderedComponent<DropdownSelector<int>> Servers() => cut.FindComponent<DropdownSelector<int>>();
		Assert.Equal([1, 2, 3], Servers().Instance.Items.Select(i => i.Key));

		await cut.InvokeAsync(() => Servers().Instance.OnItemsSelected.InvokeAsync([2]));
		await cut.InvokeAsync(() => cut.FindComponent<DropdownSelector<int?>>().Instance.OnItemSelected.InvokeAsync(5));

		Assert.Equal([1, 3], Servers().Instance.Items.Select(i => i.Key));
		Assert.Empty(Servers().Instance.SelectedValues);
		Assert.Equal(4, (int)fake.Calls.Single(c => c.Name == nameof(IRdsController.GetOrganizationFreeRdsServers)).Args[0]!);
	}
}
