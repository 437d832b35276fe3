using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Components.DataTable.Models;
using TalleRex.Core.WebPortal.Dto.Demo;
using TalleRex.Core.WebPortal.Server.Controllers.Shared;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>Cells rendered on the server: only a component is rendered, so a type that is none gives no markup.</summary>
public class ComponentRenderControllerTests
{
	[Fact]
	public async Task A_type_that_is_no_component_renders_nothing()
	{
		var controller = new ComponentRenderController(new OrganizationServiceFakes().Provider, null!, new ComponentRenderService(new HttpContextAccessor()));

		var html = await controller.Render(new ComponentRenderOptions
		{
			ComponentType = typeof(Person).AssemblyQualifiedName,
			ModelType = typeof(Person).AssemblyQualifiedName,
			Parameters = new() { ["Model"] = "{\"Name\":\"Ann\"}" },
		});

		Assert.Equal(string.Empty, html);
	}
}
