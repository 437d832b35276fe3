using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The web policy's common headers editor (053): a stored cache max-age shows in the smallest unit that holds
/// it whole, and a typed value is stored back as a max-age in the unit shown.</summary>
public class CommonHeadersEditorTests
{
	[Fact]
	public async Task NinetyMinutesShowAsMinutes_AndATypedValueKeepsThatUnit()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var model = new CommonHeadersUi
		{
			ExpireWebContentEnabled = true,
			CacheControlMode = CacheControlModeUi.UseMaxAge,
			CacheControlMaxAge = TimeSpan.FromMinutes(90)
		};

		var cut = context.Render<CommonHeadersEditor>(p => p.Add(x => x.Model, model).Add(x => x.ModernLayout, true)
			.AddCascadingValue(new EditContext(model)));

		Assert.Equal("90", cut.Find("input[type=number]").GetAttribute("value"));
		Assert.Equal(ExpireWebContentAfterType.Minutes, cut.FindComponent<DropdownSelector<ExpireWebContentAfterType>>().Instance.SelectedValue);

		cut.Find("input[type=number]").Change("2");

		Assert.Equal(TimeSpan.FromMinutes(2), model.CacheControlMaxAge);
	}
}
