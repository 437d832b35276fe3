using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.FtpAccounts.Edit.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>FTP account name input (part 043): a new account's name is the package owner's policy prefix and
/// suffix, with their placeholders filled in, around what is typed, and the input leaves room for both within the
/// policy's maximum length.</summary>
public class FtpUsernameInputTests
{
	[Fact]
	public async Task TheNameTakesTheOwnersAffixes_AndTheInputLeavesRoomForThem()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (packages, packageFake) = ControllerFake.Create<IPackageController>((name, _) =>
			name == nameof(IPackageController.GetPackageOwner) ? Task.FromResult(42) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(packages);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) =>
			name == nameof(IUsersController.GetUserInfo) ? Task.FromResult(new UserUi { UserId = 42, UserName = "bob" }) : throw new InvalidOperationException(name)).Controller);
		var (policies, policyFake) = ControllerFake.Create<IWebPoliciesController>((name, _) =>
			name == nameof(IWebPoliciesController.GetFtpPolicySettings)
				? Task.FromResult(new FtpPolicyUi { AccountNamePolicy = new UsernamePolicyUi { Enabled = true, Prefix = "[user_id]_", Suffix = "_[USER_NAME]", MinLength = 3, MaxLength = 20 } })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(policies);

		var cut = context.Render<UsernameInput>(p => p.Add(x => x.PackageId, 7).Add(x => x.Value, "web"));

		Assert.Equal(7, Assert.Single(packageFake.Calls).Args[0]);
		Assert.Equal(42, Assert.Single(policyFake.Calls).Args[0]);
		Assert.Equal(["42_", "_bob"], cut.FindAll(".ftp-username-affix").Select(a => a.TextContent));
		Assert.Equal("42_web_bob", cut.Instance.GetCompiledUsername());
		// 20 less "42_" and "_bob"
		Assert.Equal("13", cut.Find("input").GetAttribute("maxlength"));
	}

	[Fact]
	public async Task AnOffNamePolicy_AddsNoAffixesAndNoLengthLimit()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((_, _) => Task.FromResult(42)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { UserId = 42, UserName = "bob" })).Controller);
		// A policy that is off, though it still stores the affixes and lengths it had when on.
		context.Services.AddSingleton(ControllerFake.Create<IWebPoliciesController>((_, _) => Task.FromResult(new FtpPolicyUi { AccountNamePolicy = new UsernamePolicyUi { Enabled = false, Prefix = "[user_id]_", Suffix = "_ftp", MinLength = 3, MaxLength = 8 } })).Controller);

		var cut = context.Render<UsernameInput>(p => p.Add(x => x.PackageId, 7).Add(x => x.Value, "web"));

		cut.WaitForAssertion(() => Assert.False(cut.Find("input").HasAttribute("maxlength")));
		Assert.Empty(cut.FindAll(".ftp-username-affix"));
		Assert.Equal("web", cut.Instance.GetCompiledUsername());
	}
}
