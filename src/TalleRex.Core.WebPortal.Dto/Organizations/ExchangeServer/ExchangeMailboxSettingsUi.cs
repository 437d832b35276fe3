/*
 * Models the mailbox general settings page. It holds the settings themselves, plus a nested
 * options object of visibility flags that tells the page which sections to show. Both nested
 * objects are created together with the model, so Options and ProtectionReport are non-null unless
 * a caller replaces them.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Validators.Attributes;
using CoreValidators = System.ComponentModel.DataAnnotations;
using DtoMail = TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    public class ExchangeMailboxUiOptions
    {
        public bool DisabledVisible { get; set; }
        public bool HideFromAddressBookVisible { get; set; }
        public bool SecurityGroupExists { get; set; }
        public bool IsDailyJournalEmailEnabled { get; set; }
        public bool DisclaimerVisible { get; set; }
        public bool RetensionPolicyVisible { get; set; }
        public bool JournalingRulesVisible { get; set; }
    }

    /// <summary>
    /// Ui model for Exchange Server mailbox general settings page
    /// </summary>
    public class ExchangeMailboxSettingsUi
    {
        public bool HideFromAddressBook { get; set; }
        public bool Disabled { get; set; }
        public string ExchangeGuid { get; set; }
        public bool EmailSecurityEnabled { get; set; }
        /// <summary>
        /// DefaultProtectionReportFrequency always holds a value, while ProtectionReportFrequency
        /// is nullable, so the model can tell a mailbox with its own frequency apart from one with
        /// none set.
        /// </summary>
        public DtoMail.EmailSecurityRecipientProtectionReportFrequencyEnumUi DefaultProtectionReportFrequency { get; set; }
        public DtoMail.EmailSecurityRecipientProtectionReportFrequencyEnumUi? ProtectionReportFrequency { get; set; }
        public int MailboxPlanId { get; set; }
        /// <summary>
        /// The disclaimer and signature ids are nullable, so an absent choice is null rather than
        /// zero.
        /// </summary>
        public int? DisclaimerId { get; set; }
        public int? SignatureId { get; set; }
        public int? ReplySignatureId { get; set; }
        public bool EnableArchiving { get; set; }
        public bool MailboxPlanArchivingEnabled { get; set; }
        public ExchangeAccountType AccountType { get; set; }
        public int ArchiveSizeMB { get; set; }
        public int? ArchivingMailboxPlanId { get; set; }
        /// <summary>
        /// JournalingRuleId is a plain int here, so no rule reads as zero, unlike the nullable id
        /// on the mailbox table row.
        /// </summary>
        public int JournalingRuleId { get; set; }
        public JournalingRuleScopeUi JournalingRuleScope { get; set; }
        public ExchangeMailboxUiOptions Options { get; set; } = new ExchangeMailboxUiOptions();
        public EmailSecurityRecipientProtectionReportUi ProtectionReport { get; set; } = new EmailSecurityRecipientProtectionReportUi();
    }
}
