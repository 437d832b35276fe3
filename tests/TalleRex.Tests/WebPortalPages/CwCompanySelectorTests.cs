using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The ConnectWise company selector (016, policy components): the companies are offered by decoded name and
/// identifier after a blank entry, a choice hands back the company's identifier, and clearing hands back an empty
/// identifier.</summary>
public class CwCompanySelectorTests
{
	[Fact]
	public async Task CompaniesAreOfferedDecoded_AndAClearedChoiceIsAnEmptyIdentifier()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IConnectWiseController>((name, _) => name == nameof(IConnectWiseController.GetCompanies)
			? Task.FromResult<IEnumerable<ConnectWiseCompanyUi>>([new ConnectWiseCompanyUi { Id = 1, Identifier = "AB1", Name = "A &amp; B" }])
			: throw new InvalidOperationException(name)).Controller);
		var chosen = new List<string?>();

		var cut = context.Render<CwCompanySelector>(p => p.Add(x => x.Value, "AB1").Add(x => x.ValueChanged, v => chosen.Add(v)));
		var select = cut.FindComponent<Select2<Select2Item, string>>();
		cut.WaitForAssertion(() => Assert.Equal([("", ""), ("AB1", "A & B (AB1)")], select.Instance.Items!.Select(i => (i.Value, i.Text))));
		// The box renders the select that the script turns into a select2 box.
		Assert.Single(select.FindAll("select"));

		await cut.InvokeAsync(() => select.Instance.OnItemSelected.InvokeAsync(select.Instance.Items!.Last()));
		await cut.InvokeAsync(() => select.Instance.OnItemsCleared.InvokeAsync());

		Assert.Equal(["AB1", ""], chosen);
	}
}
