using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The security groups report page (part 014): with no stored recipient the space owner's address is filled
/// in, and switching off a saved schedule, once confirmed, saves it disabled at once.</summary>
public class GroupsReportPageTests
{
	[Fact]
	public async Task TheOwnerIsTheDefaultRecipient_AndAConfirmedSwitchOffSavesTheScheduleDisabled()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var saved = new List<(int ScheduleId, bool Enabled, string? Email)>();
		Task Save(ReportScheduleModel m)
		{
			saved.Add((m.ScheduleId, m.EnableSchedule, m.Email));
			return Task.CompletedTask;
		}
		var (groups, fake) = ControllerFake.Create<ISecurityGroupsController>((name, args) => name switch
		{
			nameof(ISecurityGroupsController.GetSecurityGroupsReportScheduleTask) => Task.FromResult<ReportScheduleModel?>(new ReportScheduleModel { ScheduleId = 15, EnableSchedule = true }),
			nameof(ISecurityGroupsController.SaveScheduleSecurityGroupsReport) => Save((ReportScheduleModel)args[2]!),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(groups);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name switch
		{
			nameof(IPackageController.GetPackage) => Task.FromResult(new PackageDetailsUi { PackageId = 2, UserId = 7 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetUserInfo) => Task.FromResult(new UserUi { Email = "owner@contoso.test" }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<NotificationGroupsAuthorize>();
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/organization/groups/report?orgItemId=4&packageId=2");

		var cut = context.Render<GroupsReport>();
		cut.WaitForAssertion(() => Assert.Equal("owner@contoso.test", cut.Find("input[type=text], input:not([type])").GetAttribute("value")));
		Assert.NotEmpty(cut.FindAll(".send-report-actions"));
		await cut.InvokeAsync(() => cut.Find("input[type=checkbox]").Change(false));

		cut.WaitForAssertion(() => Assert.Single(saved));
		Assert.Equal((15, false, "owner@contoso.test"), saved[0]);
		Assert.Equal([4, 2], fake.Calls.Single(c => c.Name == nameof(ISecurityGroupsController.SaveScheduleSecurityGroupsReport)).Args[..2]);
		Assert.Empty(cut.FindAll(".send-report-actions"));
	}
}
