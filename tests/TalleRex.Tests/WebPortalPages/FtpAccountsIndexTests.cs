using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using FtpAccountsIndex = TalleRex.Core.WebPortal.Client.Pages.Web.FtpAccounts.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The FTP accounts list (part 043): each account's enabled state is asked of its own FTP service, by the
/// names of that service's accounts in order, and shows against the account it belongs to; a used-up quota turns
/// the add button off.</summary>
public class FtpAccountsIndexTests
{
	[Fact]
	public async Task EachAccountShowsTheStateItsServiceGaveIt_AndAFullQuotaDisablesAdd()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.ComponentFactories.AddStub<QuotaViewer>();
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { Role = UserRoleUi.Customer })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "ann", Role = UserRoleUi.Customer })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(new QuotaValueInfoUi { QuotaAllocatedValue = 3, QuotaUsedValue = 3 })).Controller);
		FtpAccountUi[] accounts =
		[
			new() { Id = 1, Name = "alpha", ServiceId = 10 },
			new() { Id = 2, Name = "bravo", ServiceId = 20 },
			new() { Id = 3, Name = "charlie", ServiceId = 10 },
		];
		var (ftp, fake) = ControllerFake.Create<IFtpController>((name, args) => name switch
		{
			nameof(IFtpController.GetFtpAccountsPagedList) => Task.FromResult(new TablePagedDataUi<FtpAccountUi> { Data = accounts, Total = 3 }),
			nameof(IFtpController.GetFtpAccountsIsEnabledList) => Task.FromResult((int)args[1]! == 10 ? new[] { true, false } : [true]),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ftp);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=5&packageId=2");

		var cut = context.Render<FtpAccountsIndex>();
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".ftp-account-summary").Count));

		var asked = fake.Calls.Where(c => c.Name == nameof(IFtpController.GetFtpAccountsIsEnabledList)).ToDictionary(c => (int)c.Args[1]!, c => (string[])c.Args[0]!);
		Assert.Equal(["alpha", "charlie"], asked[10]);
		Assert.Equal(["bravo"], asked[20]);
		var states = cut.FindAll(".ftp-account-summary").ToDictionary(
			row => row.QuerySelector(".ftp-account-name")!.TextContent.Trim(),
			row => row.QuerySelector(".ftp-account-state")!.ClassList.Contains("ftp-account-state-enabled"));
		Assert.Equal(new Dictionary<string, bool> { ["alpha"] = true, ["bravo"] = true, ["charlie"] = false }, states);
		Assert.True(cut.Find(".ftp-accounts-create").HasAttribute("disabled"));
	}
}
