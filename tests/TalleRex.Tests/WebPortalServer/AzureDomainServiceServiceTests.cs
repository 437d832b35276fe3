using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Creating the domain service sends the new or the chosen resource group, network and subnet, marks
/// the creation pending only once the task started, and refuses a second one while it is pending.
/// </summary>
public class AzureDomainServiceServiceTests
{
	[Fact]
	public async Task The_create_sends_the_new_or_chosen_names_marks_it_pending_after_a_start_and_refuses_while_pending()
	{
		var settings = new OrganizationO365Settings { OrganizationAzureSettings = new OrganizationAzureSettings() };
		var fakes = new OrganizationServiceFakes().On("GetOrganizationO365Settings", settings).On("RunAzureADDomainServiceCreateTask", -1);
		var service = new AzureDomainServiceService(fakes.Provider, new CacheService(new MemoryCache(new MemoryCacheOptions())), new Keys<AzureDomainServiceService>());

		// A task that failed to start leaves nothing pending.
		await Assert.ThrowsAsync<ApiException>(() => service.CreateDomainService(1, new AzureDomainServiceModel { ResourceGroupName = "westeurope:rg1" }));
		Assert.False(settings.OrganizationAzureSettings.DomainServiceCreatePending);

		fakes.On("RunAzureADDomainServiceCreateTask", 0);
		fakes.Calls.Clear();
		var model = await service.CreateDomainService(1, new AzureDomainServiceModel
		{
			ResourceGroupName = "-EMPTY-:CreateNewResourceGroup", ResourceGroupNameNew = "OrgAaddsRg",
			VirtualNetwork = "NewVirtualNetwork", VirtualNetworkNameNew = "vnet-new", Subnet = "existing-subnet", SubnetNameNew = "unused"
		});

		// The create-new entries send the typed names; a chosen subnet is sent as it is.
		var args = fakes.ArgsOf("RunAzureADDomainServiceCreateTask");
		Assert.Equal(("OrgAaddsRg", "vnet-new", "existing-subnet"), ((string)args[3], (string)args[4], (string)args[6]));

		// The started task is saved as pending and hides the controls; a second create is refused.
		Assert.True(((OrganizationO365Settings)fakes.ArgsOf("UpdateOrganizationO365Settings")[1]).OrganizationAzureSettings.DomainServiceCreatePending);
		Assert.True(model.DomainServicePendingVisible);
		Assert.False(model.DomainServiceControlsVisible);
		Assert.StartsWith("ProcessAlreadyRunning", (await Assert.ThrowsAsync<ApiException>(() => service.CreateDomainService(1, new AzureDomainServiceModel { ResourceGroupName = "westeurope:rg1" }))).Message);

		// A chosen group is sent by its name without the location.
		settings.OrganizationAzureSettings.DomainServiceCreatePending = false;
		fakes.Calls.Clear();
		await service.CreateDomainService(1, new AzureDomainServiceModel { ResourceGroupName = "westeurope:rg1", VirtualNetwork = "vnet-old", Subnet = "NewSubnet", SubnetNameNew = "sub-new" });
		args = fakes.ArgsOf("RunAzureADDomainServiceCreateTask");
		Assert.Equal(("rg1", "vnet-old", "sub-new"), ((string)args[3], (string)args[4], (string)args[6]));
	}
}
