using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A user role's condition editor (part 014): a template's condition is not offered the organization-bound
/// type, the types the role may not use are offered disabled, and choosing another type clears the value while
/// choosing the same type keeps it.</summary>
public class UserRoleConditionEditorTests
{
	[Fact]
	public async Task ATemplateOffersNoOrganizationType_AndAnotherTypeClearsTheValue()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var condition = new UserRoleCondition { Type = UserRoleConditionType.JobTitle, Value = "Engineer" };
		var changes = 0;
		var cut = context.Render<UserRoleConditionEditor>(p => p
			.Add(x => x.Model, condition)
			.Add(x => x.TemplateMode, true)
			.Add(x => x.DisabledTypes, [UserRoleConditionType.Location])
			.Add(x => x.OnChanged, () => changes++));

		var types = cut.FindComponent<DropdownSelector<string>>();
		Assert.Equal(["JobTitle", "Department", "Location", "UserPropertyValue"], types.Instance.Items.Select(i => i.Key));
		Assert.Equal(["Location"], types.Instance.Items.Where(i => i.Disabled).Select(i => i.Key));

		await cut.InvokeAsync(() => types.Instance.SelectedValueChanged.InvokeAsync("JobTitle"));
		Assert.Equal((UserRoleConditionType.JobTitle, "Engineer"), (condition.Type, condition.Value));
		await cut.InvokeAsync(() => types.Instance.SelectedValueChanged.InvokeAsync("Department"));
		Assert.Equal((UserRoleConditionType.Department, ""), (condition.Type, condition.Value));
		Assert.Equal(2, changes);
	}
}
