using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The address section of the organization user's detail (part 065): a cloud user's form is refused
/// without a country, and the section's error goes with the section.</summary>
public class LocationAddressTests
{
	[Fact]
	public async Task RemovingTheSectionWithACountryError_LetsTheFormBeSubmitted()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<CountrySelectorActions>();
		context.ComponentFactories.AddStub<StateSelector>();
		context.ComponentFactories.AddStub<PhoneInputExt>();
		var form = new EditContext(new object());

		context.Render<LocationAddress>(p => p.Add(x => x.IsAzureUser, true).Add(x => x.Model, new LocationAddressModel())
			.AddCascadingValue(form));
		Assert.False(form.Validate());

		await context.DisposeComponentsAsync();

		Assert.True(form.Validate());
	}
}
