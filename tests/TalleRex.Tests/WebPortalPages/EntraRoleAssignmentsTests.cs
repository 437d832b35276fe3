using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365.EntraRolesPim;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The user's Entra PIM role assignments (part 014): the active-assignments tab lists the active instances,
/// shows an assignment without end as permanent and offers to extend only those with an end, and a confirmed delete
/// there removes the active assignment (not an eligibility) of the user's role.</summary>
public class EntraRoleAssignmentsTests
{
	[Fact]
	public async Task ActiveTabExtendsOnlyTimedAssignments_AndDeleteRemovesTheActiveAssignment()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IUserEntraRolesPimController>((name, _) => name switch
		{
			nameof(IUserEntraRolesPimController.GetRoleAssignmentInstances) => Task.FromResult<EntraRoleAssignmentUi[]?>(
			[
				new EntraRoleAssignmentUi { RoleDefinitionId = "role-a", RoleDisplayName = "Billing", StartDateTime = new DateTime(2026, 1, 1), EndDateTime = new DateTime(2026, 6, 1) },
				new EntraRoleAssignmentUi { RoleDefinitionId = "role-b", RoleDisplayName = "Helpdesk", StartDateTime = new DateTime(2026, 1, 1) },
			]),
			nameof(IUserEntraRolesPimController.RemoveRoleAssignment) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<RoleAssignments>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.UserPrincipalId, "upn-1").Add(x => x.AssignmentType, RoleAssignmentType.Assignment));

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		var rows = cut.FindAll("tbody tr");
		Assert.Single(rows[0].QuerySelectorAll(".brilalin-user-plus"));
		Assert.Empty(rows[1].QuerySelectorAll(".brilalin-user-plus"));
		Assert.Contains("Permanent", rows[1].TextContent);
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IUserEntraRolesPimController.GetRoleEligibilityInstances));

		await cut.FindAll("tbody tr")[0].QuerySelectorAll("a.cursor-pointer").Last().ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IUserEntraRolesPimController.RemoveRoleAssignment)));
		Assert.Equal(new object?[] { 4, "upn-1", "role-a" }, fake.Calls.Single(c => c.Name == nameof(IUserEntraRolesPimController.RemoveRoleAssignment)).Args);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "success");
	}
}
