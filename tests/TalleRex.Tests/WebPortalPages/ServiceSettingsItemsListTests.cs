using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The items list of the server service settings (053): an item already listed is refused with its message,
/// and adding or removing an item hands back the list joined by the given separator.</summary>
public class ServiceSettingsItemsListTests
{
	[Fact]
	public async Task ADuplicateIsRefused_AndChangesComeBackJoinedBySeparator()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var values = new List<string>();

		var cut = context.Render<ItemsList>(p => p.Add(x => x.Value, "ns1.test;ns2.test").Add(x => x.SeparateSymbol, ';')
			.Add(x => x.ItemAlreadyExistErrorMessage, "already listed").Add(x => x.ValueChanged, v => values.Add(v)));

		AddItem(cut, "ns1.test");
		Assert.Contains("already listed", cut.Markup);
		Assert.Empty(values);

		AddItem(cut, "ns3.test");
		cut.FindAll("li").First(li => li.TextContent.Contains("ns1.test")).QuerySelector("[title=Delete]")!.Click();

		Assert.Equal(["ns1.test;ns2.test;ns3.test", "ns2.test;ns3.test"], values);
	}

	private static void AddItem(IRenderedComponent<ItemsList> cut, string item)
	{
		cut.FindAll("button").First(b => b.TextContent.Trim() == "Add" && b.Closest(".modal") is null).Click();
		cut.Find(".modal input").Change(item);
		cut.FindAll(".modal-footer button").First(b => b.TextContent.Trim() == "Add").Click();
	}
}
