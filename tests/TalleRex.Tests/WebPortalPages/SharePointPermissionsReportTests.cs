using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Client.Shared.Reports;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The SharePoint permissions report page (069): a schedule saved without an e-mail address starts with the
/// address of the space's owner as its recipient.</summary>
public class SharePointPermissionsReportTests
{
	[Fact]
	public async Task ASavedScheduleWithoutEmail_StartsWithTheOwnersAddress()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ReportSchedule<>));
		context.ComponentFactories.AddStub<NotificationGroupsAuthorize>();
		context.Services.AddSingleton(ControllerFake.Create<ISharePointOnlineController>((name, _) => name == nameof(ISharePointOnlineController.GetPermissionsReportSchedule)
			? Task.FromResult(new ReportScheduleModel { Email = "" })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name == nameof(IPackageController.GetPackage)
			? Task.FromResult(new PackageDetailsUi { UserId = 12 })
			: throw new InvalidOperationException(name)).Controller);
		var (users, fake) = ControllerFake.Create<IUsersController>((name, args) => name == nameof(IUsersController.GetUserInfo) && (int?)args[0] == 12
			? Task.FromResult(new UserUi { Email = "owner@contoso.test" })
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(users);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=4&packageId=2");
		var cut = context.Render<PermissionsReport>();

		cut.WaitForAssertion(() => Assert.Equal("owner@contoso.test", cut.Find("input[type=text]").GetAttribute("value")));
		Assert.Single(fake.Calls);
	}
}
