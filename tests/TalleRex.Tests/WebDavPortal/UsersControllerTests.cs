using System.Reflection;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server's profile page calls (UsersController).</summary>
public class UsersControllerTests
{
	private class OrganizationsOnlyProxies : DispatchProxy
	{
		public esOrganizations? Organizations;

		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
			targetMethod!.Name == "get_Organizations" ? Organizations : null;
	}

	[Fact]
	public async Task A_profile_saved_with_no_two_factor_method_is_refused_while_the_policy_requires_one()
	{
		// Every call of the organization controller answers true: the policy requires two-factor sign-in.
		var organizations = Recorder<IOrganizationController>.Create(true);
		var proxies = DispatchProxy.Create<IProxyProvider, OrganizationsOnlyProxies>();
		((OrganizationsOnlyProxies)(object)proxies).Organizations = new esOrganizations(null!, organizations, null!, null!, null!, null!, null!, null!);
		var controller = new UsersController(proxies, null!)
		{
			ControllerContext = new ControllerContext
			{
				HttpContext = new DefaultHttpContext
				{
					User = new ClaimsPrincipal(new ClaimsIdentity([new(ClaimTypes.Name, "ann@contoso.test"), new("AccountId", "3"), new("OrgItemId", "2")], "Cookies")),
				},
			},
		};

		await Assert.ThrowsAsync<ArgumentException>(() => controller.UpdateProfile(new AccountEdit { DisplayName = "Ann", TwoFactorProvider = null }));
		Assert.DoesNotContain(((Recorder<IOrganizationController>)(object)organizations).Calls, c => c.Name == nameof(IOrganizationController.SetUserGeneralSettings));
	}

	[Fact]
	public async Task An_authenticator_confirmation_code_starting_with_zero_is_sent_with_all_six_digits()
	{
		var authOtp = Recorder<IOrgUsersAuthOtpService>.Create(true);
		var proxies = DispatchProxy.Create<IProxyProvider, OrganizationsOnlyProxies>();
		((OrganizationsOnlyProxies)(object)proxies).Organizations = new esOrganizations(null!, null!, null!, null!, null!, authOtp, null!, null!);
		var controller = new UsersController(proxies, null!)
		{
			ControllerContext = new ControllerContext
			{
				HttpContext = new DefaultHttpContext
				{
					User = new ClaimsPrincipal(new ClaimsIdentity([new(ClaimTypes.Name, "ann@contoso.test"), new("AccountId", "3"), new("OrgItemId", "2")], "Cookies")),
				},
			},
		};

		Assert.True(await controller.SetAuthOtpSetup("JBSWY3DPEHPK3PXP", 12345));
		var call = ((Recorder<IOrgUsersAuthOtpService>)(object)authOtp).Calls.Single(c => c.Name == nameof(IOrgUsersAuthOtpService.SetAuthOtpSetup));
		Assert.Equal("012345", call.Args[3]);
	}
}
