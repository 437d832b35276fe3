using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online transport rule sensitive-information conditions (part 055): the data classification
/// picked in the add dialog is added with its identity and name, each added classification stays its own row when
/// the dialog opens again, and a row's delete removes the rows of that identity.</summary>
public class TransportRuleSensitivePropertyConditionEditorTests
{
	[Fact]
	public async Task PickedClassificationsAreAddedByIdentityAndDeletedByIdentity()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineSharedController>((name, _) => name switch
		{
			nameof(IExchangeOnlineSharedController.GetDataClassification) => Task.FromResult(new ExchangeOnlineDataClassificationUi[]
			{
				new() { Identity = "id-ssn", Name = "U.S. SSN" },
				new() { Identity = "id-iban", Name = "IBAN" },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		ExchangeOnlineTransportSensitiveInfoParameterUi[]? handedBack = null;

		var cut = context.Render<SensitivePropertyConditionEditor<string>>(p => p
			.Add(x => x.Visible, true)
			.Add(x => x.Properties, [new() { Identity = "id-card", Name = "Credit Card" }])
			.Add(x => x.PropertiesChanged, v => handedBack = v));
		cut.WaitForAssertion(() => Assert.Contains("Credit Card", cut.Markup));

		async Task Add(string identity, string name)
		{
			await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent.Contains("Button_Add")).Click());
			await cut.InvokeAsync(() => cut.FindComponent<DataClassificationSelector>().Instance.OnItemSelectedInvoke(new Select2Item { Value = identity, Text = name }));
			await cut.InvokeAsync(() => cut.FindAll(".modal button").First(b => b.TextContent.Contains("Button_Add")).Click());
		}
		await Add("id-ssn", "U.S. SSN");
		Assert.NotNull(handedBack);
		await Add("id-iban", "IBAN");

		Assert.Equal([("id-card", "Credit Card"), ("id-ssn", "U.S. SSN"), ("id-iban", "IBAN")], handedBack!.Select(p => (p.Identity, p.Name)));
		cut.WaitForAssertion(() => Assert.Contains("IBAN", cut.Find("table").TextContent));
		await cut.InvokeAsync(() => cut.FindAll("tr").First(r => r.TextContent.Contains("U.S. SSN")).QuerySelector("a[title=Delete]")!.Click());
		Assert.Equal(["id-card", "id-iban"], handedBack!.Select(p => p.Identity));
	}
}
