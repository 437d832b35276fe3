using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's own spam filtering policies reach the page with their quarantine tags read by
/// name; a tag that is missing or names no policy takes the policy's default instead of failing the page.
/// </summary>
public class Microsoft365SecurityQuarantineTagsTests
{
	[Fact]
	public async Task Missing_or_unknown_quarantine_tags_take_the_defaults_and_named_ones_are_kept()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganizationMicrosoft365SecuritySettings", new EsOrganizationMicrosoft365SecuritySettingsModel
			{
				// Overridden with all three policies: only the organization's own are read.
				SpamFilteringOverrideGlobalPolicy = true,
				SpamFilteringAntiMalwarePolicy = new Microsoft365SecurityAntiMalwarePolicy { QuarantineTag = null, BulkQuarantineTag = "NotificationEnabled" },
				SpamFilteringAntiPhishPolicy = new Microsoft365SecurityAntiPhishPolicy { SpoofQuarantineTag = "NotificationEnabled", TargetedUserQuarantineTag = "unknown" },
				SpamFilteringAntiSpamPolicy = new Microsoft365SecurityAntiSpamPolicy { BulkQuarantineTag = "DefaultQuarantineTag" },
			});

		var settings = await new Microsoft365SecuritySettingsController(fakes.Provider, null!).GetSecuritySettings(1);

		// Anti-malware: a missing tag gives admin only; its spam tags as anti-spam's, a named one kept, a missing one full access.
		var malware = settings.SpamFilteringAntiMalwarePolicy!;
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy, malware.QuarantineTag);
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.NotificationEnabled, malware.BulkQuarantineTag);
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy, malware.SpamQuarantineTag);
		// Anti-phishing: a named tag is kept, a missing or unknown one gives full access.
		var phish = settings.SpamFilteringAntiPhishPolicy!;
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.NotificationEnabled, phish.SpoofQuarantineTag);
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy, phish.TargetedUserQuarantineTag);
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy, phish.MailboxIntelligenceQuarantineTag);
		// Anti-spam: the same, but high-confidence phish falls back to admin only.
		var spam = settings.SpamFilteringAntiSpamPolicy!;
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag, spam.BulkQuarantineTag);
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy, spam.SpamQuarantineTag);
		Assert.Equal(Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy, spam.HighConfidencePhishQuarantineTag);
	}
}
