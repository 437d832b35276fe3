using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.AzureGdap;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Azure GDAP (016), the delegated admin relationships page: it first asks for the active relationships
/// created in the control panel, offers termination only for an active or pending relationship, and a confirmed
/// termination asks the server to terminate that relationship.</summary>
public class DelegatedAdminRelationshipsTests
{
	[Fact]
	public async Task OnlyAnActiveRelationshipOffersTermination_WhichIsSentForIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (relationships, fake) = ControllerFake.Create<IDelegatedAdminRelationshipsController>((name, _) => name switch
		{
			nameof(IDelegatedAdminRelationshipsController.GetDelegatedAdminRelationships) => Task.FromResult(new DelegatedAdminRelationshipUi[]
			{
				new() { Id = "rel-1", DisplayName = "Contoso GDAP", Status = DelegatedAdminRelationshipStatus.Active },
				new() { Id = "rel-2", DisplayName = "Fabrikam GDAP", Status = DelegatedAdminRelationshipStatus.Expired }
			}),
			nameof(IDelegatedAdminRelationshipsController.CheckPolicyMatch) => Task.FromResult(true),
			nameof(IDelegatedAdminRelationshipsController.CreateAdminRelationshipTerminateRequest) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(relationships);

		var cut = context.Render<DelegatedAdminRelationships>();
		cut.WaitForAssertion(() => Assert.Contains("Fabrikam GDAP", cut.Markup));
		Assert.Equal([true, false, true], fake.Calls.First(c => c.Name == nameof(IDelegatedAdminRelationshipsController.GetDelegatedAdminRelationships)).Args);
		AngleSharp.Dom.IElement Row(string name) => cut.FindAll("tr").First(r => r.TextContent.Contains(name));
		Assert.Null(Row("Fabrikam GDAP").QuerySelector("a[title=TerminateRelationship]"));

		await Row("Contoso GDAP").QuerySelector("a[title=TerminateRelationship]")!.ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(["rel-1"], Assert.Single(fake.Calls, c => c.Name == nameof(IDelegatedAdminRelationshipsController.CreateAdminRelationshipTerminateRequest)).Args));
	}
}
