using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Virtualization.Replication;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Portal enums that WebMapper casts from their provider or Enterprise Server counterparts by value, or
/// converts by name, carry those counterparts' members at the same numbers: a value reaches the page as
/// the member it is, not as another member or a bare number, and a by-name conversion doesn't throw.
/// </summary>
public class UiEnumOrderMappingTests
{
	[Fact]
	public void Replica_frequency_is_cast_by_its_seconds_and_goes_back_by_name()
	{
		// The provider's frequency is Hyper-V's ReplicationFrequencySec (30, 300, 900); the page shows the same member.
		var ui = WebMapper.ToVmReplicationUi(new VmReplication { ReplicaFrequency = ReplicaFrequency.Seconds30 })!;
		Assert.Equal(ReplicaFrequencyUi.Seconds30, ui.ReplicaFrequency);
		Assert.Equal(ReplicaFrequencyUi.Minutes5, WebMapper.ToVmReplicationUi(new VmReplication { ReplicaFrequency = ReplicaFrequency.Minutes5 })!.ReplicaFrequency);

		// The page's choice goes back to the provider as the same frequency.
		var back = WebMapper.ToVmReplication(new VmReplicationUi { ReplicaFrequency = ReplicaFrequencyUi.Minutes15 })!;
		Assert.Equal(ReplicaFrequency.Minutes15, back.ReplicaFrequency);
	}

	[Fact]
	public void Device_type_and_property_filter_keep_every_server_member()
	{
		// An agent device is cast by value: it reaches the page as Agent, not as a number with no name.
		Assert.Equal(DeviceTypeUi.Agent, WebMapper.ToDeviceTypeUi(DeviceType.Agent));

		// A saved property filter on a member the page's enum lacked threw in the by-name mapping.
		var filter = WebMapper.ToDevicePropertyFilterModelUi(new DevicePropertyFilterModel { Name = "Domain", Value = DevicePropertyFilter.Domain })!;
		Assert.Equal(DevicePropertyFilterUi.Domain, filter.Value);
		Assert.Equal(DevicePropertyFilter.ReportingErrorsExists, WebMapper.ToDevicePropertyFilterModel(new DevicePropertyFilterModelUi { Value = DevicePropertyFilterUi.ReportingErrorsExists })!.Value);
	}

	[Fact]
	public void Transport_rule_sender_address_location_is_cast_to_its_own_member()
	{
		var ui = WebMapper.ToTransportRuleUi(new ExchangeTransportRule { Name = "Envelope check", SenderAddressLocation = ExchangeTransportRuleSenderAddressLocationEnum.HeaderOrEnvelope })!;

		Assert.Equal(ExchangeTransportRuleSenderAddressLocationEnumUi.HeaderOrEnvelope, ui.SenderAddressLocation);
		Assert.Equal(ExchangeTransportRuleSenderAddressLocationEnum.HeaderOrEnvelope, WebMapper.ToExchangeTransportRule(ui)!.SenderAddressLocation);
	}

	[Fact]
	public void Mail_settings_cast_by_number_keep_their_meaning()
	{
		// An out-of-office reply switched on in the page is switched on in Exchange, and read back as such.
		Assert.Equal(ExchangeOOFState.Enabled, WebMapper.ToExchangeOOFState(TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState.Enabled));
		Assert.Equal(TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.MailboxOutOfOfficeState.Disabled, WebMapper.ToMailboxOutOfOfficeState(ExchangeOOFState.Disabled));

		// A smart host route that logs in sends basic authentication; one that doesn't, none.
		static TalleRex.Providers.Base.HostedSolution.Journaling.AuthMechanisms Mechanism(TalleRex.Core.WebPortal.Dto.Shared.AuthMechanismsUi ui) =>
			WebMapper.ToEmailSecurityRoute(new TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailRouteUi { SmartHostAuthMechanism = ui })!.SmartHostAuthMechanism;
		Assert.Equal(TalleRex.Providers.Base.HostedSolution.Journaling.AuthMechanisms.BasicAuth, Mechanism(TalleRex.Core.WebPortal.Dto.Shared.AuthMechanismsUi.Login));
		Assert.Equal(TalleRex.Providers.Base.HostedSolution.Journaling.AuthMechanisms.None, Mechanism(TalleRex.Core.WebPortal.Dto.Shared.AuthMechanismsUi.None));

		// Moderation notifications reach PowerShell by name; a forwarding to a distribution list goes to a distribution group.
		Assert.Equal("Internal", WebMapper.ToExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags(
			TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups.ExchangeOnlineTransportModerationNotificationFlagsUi.Internal).ToString());
		Assert.Equal(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineRecipientType.DistributionGroup,
			WebMapper.ToExchangeOnlineRecipientType(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ExchangeOnlineRecipientTypeUi.DistributionList));
	}

	[Fact]
	public void Protection_report_frequency_is_the_day_count_of_the_create_user_page_and_the_organizations_settings()
	{
		// The create-user page offers "1" (daily) and "7" (weekly); the provider gets the member of that day count.
		static TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum Created(string days) =>
			WebMapper.ToCreateUserTaskExecuteDataModel(new TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser.OrgUserCreationModel { EmailProtectionReportFrequency = days })!.EmailProtectionReportFrequency;
		Assert.Equal(TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum.DailyProtectionSummaryOnly, Created("1"));
		Assert.Equal(TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum.MondayProtectionSummaryOnly, Created("7"));

		// The organization's settings page (Disabled 0, Daily 1, Weekly 7) reads the stored frequency by number.
		Assert.Equal(TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.EmailSecurityRecipientProtectionReportFrequency.Weekly,
			WebMapper.ToOrganizationGeneralSettingsUi(new OrganizationGeneralSettings { EmailProtectionReportFrequency = TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum.MondayProtectionSummaryOnly })!.EmailProtectionReportFrequency);
	}
}
