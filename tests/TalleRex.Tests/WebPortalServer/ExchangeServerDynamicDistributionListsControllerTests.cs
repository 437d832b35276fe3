using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A dynamic distribution group's message approval: who is notified of moderation is read and
/// saved by its name, with the moderators and the senders who bypass moderation.
/// </summary>
public class ExchangeServerDynamicDistributionListsControllerTests
{
	[Fact]
	public async Task Message_approval_keeps_its_notification_setting_and_moderators_both_ways()
	{
		var fakes = new OrganizationServiceFakes().On("GetDynamicDistributionGroupMessageApproval", new ExchangeDynamicDistributionGroupMessageApproval
		{
			ModerationEnabled = true,
			SendModerationNotifications = ExchangeDynamicDistributionGroupTransportModerationNotificationFlags.Internal,
			ModeratedBy = [new ExchangeAccount { AccountName = "boss" }],
			BypassModerationFromSendersOrMembers = [],
		});
		var controller = new ExchangeServerDynamicDistributionListsController(fakes.Provider, null!);

		var approval = await controller.GetMessageApproval(3, "sales-ddg");
		Assert.Equal((true, TransportModerationNotificationFlagsUi.Internal, "boss"),
			(approval.ModerationEnabled, approval.SendModerationNotifications, Assert.Single(approval.ModeratedBy).AccountName));

		await controller.UpdateMessageApproval(3, new MessageApprovalUi
		{
			ModerationEnabled = true, SendModerationNotifications = TransportModerationNotificationFlagsUi.Always,
			ModeratedBy = [new ExchangeAccountUi { AccountName = "boss", AccountStatus = ExchangeAccountStatusUi.Active }], BypassModerationFromSendersOrMembers = [],
		});
		var saved = (ExchangeDynamicDistributionGroupMessageApproval)fakes.ArgsOf("UpdateDynamicDistributionGroupMessageApproval")[1];
		Assert.Equal((ExchangeDynamicDistributionGroupTransportModerationNotificationFlags.Always, "boss"),
			(saved.SendModerationNotifications, Assert.Single(saved.ModeratedBy).AccountName));
	}
}
