using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Modals;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online transport rule property conditions (part 055): a property added through the add dialog
/// gets the next id after the highest one and the attribute chosen there, and each added property stays the row
/// it was when the dialog opens again.</summary>
public class TransportRulePropertyConditionEditorTests
{
	[Fact]
	public async Task AddedPropertiesTakeTheNextIdAndKeepTheirOwnValues()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		ExchangeOnlineTransportRulePropertyParameterUi[]? handedBack = null;

		var cut = context.Render<PropertyConditionEditor<string>>(p => p
			.Add(x => x.Visible, false)
			.Add(x => x.Properties, [new() { Id = 1, Name = "Office", Value = "HQ" }, new() { Id = 5, Name = "City", Value = "Oslo" }])
			.Add(x => x.PropertiesChanged, v => handedBack = v));

		async Task Add(ExchangeOnlineTransportRuleAdComparisonAttribute? property, string value)
		{
			await cut.InvokeAsync(() => cut.FindComponent<PropertyAddModal>().Instance.OpenDialog());
			if (property is not null)
				await cut.InvokeAsync(() => cut.FindComponent<DropdownEnum<ExchangeOnlineTransportRuleAdComparisonAttribute>>().Instance.ValueChanged.InvokeAsync(property));
			cut.Find(".modal input.form-control").Change(value);
			await cut.InvokeAsync(() => cut.Find(".modal button[type=submit]").Click());
		}
		await Add(ExchangeOnlineTransportRuleAdComparisonAttribute.Department, "Sales");
		Assert.Equal([1, 5, 6], handedBack!.Select(p => p.Id));
		await Add(null, "blue");

		Assert.Equal([1, 5, 6, 7], handedBack!.Select(p => p.Id));
		Assert.Equal(("Department", "Sales"), (handedBack[2].Name, handedBack[2].Value));
		Assert.Equal(("CustomAttribute10", "blue"), (handedBack[3].Name, handedBack[3].Value));
	}
}
