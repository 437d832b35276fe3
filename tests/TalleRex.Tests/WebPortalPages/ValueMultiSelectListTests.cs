using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An asset's multi-select value (053): item n owns bit 2^n of the stored number, past the 31st item too.</summary>
public class ValueMultiSelectListTests
{
	[Fact]
	public async Task CheckingThe32ndItem_StoresItsBit()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var metaData = new MultiSelectListMetaDataUi { Items = Enumerable.Range(0, 33).Select(i => $"item{i}").ToArray() };
		string? stored = null;
		var cut = context.Render<ValueMultiSelectList>(p => p.Add(x => x.MetaData, metaData).Add(x => x.Value, "1")
			.Add(x => x.ValueChanged, (string v) => stored = v));

		Assert.False(cut.FindComponents<CheckBox>()[32].Instance.Checked);
		await cut.InvokeAsync(() => cut.FindComponents<CheckBox>()[31].Instance.CheckedChanged.InvokeAsync(true));

		Assert.Equal("2147483649", stored);
	}
}
