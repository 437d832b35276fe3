using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.VerifiedId;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Verified ID: it is available only where the organization enables it and the service is configured
/// (a missing or disabled setting asks the service nothing), and a user without credential data reads
/// as such rather than as no answer.
/// </summary>
public class VerifiedIdControllerTests
{
	[Fact]
	public async Task Availability_needs_the_setting_and_the_service_and_a_missing_status_reads_as_no_credential_data()
	{
		var fakes = new OrganizationServiceFakes().On("IsVerifiedIdConfigured", true);
		var controller = new VerifiedIdController(fakes.Provider, null!);

		// No settings, or Verified ID off: not available, the service not asked.
		Assert.False(await controller.IsVerifiedIdAvailable(3));
		fakes.On("GetOrganizationGeneralSettingsExtended", new OrganizationGeneralSettings { EnableVerifiedId = false });
		Assert.False(await controller.IsVerifiedIdAvailable(3));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "IsVerifiedIdConfigured");

		// On: the service decides.
		fakes.On("GetOrganizationGeneralSettingsExtended", new OrganizationGeneralSettings { EnableVerifiedId = true });
		Assert.True(await controller.IsVerifiedIdAvailable(3));
		fakes.On("IsVerifiedIdConfigured", false);
		Assert.False(await controller.IsVerifiedIdAvailable(3));

		// No status at all is no credential data; a status is carried over with its details.
		var none = await controller.GetVerifiedIdStatus(3, 4);
		Assert.Equal(VerifiedIdCredentialStatusUi.NoCredentialData, none.Status);
		Assert.Null(none.Url);
		fakes.On("GetVerifiedIdStatus", new VerifiedIdCredentialInfo { Status = VerifiedIdCredentialStatus.NotRegistered, Url = "https://verify.test/x", PinCode = "1234" });
		var status = await controller.GetVerifiedIdStatus(3, 4);
		Assert.Equal((VerifiedIdCredentialStatusUi.NotRegistered, "https://verify.test/x", "1234"), (status.Status, status.Url, status.PinCode));
	}
}
