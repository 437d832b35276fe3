using Bunit;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypePropertyMetaData;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The asset type editor's list of strings: what Add hands back, and the read-only view.</summary>
public class StringListTests
{
	[Fact]
	public async Task Add_RaisesANewArrayWithTheTypedText_LeavingTheGivenOneAlone()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		string[] given = ["a"];
		string[]? raised = null;
		var cut = context.Render<StringList>(p => p
			.Add(x => x.Value, given)
			.Add(x => x.ValueChanged, (string[] v) => raised = v));

		cut.Find("input").Change("b");
		cut.Find("button").Click();

		Assert.Equal(["a", "b"], raised);
		Assert.Equal(["a"], given);
	}

	[Fact]
	public async Task Disabled_ShowsTheEntriesWithoutTheAddRow()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		var cut = context.Render<StringList>(p => p.Add(x => x.Value, ["a", "b"]).Add(x => x.Disabled, true));

		Assert.Equal(2, cut.FindAll("li").Count);
		Assert.Empty(cut.FindAll("input"));
		Assert.Empty(cut.FindAll("button"));
	}
}
