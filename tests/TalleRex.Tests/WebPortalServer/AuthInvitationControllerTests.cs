using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Auth;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The invited user's password page: a captcha demand comes before any answer or error, and only a
/// negative code of the Enterprise Server is an error.
/// </summary>
public class AuthInvitationControllerTests
{
	private static AuthInvitationController Controller(OrganizationServiceFakes fakes)
	{
		var context = new DefaultHttpContext();
		context.Connection.RemoteIpAddress = IPAddress.Parse("203.0.113.7");
		return new AuthInvitationController(fakes.Provider) { ControllerContext = new ControllerContext { HttpContext = context } };
	}

	private static OrganizationServiceFakes Policy(bool captcha, int errorCode) => new OrganizationServiceFakes()
		.On("GetInviteUserPasswordPolicyByLinkCode", new AuthResultBase<InviteUserPasswordPolicyResult>
		{
			IsRecaptchaRequired = captcha, Result = new InviteUserPasswordPolicyResult { UserName = "bob", ErrorCode = errorCode },
		});

	private static OrganizationServiceFakes Change(bool captcha, int result) => new OrganizationServiceFakes()
		.On("ChangePasswordByLinkCode", new AuthResultBase<int> { IsRecaptchaRequired = captcha, Result = result });

	[Fact]
	public async Task A_captcha_demand_hides_the_answer_and_only_negative_codes_are_errors()
	{
		// The captcha demand wins over an error code and carries no policy.
		var fakes = Policy(true, -700);
		var captcha = await Controller(fakes).GetInviteUserPasswordPolicyByLinkCode("link", "");
		Assert.True(captcha.IsRecaptchaRequired);
		Assert.Null(captcha.Result);
		Assert.Equal(new object[] { "link", "", "203.0.113.7" }, fakes.ArgsOf("GetInviteUserPasswordPolicyByLinkCode"));

		// A negative code is an error; zero gives the invited user's policy.
		var error = await Assert.ThrowsAsync<ApiException>(() => Controller(Policy(false, -700)).GetInviteUserPasswordPolicyByLinkCode("link", "token"));
		Assert.Equal(-700, Assert.Single(error.Errors).Code);
		Assert.Equal("bob", (await Controller(Policy(false, 0)).GetInviteUserPasswordPolicyByLinkCode("link", "token")).Result.UserName);

		// The same order when the password is changed.
		Assert.True((await Controller(Change(true, -700)).ChangePasswordByLinkCode("link", "pw", "")).IsRecaptchaRequired);
		await Assert.ThrowsAsync<ApiException>(() => Controller(Change(false, -700)).ChangePasswordByLinkCode("link", "pw", "token"));
		Assert.False((await Controller(Change(false, 1)).ChangePasswordByLinkCode("link", "pw", "token")).IsRecaptchaRequired);
	}
}
