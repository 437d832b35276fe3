using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An organization's ManageEngine-to-ConnectWise value mappings (014): the table lists the organization's
/// mappings with both values.</summary>
public class ManageEngineConnectWiseMappingTests
{
	[Fact]
	public async Task TheTable_ListsTheOrganizationsMappings()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IManageEngineSdpController>((name, _) => name switch
		{
			nameof(IManageEngineSdpController.GetManageEngineSdpConnectWiseMapping) => Task.FromResult<IEnumerable<ManageEngineSdpConnectWiseMappingUi>>(
			[
				new() { Id = 1, ItemId = 4, MappingType = ManageEngineSdpMappingType.ManageEngineSdpToConnectWise, FieldType = ManageEngineSdpMappingFieldType.Status, ManageEngineValue = "Open", CwValue = "New (portal)" },
			]),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<ManageEngineSdpConnectWiseMapping>(p => p.Add(x => x.OrgItemId, 4));

		cut.WaitForAssertion(() => Assert.Contains("New (portal)", cut.Markup));
		Assert.Contains("Open", cut.Markup);
		Assert.Equal([4], fake.Calls.Single().Args);
	}
}
