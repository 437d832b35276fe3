using System.Linq.Expressions;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.AzureGdap;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Azure GDAP (004), the tenant's admin relationships page: its table asks for the organization's
/// relationships and draws each one's name and status in their columns.</summary>
public class TenantAdminRelationshipsTests
{
	/// <summary>The client's proxy is also cancellable; the row cells check policy and assignments through that side.</summary>
	public interface ICancellableRelationships : IDelegatedAdminRelationshipsController, ICancellableProxy<IDelegatedAdminRelationshipsController>;

	[Fact]
	public async Task TheTenantsRelationshipsShowInTheirColumns()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.AddSingleton(ControllerFake.Create<IGdapPolicyController>((_, _) => Task.FromResult(new GdapPolicies())).Controller);
		ICancellableRelationships relationships = null!;
		(relationships, var fake) = ControllerFake.Create<ICancellableRelationships>((name, args) => name switch
		{
			nameof(IDelegatedAdminRelationshipsController.GetDelegatedAdminRelationshipsForTenant) => Task.FromResult(new DelegatedAdminRelationshipUi[]
			{
				new() { Id = "rel-1", DisplayName = "Contoso GDAP", Status = DelegatedAdminRelationshipStatus.Active }
			}),
			nameof(IDelegatedAdminRelationshipsController.CheckPolicyMatch) or nameof(IDelegatedAdminRelationshipsController.CheckAccessAssignments) => Task.FromResult(true),
			nameof(ICancellableRelationships.Cancellable) => ((LambdaExpression)args[0]!).Compile().DynamicInvoke(relationships),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton<IDelegatedAdminRelationshipsController>(relationships);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/azure/gdap/delegated-admin-relationships?orgItemId=7");
		var cut = context.Render<TenantAdminRelationships>();

		cut.WaitForAssertion(() => Assert.Contains("Contoso GDAP", cut.Find("tbody").TextContent));
		Assert.Equal([7, true, false, true], fake.Calls.First(c => c.Name == nameof(IDelegatedAdminRelationshipsController.GetDelegatedAdminRelationshipsForTenant)).Args);
		Assert.Contains("Active", cut.Find("tbody").TextContent);
	}
}
