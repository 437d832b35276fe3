using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// Settings of an online mailbox: protocols, policies (with the choices), archive and litigation
/// hold, unified messaging, and the portal's own options (e-mail security, daily journal,
/// disclaimer and signatures). The licence flags are null when unknown.
/// </summary>
public class ExchangeOnlineMailBoxFeaturesUi
{
    public bool HideFromAddressBook { get; set; }
    public string[] RoleAssignmentPolicies { get; set; }
    public string[] RetentionPolicies { get; set; }
    public string[] AddressBookPolices { get; set; }
    public ExchangeOnlineUmMailboxPolicyUi[] UmMailboxPolicies { get; set; }
    public string CurrentRoleAssignmentPolicy { get; set; }
    public string CurrentAddressBookPolicy { get; set; }
    public string CurrentRetentionPolicy { get; set; }
    public string PrevRetentionPolicy { get; set; }
    public string CurrentUmMailboxPolicy { get; set; }
    public string PhoneNumber { get; set; }
    public string SipResourceIdentifier { get; set; }
    public bool OwaEnabled { get; set; }
    public bool ImapEnabled { get; set; }
    public bool PopEnabled { get; set; }
    public bool MapiEnabled { get; set; }
    public bool ActiveSyncEnabled { get; set; }
    public bool OWAforDevicesEnabled { get; set; }
    public bool LitigationHold { get; set; }
    public bool LitigationHoldAvailable { get; set; }
    public bool MessageCopyForSentAsEnabled { get; set; }
    public bool MessageCopyForSendOnBehalfEnabled { get; set; }
    public bool ArchiveEnabled { get; set; }
    public bool AutoExpandingArchiveEnabled { get; set; }
    public bool? ArchiveLicensed { get; set; }
    public bool? AutoExpandingArchiveLicensed { get; set; }
    public string ExchangeLicenseNames { get; set; }
    public string StopwatchLog { get; set; }
    public string ExchangeGuid { get; set; }

    public bool IsEmailSecurityGroupExist { get; set; }
    public bool EmailSecurity { get; set; }
    public bool IsDailyJournalEmailEnabled { get; set; }
    public bool DailyJournalEmail { get; set; }
    public EmailSecurityRecipientProtectionReportFrequencyEnumUi? EmailProtectionReportFrequency { get; set; }
    public int? DisclaimerId { get; set; }
    public int? EmailSignatureId { get; set; }
    public int? EmailReplySignatureId { get; set; }
    public bool BlockLocalSignatures { get; set; }
}
