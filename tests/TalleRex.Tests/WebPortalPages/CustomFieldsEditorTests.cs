using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The custom fields policy editor (053): every field type gets an input, and what the policy saves is only the
/// names that differ from the stored ones, with stored names that were emptied.</summary>
public class CustomFieldsEditorTests
{
	[Fact]
	public async Task OnlyChangedAndEmptiedNames_AreHandedOn()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<ICustomFieldsController>((name, _) => name == nameof(ICustomFieldsController.GetCustomFields)
			? Task.FromResult(new[]
			{
				new CustomFieldUi { Id = 1, CustomFieldId = CustomFieldType.Custom1, DisplayName = "Department" },
				new CustomFieldUi { Id = 2, CustomFieldId = CustomFieldType.Custom2, DisplayName = "Cost" },
				new CustomFieldUi { Id = 3, CustomFieldId = CustomFieldType.Custom3, DisplayName = "Floor" },
			})
			: throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<CustomFieldsEditor>(p => p.Add(x => x.OrgItemId, 9));
		cut.WaitForAssertion(() => Assert.Equal(Enum.GetValues<CustomFieldType>().Length, cut.FindAll("input").Count));
		cut.FindAll("input")[1].Change("Cost center");
		cut.FindAll("input")[2].Change("");
		cut.FindAll("input")[3].Change("Badge");

		var modified = await cut.InvokeAsync(() => cut.Instance.GetModifiedCustomFields());

		Assert.Equal(["Custom2:Cost center", "Custom4:Badge", "Custom3:"],
			modified.Select(f => $"{f.CustomFieldId}:{f.DisplayName}"));
		Assert.All(modified, f => Assert.Equal(9, f.ItemId));
	}
}
