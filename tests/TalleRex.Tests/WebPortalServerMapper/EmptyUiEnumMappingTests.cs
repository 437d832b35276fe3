using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Replication;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// The by-name enum mappings of WebMapper throw for a value that the portal's enum lacks; these
/// portal enums carry their provider counterparts' members, so a rule, a domain or a virtual
/// machine that holds such a value reaches the page and goes back.
/// </summary>
public class EmptyUiEnumMappingTests
{
	[Fact]
	public void Mailbox_rule_conditions_and_actions_map_both_ways()
	{
		var rule = new ExchangeMailboxRule
		{
			MailboxRuleName = "Review",
			FlaggedForAction = MailboxrRuleFlaggedForAction.Review,
			WithImportance = MailboxrRuleImportance.High,
			MarkImportance = MailboxrRuleImportance.Low,
			MessageTypeMatches = MailboxrRuleMessageType.Signed,
			ExceptIfWithSensitivity = MailboxrRuleSensitivity.CompanyConfidential,
		};

		var ui = rule.ToExchangeMailboxRuleUi();

		Assert.Equal(MailboxrRuleFlaggedForActionUi.Review, ui.FlaggedForAction);
		Assert.Equal(MailboxrRuleImportanceUi.High, ui.WithImportance);
		Assert.Equal(MailboxrRuleImportanceUi.Low, ui.MarkImportance);
		Assert.Equal(MailboxrRuleMessageTypeUi.Signed, ui.MessageTypeMatches);
		Assert.Equal(MailboxrRuleSensitivityUi.CompanyConfidential, ui.ExceptIfWithSensitivity);

		// The page's rule goes back to the provider with the same values.
		var back = ui.ToExchangeMailboxRule();

		Assert.Equal(MailboxrRuleFlaggedForAction.Review, back.FlaggedForAction);
		Assert.Equal(MailboxrRuleImportance.High, back.WithImportance);
		Assert.Equal(MailboxrRuleMessageType.Signed, back.MessageTypeMatches);
		Assert.Equal(MailboxrRuleSensitivity.CompanyConfidential, back.ExceptIfWithSensitivity);
	}

	[Fact]
	public void Transport_rule_conditions_and_actions_map_both_ways()
	{
		var rule = new ExchangeTransportRule
		{
			Name = "Disclaimer",
			ApplyIfWithImportance = ExchangeTransportRuleWithImportanceEnum.High,
			ApplyIfRecipientInSenderList = ExchangeTransportRuleSenderRecipientSupervisionListEnum.Reject,
			ActionAddManagerAsRecipientType = ExchangeTransportRuleAddManagerAsRecipientTypeEnum.Bcc,
			ActionHtmlDisclaimerLocation = ExchangeTransportRuleDisclaimerLocationEnum.Prepend,
			ActionHtmlDisclaimerFallbackAction = ExchangeTransportRuleDisclaimerFallbackActionEnum.Reject,
			ActionNotifySender = ExchangeTransportRuleNotifySenderEnum.RejectUnlessSilentOverride,
			ExceptIfMessageTypeMatches = ExchangeTransportRuleMessageTypeMatchesEnum.ReadReceipt,
		};

		var ui = WebMapper.ToTransportRuleUi(rule)!;

		Assert.Equal(ExchangeTransportRuleWithImportanceEnumUi.High, ui.ApplyIfWithImportance);
		Assert.Equal(ExchangeTransportRuleSenderRecipientSupervisionListEnumUi.Reject, ui.ApplyIfRecipientInSenderList);
		Assert.Equal(ExchangeTransportRuleAddManagerAsRecipientTypeEnumUi.Bcc, ui.ActionAddManagerAsRecipientType);
		Assert.Equal(ExchangeTransportRuleDisclaimerLocationEnumUi.Prepend, ui.ActionHtmlDisclaimerLocation);
		Assert.Equal(ExchangeTransportRuleDisclaimerFallbackActionEnumUi.Reject, ui.ActionHtmlDisclaimerFallbackAction);
		Assert.Equal(ExchangeTransportRuleNotifySenderEnumUi.RejectUnlessSilentOverride, ui.ActionNotifySender);

		// The saved rule goes to the provider with the same values (the message type by name); a rule
		// with no incident report recipient saves without one.
		var back = WebMapper.ToExchangeTransportRule(ui)!;

		Assert.Equal(ExchangeTransportRuleWithImportanceEnum.High, back.ApplyIfWithImportance);
		Assert.Equal(ExchangeTransportRuleSenderRecipientSupervisionListEnum.Reject, back.ApplyIfRecipientInSenderList);
		Assert.Equal(ExchangeTransportRuleAddManagerAsRecipientTypeEnum.Bcc, back.ActionAddManagerAsRecipientType);
		Assert.Equal(ExchangeTransportRuleDisclaimerLocationEnum.Prepend, back.ActionHtmlDisclaimerLocation);
		Assert.Equal(ExchangeTransportRuleDisclaimerFallbackActionEnum.Reject, back.ActionHtmlDisclaimerFallbackAction);
		Assert.Equal(ExchangeTransportRuleNotifySenderEnum.RejectUnlessSilentOverride, back.ActionNotifySender);
		Assert.Equal(ExchangeTransportRuleMessageTypeMatchesEnum.ReadReceipt, back.ExceptIfMessageTypeMatches);
		Assert.Null(back.ActionGenerateIncidentReport);
	}

	[Fact]
	public void Accepted_domain_type_reaches_the_list_and_the_change_goes_back()
	{
		var row = WebMapper.ToOrganizationDomainNameUi(new OrganizationDomainName { DomainName = "contoso.com", DomainType = ExchangeAcceptedDomainType.InternalRelay });

		Assert.Equal(ExchangeAcceptedDomainTypeUi.InternalRelay, row!.DomainType);
		Assert.Equal(ExchangeAcceptedDomainType.ExternalRelay, WebMapper.ToExchangeAcceptedDomainType(ExchangeAcceptedDomainTypeUi.ExternalRelay));
	}

	[Fact]
	public void Virtual_machine_states_map_by_name()
	{
		var vm = WebMapper.ToVirtualMachineUi(new VirtualMachine { Name = "vm1", State = VirtualMachineState.Starting, ReplicationState = ReplicationState.NotReplicated, Heartbeat = OperationalStatus.LostCommunication, BootFromCD = true });

		Assert.Equal(OperationalStatusUi.LostCommunication, vm!.Heartbeat);
		Assert.Equal(VirtualMachineStateUi.Starting, vm.State);
		// a machine that isn't replicated is not shown as suspended (the replication tab offers Resume for that)
		Assert.Equal(ReplicationStateUi.NotReplicated, vm.ReplicationState);
		// the machine's page reads its boot order as BootFromCd
		Assert.True(vm.BootFromCd);
	}
}
