using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The active users' status filter (part 065): after the fixed statuses it offers each user role by name,
/// keeps an entry for a bound role-and-status selection, and each service level once; a source that fails to load
/// (here the licenses) only leaves its own options out.</summary>
public class UserStatusesFilterTests
{
	[Fact]
	public async Task RolesAndServiceLevelsAreOffered_AndAFailedSourceOnlyDropsItsOwn()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IUserRolesController>((name, _) => name == nameof(IUserRolesController.GetUserRoleReferences)
			? Task.FromResult(new[] { new UserRoleReferenceUi { Id = 5, Name = "Zeta" }, new UserRoleReferenceUi { Id = 3, Name = "alpha" }, new UserRoleReferenceUi { Id = 8 } })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => Task.FromException<O365UserLicenseUi[]>(new InvalidOperationException(name))).Controller);
		var (levels, fake) = ControllerFake.Create<IActiveUsersIndexController>((name, _) => name == nameof(IActiveUsersIndexController.GetServiceLevels)
			? Task.FromResult(new[] { new ServiceLevelUi { LevelId = 1, LevelName = "Gold" }, new ServiceLevelUi { LevelId = 1, LevelName = "Gold" }, new ServiceLevelUi { LevelId = 2, LevelName = "" } })
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(levels);

		var cut = context.Render<UserStatuses>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2)
			.Add(x => x.SelectedStatus, "UserRole:5:Issues"));

		var filter = cut.FindComponent<DropdownSelector<string>>();
		cut.WaitForAssertion(() => Assert.Contains(filter.Instance.Items, i => i.Key == "27"));
		var keys = filter.Instance.Items.Select(i => i.Key).ToList();
		Assert.Equal(["27", "UserRolesStatus:Issues", "UserRolesStatus:CouldNotVerify", "UserRolesStatus:NotChecked", "UserRolesStatus:UpToDate",
			"UserRole:3", "UserRole:5", "UserRole:5:Issues", "SL-1"], keys.SkipWhile(k => k != "27"));
		Assert.Equal("UserRole:5:Issues", filter.Instance.SelectedValue);
		Assert.Equal([2], fake.Calls.Single().Args);
	}
}
