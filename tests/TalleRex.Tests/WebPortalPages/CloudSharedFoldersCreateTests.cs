using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Cloud shared folders (part 062): the create page lets the new folder get its default group only while
/// the organization has a group left in its allocation (an allocation of -1 is unlimited).</summary>
public class CloudSharedFoldersCreateTests
{
	[Theory]
	[InlineData(3, 3, true)]
	[InlineData(3, 2, false)]
	[InlineData(-1, 9, false)]
	public async Task TheDefaultGroupBoxIsDisabledOnceTheGroupsAreUsedUp(int allocated, int created, bool disabled)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PermissionsGrid>();
		context.Services.AddSingleton(ControllerFake.Create<IEnterpriseStorageFoldersController>((name, _) =>
			name == nameof(IEnterpriseStorageFoldersController.CheckUsersDomainExists) ? Task.FromResult(true) : throw new InvalidOperationException(name)).Controller);
		var (shared, fake) = ControllerFake.Create<IOrganizationSharedController>((name, _) =>
			name == nameof(IOrganizationSharedController.GetOrganizationStatisticsByOrganization)
				? Task.FromResult(new OrganizationStatisticsUi { AllocatedGroups = allocated, CreatedGroups = created })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(shared);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("organizations/cloud-folders/shared-folders/create?orgItemId=8&packageId=2");

		var cut = context.Render<Create>();

		Assert.Equal(8, Assert.Single(fake.Calls).Args[0]);
		var box = cut.FindComponent<CheckBoxWithValidatorFor<bool>>().Find("input[type=checkbox]");
		Assert.Equal(disabled, box.HasAttribute("disabled"));
	}
}
