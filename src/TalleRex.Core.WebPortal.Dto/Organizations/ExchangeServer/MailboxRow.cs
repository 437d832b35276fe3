/*
 * Describes one row of the mailbox table, flattening account identity, plan, status and
 * per-feature flags for display.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    public class MailboxRow
    {
        public int AccountId { get; set; }
        public int OrganizationLocationId { get; set; }
        public string DisplayName { get; set; }
        public string UserPrincipalName { get; set; }
        public string PrimaryEmailAddress { get; set; }
        public bool ArchiveEnabled { get; set; }
        /// <summary>
        /// ForwardingEnabled is the only nullable flag in the row, so a row can carry no forwarding
        /// state at all, while the other bools default to false.
        /// </summary>
        public bool? ForwardingEnabled { get; set; }
        public bool EmailSecurityEnabled { get; set; }
        public bool LitigationHoldEnabled { get; set; }
        public bool DailyJournalEmailEnabled { get; set; }
        public ExchangeAccountStatusUi AccountStatus { get; set; }
        public bool IsO365Account { get; set; }
        public bool IsO365PasswordSynced { get; set; }
        public bool O365WrongAccount { get; set; }
        public int LevelId { get; set; }
        public RecipientTypeDetails TypeDetails { get; set; }
        public string MailboxPlan { get; set; }
        public bool Disabled { get; set; }
        public bool Locked { get; set; }
        public bool AllowLitigationHold { get; set; }
        public bool MailboxDeleted { get; set; }
        public bool IsVip { get; set; }
        /// <summary>
        /// Nullable, so a row without a journaling rule carries null, unlike the plain int id on
        /// the create and settings models.
        /// </summary>
        public int? JournalingRuleId { get; set; }
    }
}
