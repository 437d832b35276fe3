using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DomainNames.Add;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Adding an organization domain (part 014): the space's first domain is chosen in advance and sent trimmed;
/// a failed add keeps the page open, and a done add leads to the organization domains list when the space has no
/// hosted-domains quota.</summary>
public class AddOrganizationDomainTests
{
	[Fact]
	public async Task TheFirstDomainIsSentTrimmed_AndOnlyADoneAddLeavesThePage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		bool refuse = true;
		var (domains, fake) = ControllerFake.Create<IOrganizationDomainController>((name, _) =>
			name == nameof(IOrganizationDomainController.AddOrganizationDomain)
				? (refuse ? Task.FromException(new InvalidOperationException("refused")) : Task.CompletedTask)
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(domains);
		context.Services.AddSingleton(ControllerFake.Create<IHostedOrganizationsController>((name, _) =>
			name == nameof(IHostedOrganizationsController.GetDomains) ? Task.FromResult(new[] { " first.com ", "second.com" }) : throw new InvalidOperationException(name)).Controller);
		var (quotas, quotaFake) = ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(false));
		context.Services.AddSingleton(quotas);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/organizations/organization/domains/add?packageId=2&orgItemId=4");

		var cut = context.Render<AddOrganizationDomain>();
		var save = cut.FindComponent<SubmitButtonsPanel>();
		await cut.InvokeAsync(() => save.Instance.OnSaveClick.InvokeAsync());
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");
		Assert.EndsWith("/organizations/organization/domains/add?packageId=2&orgItemId=4", navigation.Uri);

		refuse = false;
		await cut.InvokeAsync(() => save.Instance.OnSaveClick.InvokeAsync());
		Assert.All(fake.Calls, c => Assert.Equal(new object?[] { 4, "first.com" }, c.Args));
		Assert.Equal(QuotaUi.SE_HostedDomains, quotaFake.Calls.Single().Args[1]);
		Assert.Contains("organizations/organization/org-domains", navigation.Uri);
	}
}
