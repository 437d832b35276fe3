using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft 365 service health page (part 044): services with issues are listed first, then the healthy
/// ones, each group by service name.</summary>
public class ServiceHealthPageTests
{
	[Fact]
	public async Task ServicesWithIssues_LeadTheList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var health = new[]
		{
			new ServiceHealthUi { Service = "Teams" },
			new ServiceHealthUi { Service = "SharePoint", Issues = [new ServiceHealthIssueUi { ClassificationType = ServiceHealthClassificationType.Incident }] },
			new ServiceHealthUi { Service = "Exchange" },
		};
		var (proxy, fake) = ControllerFake.Create<IServiceHealthController>((name, _) => name switch
		{
			nameof(IServiceHealthController.GetHealthOverviews) => Task.FromResult(health),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(proxy);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/microsoft-365/service-health?orgItemId=9");

		var cut = context.Render<ServiceHealthPage>();

		cut.WaitForAssertion(() => Assert.Equal(["Service", "SharePoint", "Exchange", "Teams"],
			cut.FindAll(".col-sm-6.font-weight-bold").Select(e => e.TextContent.Trim())));
		Assert.Equal(9, (int)Assert.Single(fake.Calls).Args[0]!);
	}
}
