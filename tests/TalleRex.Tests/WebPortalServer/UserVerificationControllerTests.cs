using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A verification request by text message, as the request form sends it (Mobile), needs the number and its
/// country code: without them it is refused before anything is sent. The request form of a user with no number
/// gets an empty one, which the form trims.
/// </summary>
public class UserVerificationControllerTests
{
	[Fact]
	public async Task A_text_message_request_without_a_number_is_refused_before_sending()
	{
		var fakes = new OrganizationServiceFakes();
		var controller = new UserVerificationController(fakes.Provider, null!, new Keys<ActiveUsersResetPasswordController>(),
			new PhoneNumberFormattingHelper(fakes.Provider));

		await Assert.ThrowsAsync<ApiException>(() => controller.UserVerificationRequest(new UserVerificationRequestModel
		{
			OrgItemId = 1, AccountId = 2, Reason = "lost phone", RequestType = UserRequestType.Mobile, CountryCode = "US",
		}));
		Assert.Empty(fakes.Calls);
	}

	[Fact]
	public async Task A_user_with_no_mobile_number_gets_a_request_form_whose_number_is_empty()
	{
		var fakes = new OrganizationServiceFakes().On("GetUserGeneralSettings", new TalleRex.Providers.Base.HostedSolution.OrganizationUser { DisplayName = "Ann Archer" });
		var controller = new UserVerificationController(fakes.Provider, null!, new Keys<ActiveUsersResetPasswordController>(),
			new PhoneNumberFormattingHelper(fakes.Provider));

		// The form trims it before sending.
		Assert.Equal("", (await controller.GetUserVerificationRequestModel(1, 2)).Mobile);
	}
}
