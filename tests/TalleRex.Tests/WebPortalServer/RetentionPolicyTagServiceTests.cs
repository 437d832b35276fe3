using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;
using Ui = TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// An Exchange Online retention tag is edited with its type, action and age; a tag that does not
/// retain shows the unlimited age instead of a stale limit, and a saved tag keeps what the form set.
/// </summary>
public class RetentionPolicyTagServiceTests
{
	[Fact]
	public async Task A_tag_that_does_not_retain_shows_no_age_limit_and_a_saved_tag_keeps_the_form_values()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetRetentionPolicyTag"] = args => new ExchangeOnlineRetentionPolicyTag
		{
			Id = (string)args[1], Type = ExchangeRetentionPolicyTagType.Inbox, RetentionAction = ExchangeRetentionPolicyTagAction.MoveToArchive,
			AgeLimitForRetention = 30, RetentionEnabled = (string)args[1] == "on",
		};
		var service = new RetentionPolicyTagService(fakes.Provider);

		var retaining = await service.GetRetentionPolicyTag(1, "on");
		Assert.Equal((Ui.ExchangeRetentionPolicyTagType.Inbox, Ui.ExchangeRetentionPolicyTagAction.MoveToArchive, 30),
			(retaining.Type, retaining.RetentionAction, retaining.AgeLimitForRetention));
		Assert.Equal(-1, (await service.GetRetentionPolicyTag(1, "off")).AgeLimitForRetention);

		await service.Create(1, new ExchangeOnlineRetentionPolicyTagEdit { Name = "Old mail", Type = Ui.ExchangeRetentionPolicyTagType.SentItems, RetentionAction = Ui.ExchangeRetentionPolicyTagAction.PermanentlyDelete, AgeLimitForRetention = 365, RetentionEnabled = true });
		var saved = (ExchangeOnlineRetentionPolicyTag)fakes.ArgsOf("CreateRetentionPolicyTag")[1];
		Assert.Equal(("Old mail", ExchangeRetentionPolicyTagType.SentItems, ExchangeRetentionPolicyTagAction.PermanentlyDelete, 365, true),
			(saved.Name, saved.Type, saved.RetentionAction, saved.AgeLimitForRetention, saved.RetentionEnabled));
	}
}
