using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The property list of an Exchange Server transport rule condition (part 061): deleting a selected row
/// removes that row alone, not the other rows of the same property.</summary>
public class ExchangeServerTransportRuleAttributesEditorTests
{
	[Fact]
	public async Task DeletingOneOfTwoRowsOfAProperty_KeepsTheOther()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var finance = new TransportRulePropertyParameter { Name = "Department", Value = "Finance" };
		var sales = new TransportRulePropertyParameter { Name = "Department", Value = "Sales" };

		var cut = context.Render<AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi>>(p => p.Add(x => x.Items, [finance, sales]));
		cut.WaitForAssertion(() => Assert.Contains("Sales", cut.Markup));
		cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("Finance")).QuerySelector("input[type=checkbox]")!.Change(true);
		await cut.Find("button.btn-danger").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal([sales], cut.Instance.GetParameters()));
	}
}
