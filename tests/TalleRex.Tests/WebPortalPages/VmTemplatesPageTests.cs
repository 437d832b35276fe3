using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TemplatesIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachinesTemplates.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>VM templates list (part 016): each template links to its edit page, and the search offers the name column
/// that the page marks Filterable.</summary>
public class VmTemplatesPageTests
{
	[Fact]
	public async Task ListsTemplatesWithEditLinks_AndSearchesByName()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		var (controller, _) = ControllerFake.Create<IVirtualMachinesController>((name, _) =>
			name == nameof(IVirtualMachinesController.GetVmTemplates)
				? Task.FromResult(new[] { new VirtualMachineTemplateRow { Id = 4, Name = "ubuntu" }, new VirtualMachineTemplateRow { Id = 7, Name = "windows" } })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);

		var cut = context.Render<TemplatesIndex>();
		cut.WaitForAssertion(() => Assert.Contains("windows", cut.Markup));
		Assert.Contains(cut.FindAll("a"), a => a.TextContent.Trim() == "ubuntu" && (a.GetAttribute("href") ?? "").Contains("id=4"));

		Assert.Equal(["Name"], cut.FindComponent<ToolBar>().Instance.SearchableColumns.Keys);
	}
}
