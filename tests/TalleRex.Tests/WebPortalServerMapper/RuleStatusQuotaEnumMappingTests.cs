using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Exchange Online inbox rule enums, the transport rule AD comparison attribute, an account's status and a plan
/// offer's quota reach the other side of WebMapper as the member they are, where the by-name conversion threw.
/// </summary>
public class RuleStatusQuotaEnumMappingTests
{
	[Fact]
	public void Inbox_rule_flag_importance_type_and_sensitivity_reach_the_exchange_online_rule()
	{
		// The provider's enums were empty: every chosen value threw on the way to New-/Set-InboxRule.
		var rule = WebMapper.ToExchangeOnlineMailboxRule(new ExchangeMailboxRuleUi
		{
			FlaggedForAction = MailboxrRuleFlaggedForActionUi.FollowUp,
			MarkImportance = MailboxrRuleImportanceUi.High,
			MessageTypeMatches = MailboxrRuleMessageTypeUi.Voicemail,
			WithSensitivity = MailboxrRuleSensitivityUi.CompanyConfidential
		});

		Assert.Equal(ExchangeOnlineMailboxRuleFlaggedForAction.FollowUp, rule.FlaggedForAction);
		Assert.Equal(ExchangeOnlineMailboxRuleImportance.High, rule.MarkImportance);
		Assert.Equal(ExchangeOnlineMailboxRuleMessageType.Voicemail, rule.MessageTypeMatches);
		Assert.Equal(ExchangeOnlineMailboxRuleSensitivity.CompanyConfidential, rule.WithSensitivity);
	}

	[Fact]
	public void Transport_rule_po_box_comparison_goes_both_ways_whatever_its_case()
	{
		// The cmdlet's POBox is the page's PoBox.
		var ui = WebMapper.ToExchangeOnlineTransportRuleUi(new ExchangeOnlineTransportRule { ApplyIfADComparisonAttribute = ExchangeOnlineTransportRuleADComparisonAttributeEnum.POBox })!;
		Assert.Equal(ExchangeOnlineTransportRuleAdComparisonAttribute.PoBox, ui.ApplyIfADComparisonAttribute);

		var back = WebMapper.ToExchangeOnlineTransportRule(new ExchangeOnlineTransportRuleUi { ExceptIfADComparisonAttribute = ExchangeOnlineTransportRuleAdComparisonAttribute.PoBox })!;
		Assert.Equal(ExchangeOnlineTransportRuleADComparisonAttributeEnum.POBox, back.ExceptIfADComparisonAttribute);
	}

	[Fact]
	public void Account_status_is_the_same_member_by_name_and_by_value()
	{
		// A locked account threw on its way to the page; an export status threw on its way back.
		Assert.Equal(ExchangeAccountStatusUi.LockedByAdministrator, WebMapper.ToExchangeAccountUi(new ExchangeAccount { AccountStatus = ExchangeAccountStatus.LockedByAdministrator })!.AccountStatus);
		Assert.Equal(ExchangeAccountStatus.PendingExportOnlineMailboxActiveUserArchives,
			WebMapper.ToExchangeAccount(new ExchangeAccountUi { AccountStatus = ExchangeAccountStatusUi.PendingExportOnlineMailboxActiveUserArchives })!.AccountStatus);

		// The Exchange Online mailbox row casts by value: an active mailbox showed as PendingMailboxCreation.
		Assert.Equal(ExchangeAccountStatusUi.Active, new ExchangeOnlineMailboxTableItem { AccountStatus = ExchangeAccountStatus.Active }.ToEOMailboxRow()!.AccountStatus);
	}

	[Fact]
	public void Offer_quota_key_goes_through_its_database_name()
	{
		// None, no quota key, threw for every offer row; on the page it is no quota kind.
		var ui = WebMapper.ToDataSetQuotaValueUi(new DataSetQuotaValue { QuotaName = "Web.Sites", Quota = Quota.None })!;
		Assert.Null(ui.Quota);

		// A portal quota that has no key goes back as None.
		Assert.Equal(Quota.None, WebMapper.ToDataSetQuotaValue(new DataSetQuotaValueUi { QuotaName = "Web.Sites", Quota = QuotaUi.Web_Sites })!.Quota);
	}

	[Fact]
	public void Quotas_that_pages_ask_for_are_asked_by_their_database_names()
	{
		// The hosted organizations list asks GetQuota for Org_HostedOrganizations, the scheduled task page
		// PackageHasQuota for AllowScheduleTaskWithInterval, the statistics sites list GetQuota for StatsSites; with no Quotas constant each answered 500.
		Assert.Equal("HostedSolution.Organizations", QuotaUi.Org_HostedOrganizations.ToStringValue());
		Assert.Equal("OS.ScheduledIntervalTasks", QuotaUi.AllowScheduleTaskWithInterval.ToStringValue());
		Assert.Equal("OS.MinimumTaskInterval", QuotaUi.ScheduleTaskMinInterval.ToStringValue());
		Assert.Equal("Web.StartStop", QuotaUi.WebStartStop.ToStringValue());
		Assert.Equal("Mail.Domains", QuotaUi.MailDomains.ToStringValue());
		Assert.Equal("Mail.IsDomainAdmin", QuotaUi.MailIsDomainAdmin.ToStringValue());
		Assert.Equal("Mail.MaxBoxSize", QuotaUi.Mail_MaxMailboxSize_1.ToStringValue());
		Assert.Equal("Mail.ForwardingAddresses", QuotaUi.Mail_Forwarding_0.ToStringValue());
		Assert.Equal("Stats.Sites", QuotaUi.StatsSites.ToStringValue());
	}
}
