using Bunit;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>CustomFieldEditorFor labels a custom field with the name the policy gives it, else with the name of the bound property.</summary>
public class CustomFieldEditorForTests
{
	private static readonly CustomFieldUi[] Fields = [new CustomFieldUi { CustomFieldId = CustomFieldType.Custom1, DisplayName = "Cost centre" }];

	private static string Label(CustomFieldType type)
	{
		using var context = new BunitContext();
		var model = new CustomFieldUi();
		var cut = context.Render<CustomFieldEditorFor>(p => p
			.Add(x => x.For, () => model.DisplayName)
			.Add(x => x.CustomFieldType, type)
			.AddCascadingValue(Fields));
		return cut.Find("label").TextContent;
	}

	[Fact]
	public void NamedField_ShowsThePolicyName() => Assert.Equal("Cost centre", Label(CustomFieldType.Custom1));

	[Fact]
	public void UnnamedField_ShowsThePropertyName() => Assert.Equal("DisplayName", Label(CustomFieldType.Custom2));
}
