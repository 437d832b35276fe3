using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.CustomFields;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Custom fields: an organization's own fields stand before the global fields it has not redefined, and
/// a save adds the new fields, renames the named ones and deletes those left without a name.
/// </summary>
public class CustomFieldsServiceTests
{
	[Fact]
	public async Task Organization_fields_shadow_the_global_ones_and_a_save_splits_into_add_update_and_delete()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetCustomFields"] = args => args[0] is null
			? new[] { new CustomField { Id = 1, CustomFieldId = 0, DisplayName = "Cost centre" }, new CustomField { Id = 2, CustomFieldId = 1, DisplayName = "Region" } }
			: new[] { new CustomField { Id = 7, CustomFieldId = 0, DisplayName = "Department", ItemId = 5 } };
		var service = new CustomFieldsService(fakes.Provider);

		var fields = await service.GetOrganizationCustomFields(5);
		Assert.Equal(["Department", "Region"], fields.Select(f => f.DisplayName));

		await service.UpdateCustomFields(5, [
			new CustomFieldUi { DisplayName = "Site", CustomFieldId = CustomFieldType.Custom3 },
			new CustomFieldUi { Id = 7, DisplayName = "Team" },
			new CustomFieldUi { Id = 8, DisplayName = "" }]);
		Assert.Equal(["Site"], ((CustomField[])fakes.ArgsOf("AddCustomFields")[1]).Select(f => f.DisplayName));
		Assert.Equal([7], ((CustomField[])fakes.ArgsOf("UpdateCustomFields")[1]).Select(f => f.Id));
		Assert.Equal(new[] { 8 }, fakes.ArgsOf("DeleteCustomFields")[1]);

		// A refused addition stops the save.
		fakes.On("AddCustomFields", -1);
		await Assert.ThrowsAsync<ApiException>(() => service.UpdateCustomFields(5, [new CustomFieldUi { Id = 7, DisplayName = "Team" }]));
		Assert.Single(fakes.Calls, c => c.Name == "UpdateCustomFields");
	}
}
