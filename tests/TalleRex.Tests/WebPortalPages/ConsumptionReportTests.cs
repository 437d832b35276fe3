using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.ConsumptionReport;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Azure consumption report bar (part 053): an administrator's report period that starts after it ends
/// only warns and asks for nothing, while a period in order is sent as chosen for the organization.</summary>
public class ConsumptionReportTests
{
	[Fact]
	public async Task APeriodEndingBeforeItStartsIsRefused_AndOneInOrderIsGenerated()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin", Role = UserRoleUi.Administrator }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (azure, fake) = ControllerFake.Create<IAzureDashboardController>((name, _) => name switch
		{
			nameof(IAzureDashboardController.GenerateConsumptionReport) => Task.FromResult(1),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(azure);
		int year = DateTime.Now.Year, month = DateTime.Now.ToUniversalTime().Month;

		var cut = context.Render<ConsumptionReport>(p => p.Add(x => x.OrgItemId, 9).Add(x => x.PackageId, 2));
		cut.WaitForAssertion(() => Assert.Equal(4, cut.FindComponents<Dropdown<int>>().Count));
		Task Pick(int index, int key) => cut.InvokeAsync(() => cut.FindComponents<Dropdown<int>>()[index].Instance.SelectedKeyChanged.InvokeAsync(key));
		Task Generate() => cut.FindAll("button").Last(b => b.TextContent.Contains("GenerateReport")).ClickAsync(new());

		await Pick(2, year - 1);
		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		await Generate();
		Assert.Contains("warning", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0]));
		Assert.Empty(fake.Calls);

		await Pick(0, year - 1);
		await Pick(2, year);
		await Generate();
		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		Assert.Equal(new object?[] { 9, year - 1, month, year, month }, fake.Calls[0].Args);
	}
}
