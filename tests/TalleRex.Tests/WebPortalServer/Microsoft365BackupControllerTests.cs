using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Microsoft 365 Backup: a consent's code is read from the session once; backup targets are the
/// directory users with an object id, by name; billing values are sent trimmed, blanks as none.
/// </summary>
public class Microsoft365BackupControllerTests
{
	[Fact]
	public async Task A_consent_code_is_taken_once_and_users_and_billing_values_are_sent_as_the_backup_needs()
	{
		var fakes = new OrganizationServiceFakes().On("GetOrganizationUsersPaged", new OrganizationUsersPaged
		{
			PageUsers =
			[
				new OrganizationUser { DisplayName = "Zoe", AzureObjectId = "z", UserPrincipalName = "zoe@contoso.com" },
				new OrganizationUser { DisplayName = "Local", AzureObjectId = "" },
				new OrganizationUser { DisplayName = "Ann", AzureObjectId = "a", PrimaryEmailAddress = "ann@contoso.com", UserPrincipalName = "ann.upn@contoso.com" },
			]
		});
		var http = Request();
		var controller = new Microsoft365BackupController(fakes.Provider, null!) { ControllerContext = new ControllerContext { HttpContext = http } };

		// A consent answered with a code is taken (here it then lacks the recipient); the same key again has expired.
		http.Session.SetString("consent", "code=abc&state=m365backup|1|notify");
		Assert.StartsWith("The recipient address", (await controller.FinishM365BackupNotificationEnrolment("consent", 1)).ErrorMessage);
		Assert.Equal("OAuth session expired.", (await controller.FinishM365BackupNotificationEnrolment("consent", 1)).ErrorMessage);

		// A consent answered without a code is refused.
		http.Session.SetString("refused", "error=access_denied");
		Assert.Equal("No authorization code found.", (await controller.FinishM365BackupServiceAppRegistration("refused", 1, false)).ErrorMessage);

		// Users without an object id are left out; the rest are sorted by name, the sign-in name standing in for a missing address.
		var users = await controller.GetM365BackupDirectoryUsers(1);
		Assert.Equal([("a", "ann@contoso.com"), ("z", "zoe@contoso.com")], users.Select(u => (u.ObjectId, u.Email)));

		// Billing values are trimmed, blanks sent as none and the region in lower case.
		await controller.ProvisionM365BackupBillingPolicy(1, " sub-1 ", "  ", " WestEurope ");
		Assert.Equal(["sub-1", null, "westeurope"], fakes.ArgsOf("ProvisionM365BackupBillingPolicy").Skip(1).Cast<string?>());
	}
}
