using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's ActiveSync policy is saved with -1 for each limit left unset (never 0), the set
/// limits as given, and an error code from the mail server refused.
/// </summary>
public class ActiveSyncMailboxPolicyServiceTests
{
	[Fact]
	public async Task Unset_limits_are_sent_as_minus_one_and_an_error_code_is_refused()
	{
		var fakes = new OrganizationServiceFakes().On("SetActiveSyncPolicy", 0);
		var service = new ActiveSyncMailboxPolicyService(fakes.Provider);

		await service.UpdateActiveSyncPolicy(3, new ActiveSyncMailboxPolicyUi { MinPasswordLength = 8, PasswordHistory = 4, AttachmentsEnabled = true });

		// Attachment size, failed attempts, lock, expiry and refresh unset: -1; length and history as set.
		var args = fakes.ArgsOf("SetActiveSyncPolicy");
		Assert.Equal(true, args[2]);
		Assert.Equal(new object[] { -1, -1, 8, -1, -1, 4, -1 }, new[] { args[3], args[11], args[12], args[13], args[14], args[15], args[16] });

		fakes.On("SetActiveSyncPolicy", -2801);
		await Assert.ThrowsAsync<ApiException>(() => service.UpdateActiveSyncPolicy(3, new ActiveSyncMailboxPolicyUi()));
	}
}
