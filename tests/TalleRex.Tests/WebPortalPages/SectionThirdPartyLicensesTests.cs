using Bunit;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The new user's third-party licences (part 014): the connections' licences are listed by connection, one
/// with no seat left can't be ticked, and the ticked ones are the form's choice.</summary>
public class SectionThirdPartyLicensesTests
{
	[Fact]
	public async Task ListsTheConnectionsLicences_AndKeepsTheTickedOnes()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		var model = new OrgUserCreationModel();
		model.CreationOptions.ThirdPartyLicenseOptions =
		[
			new ConnectorSkuOptionUi { ConnectionId = 4, ConnectionName = "Slack", Sku = "pro", Name = "Pro", Available = 3 },
			new ConnectorSkuOptionUi { ConnectionId = 9, ConnectionName = "Zoom", Sku = "basic", Name = "Basic", Available = 5 },
			new ConnectorSkuOptionUi { ConnectionId = 9, ConnectionName = "Zoom", Sku = "pro", Name = "Pro", Available = 0 }
		];

		var cut = context.Render<SectionThirdPartyLicenses>(p => p.Add(x => x.Model, model));

		Assert.Equal(["Slack", "Zoom"], cut.FindAll("h6").Select(h => h.TextContent));
		var boxes = cut.FindComponents<CheckBox>();
		Assert.Equal([false, false, true], boxes.Select(b => b.Instance.Disabled));
		await cut.InvokeAsync(() => boxes[1].Instance.CheckedChanged.InvokeAsync(true));
		await cut.InvokeAsync(() => boxes[0].Instance.CheckedChanged.InvokeAsync(true));
		await cut.InvokeAsync(() => boxes[0].Instance.CheckedChanged.InvokeAsync(false));

		Assert.Equal([(9, "basic")], model.ThirdPartyLicenses.Select(s => (s.ConnectionId, s.Sku!)));
	}
}
