using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The information-protection sign-in: the token state tells a missing token from a failing one,
/// and finishing the sign-in reports the provider's error before a missing code, and forgets the
/// stored answer whatever the outcome.
/// </summary>
public class AipPolicyControllerTests
{
	private static AipPolicyController Controller(OrganizationServiceFakes fakes, HttpContext context) =>
		new(fakes.Provider, null!, null!, null!, new AipTokenHealthCache()) { ControllerContext = new ControllerContext { HttpContext = context } };

	[Fact]
	public async Task The_token_state_and_the_finished_sign_in_follow_the_answers()
	{
		// A token that checks out is Ok, one that fails is Failed, and without a stored token there is none.
		async Task<RefreshTokenState> State(bool has, bool verified) =>
			await Controller(new OrganizationServiceFakes().On("HasAipRefreshToken", has).On("CheckAipRefreshToken", verified), Request()).GetRefreshTokenState();
		Assert.Equal(RefreshTokenState.Ok, await State(true, true));
		Assert.Equal(RefreshTokenState.Failed, await State(true, false));
		Assert.Equal(RefreshTokenState.NoRefreshTokenExists, await State(false, true));

		// The provider's error is reported, not the missing code; either way the stored answer is gone.
		var fakes = new OrganizationServiceFakes();
		var context = Request();
		context.Session.SetString("k", "error=access_denied&error_description=declined&state=1");
		var error = await Assert.ThrowsAsync<ApiException>(() => Controller(fakes, context).AuthProcessFinish(7, "k"));
		Assert.Equal(("access_denied", "declined"), (error.Errors.Single().Caption, error.Errors.Single().Message));
		Assert.Null(context.Session.GetString("k"));

		context.Session.SetString("k", "state=1");
		await Assert.ThrowsAsync<ApiException>(() => Controller(fakes, context).AuthProcessFinish(7, "k"));
		Assert.Null(context.Session.GetString("k"));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "CompleteAipAuthorization");
	}
}
