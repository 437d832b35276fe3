using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The RDS client settings editor (053): it shows only the settings that the collection has, and a
/// checkbox writes its setting back as "1" or "0".</summary>
public class RdsClientSettingsTests
{
	[Fact]
	public async Task ACheckbox_WritesItsSettingAsOneOrZero()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var jiggle = new RdsCollectionCustomSettingUi { Code = RdpSettingCodeUi.EnableMouseJiggle, Value = "1" };
		var model = new Dictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi> { [RdpSettingCodeUi.EnableMouseJiggle] = jiggle };

		var cut = context.Render<ClientSettings>(p => p.Add(x => x.Model, model));

		var box = Assert.Single(cut.FindAll("input[type=checkbox]"));
		Assert.True(box.HasAttribute("checked"));
		box.Change(false);
		Assert.Equal("0", jiggle.Value);
	}
}
