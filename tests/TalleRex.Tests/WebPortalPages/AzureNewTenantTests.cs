using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The new-tenant section of the Azure settings (part 004): choosing to attach an existing tenant loads the
/// organization's free tenants (each once), and picking one writes both its id and its domain into the model.</summary>
public class AzureNewTenantTests
{
	[Fact]
	public async Task AttachingAnExistingTenant_OffersFreeTenantsAndTakesTheIdAndDomainOfThePick()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (settings, fake) = ControllerFake.Create<IAzureSettingsGeneralController>((name, _) => name switch
		{
			nameof(IAzureSettingsGeneralController.GetFreeTenants) => Task.FromResult<ListItem[]?>(
			[
				new ListItem { Value = "t-1", Text = "alpha.onmicrosoft.com" },
				new ListItem { Value = "t-2", Text = "beta.onmicrosoft.com" },
				new ListItem { Value = "t-2", Text = "beta.onmicrosoft.com" },
			]),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(settings);
		var model = new NewTenantModel();
		var cut = context.Render<NewTenant>(p => p.Add(x => x.Model, model).Add(x => x.OrgItemId, 4));
		Assert.Empty(fake.Calls);

		var mode = cut.FindComponent<RadioEnum<NewTenantMode>>();
		await cut.InvokeAsync(() => mode.Instance.SelectedItemChanged.InvokeAsync(NewTenantMode.AttachExistingTenant));

		var call = Assert.Single(fake.Calls);
		Assert.Equal([4], call.Args);
		var tenants = cut.FindComponents<DropdownSelector<string>>().Single(d => d.Instance.Items.Any());
		Assert.Equal(["t-1", "t-2"], tenants.Instance.Items.Select(i => i.Key));
		await cut.InvokeAsync(() => tenants.Instance.SelectedValueChanged.InvokeAsync("t-2"));
		Assert.Equal(("t-2", "beta.onmicrosoft.com"), (model.FreeTenantId, model.FreeTenantDomain));
	}
}
