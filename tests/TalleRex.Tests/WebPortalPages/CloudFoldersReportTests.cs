using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Client.Shared.Reports;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The cloud folders report page (part 062): a stored schedule opens with its schedule switched off and, when
/// it has no address, with the space owner's; "send now" sends the report only for a valid address, with the folder
/// kinds chosen.</summary>
public class CloudFoldersReportTests
{
	[Fact]
	public async Task SendNowGoesOnlyToAValidAddress_WithTheChosenFolders()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ReportSchedule<>));
		context.ComponentFactories.AddStub<NotificationGroupsAuthorize>();
		var (folders, fake) = ControllerFake.Create<IEnterpriseStorageFoldersController>((name, _) => name switch
		{
			nameof(IEnterpriseStorageFoldersController.GetCloudFolderReportScheduleTask) => Task.FromResult(new CloudFolderReportModel { Email = "", EnableSchedule = true }),
			nameof(IEnterpriseStorageFoldersController.SendCloudFolderReport) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(folders);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name == nameof(IPackageController.GetPackage)
			? Task.FromResult(new PackageDetailsUi { UserId = 12 })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, args) => name == nameof(IUsersController.GetUserInfo) && (int?)args[0] == 12
			? Task.FromResult(new UserUi { Email = "owner@contoso.test" })
			: throw new InvalidOperationException(name)).Controller);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=4&packageId=2");
		var cut = context.Render<CloudFoldersReport>();
		cut.WaitForAssertion(() => Assert.Equal("owner@contoso.test", cut.Find("input[type=text]").GetAttribute("value")));
		Assert.DoesNotContain(cut.FindAll("button"), b => b.TextContent.Contains("SaveSchedule"));

		AngleSharp.Dom.IElement SendNow() => cut.FindAll("button").First(b => b.TextContent.Contains("SendNow"));
		cut.Find("input[type=text]").Change("owner at contoso");
		await cut.InvokeAsync(() => SendNow().Click());
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IEnterpriseStorageFoldersController.SendCloudFolderReport));

		cut.Find("input[type=text]").Change("it@contoso.test");
		cut.FindAll("input[type=checkbox]")[1].Change(false);
		await cut.InvokeAsync(() => SendNow().Click());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEnterpriseStorageFoldersController.SendCloudFolderReport)));
		var send = fake.Calls.Single(c => c.Name == nameof(IEnterpriseStorageFoldersController.SendCloudFolderReport)).Args;
		var model = (CloudFolderReportModel)send[2]!;
		Assert.Equal((4, 2), ((int)send[0]!, (int)send[1]!));
		Assert.Equal(("it@contoso.test", true, false), (model.Email, model.IncludeSharedFolders, model.IncludePersonalFolders));
	}
}
