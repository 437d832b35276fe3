using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online dynamic distribution list rules (part 055): the rules that hold a value are shown and
/// left out of the add-rule list; a deleted rule goes back to that list and is saved as no condition, and an added
/// rule saves the text typed into it.</summary>
public class DynamicDistributionListRulesSectionTests
{
	[Fact]
	public async Task DeletedRulesSaveAsNullAndAddedRulesSaveTheirText()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var model = new ExchangeOnlineDynamicDistributionGroupUi { ConditionalCompany = "Acme", ConditionalDepartment = "Sales" };

		var cut = context.Render<RulesSection>(p => p.Add(x => x.Model, model));
		var offered = cut.FindAll("select option").Select(o => o.GetAttribute("value")).ToList();
		Assert.DoesNotContain("Company", offered);
		Assert.DoesNotContain("Department", offered);
		Assert.Contains("Attribute2", offered);
		Assert.Equal(2, cut.FindAll("textarea").Count);

		await cut.InvokeAsync(() => cut.FindAll("a[title=Delete]")[0].Click());
		cut.Find("select").Change("Attribute2");
		cut.FindAll("textarea")[1].Change("blue");
		cut.Instance.PopulateModel();

		Assert.Contains("Company", cut.FindAll("select option").Select(o => o.GetAttribute("value")));
		Assert.Null(model.ConditionalCompany);
		Assert.Equal("Sales", model.ConditionalDepartment);
		Assert.Equal("blue", model.ConditionalCustomAttribute2);
		Assert.Null(model.ConditionalCustomAttribute1);
	}
}
