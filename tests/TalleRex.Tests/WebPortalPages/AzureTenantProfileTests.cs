using System.Globalization;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Azure tenant profile of the Azure settings (part 004): an external tenant keeps its company, culture,
/// language and type locked and asks for no contact name, while a tenant of the panel's own edits them all, picking
/// from the system's cultures and languages, and what is typed goes into the profile.</summary>
public class AzureTenantProfileTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public async Task AnExternalTenantLocksItsProfileAndHidesTheContactName(bool external)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<ISystemController>((name, _) => name switch
		{
			nameof(ISystemController.GetSystemCultures) => Task.FromResult(new[] { new CultureInfo("de-CH") }),
			nameof(ISystemController.GetSystemLanguages) => Task.FromResult(new[] { new CultureInfo("fr") }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<TenantAddress>();
		var model = new TenantProfileUi { IsExternalTenant = external };

		var cut = context.Render<TenantProfile>(p => p.Add(x => x.Model, model));

		var inputs = cut.FindAll(".azs-field input");
		Assert.Equal(external ? 2 : 4, inputs.Count);
		Assert.Equal(external, inputs[0].HasAttribute("disabled"));
		var selectors = cut.FindComponents<DropdownSelector<string>>();
		Assert.All(selectors, s => Assert.Equal(external, s.Instance.Disabled));
		Assert.Equal(["de-CH"], selectors[0].Instance.Items.Select(i => i.Key));
		Assert.Equal(["fr"], selectors[1].Instance.Items.Select(i => i.Key));

		await cut.FindAll(".azs-field input").Last().ChangeAsync(new() { Value = "admin@example.com" });
		Assert.Equal("admin@example.com", model.Email);
	}
}
