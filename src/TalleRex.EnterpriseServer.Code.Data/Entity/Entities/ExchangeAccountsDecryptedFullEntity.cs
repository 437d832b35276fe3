/*
 * Maps read-only query results from ExchangeAccountsDecryptedFull, a wider account row. It adds
 * text columns for the mailbox plan, the archiving plan and the organization location, plus Skype
 * for Business, RDS, pending-password and litigation-hold flags. Keyless means EF Core tracks no
 * changes, so rows are never inserted, updated or deleted through the context. Compared with
 * ExchangeAccountsDecryptedEntity it lacks RdsToken and RdsTokenExpirationDate, so code moving
 * between the two cannot rely on those fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ExchangeAccountsDecryptedFull")]
    [Keyless]
    public partial class ExchangeAccountsDecryptedFullEntity
    {
        /// <summary>
        /// With no key, identity resolution does not apply, so two query rows with the same
        /// AccountID come back as separate objects.
        /// </summary>
        public int AccountID { get; set; }
        public int ItemID { get; set; }
        public int AccountType { get; set; }
        public string AccountName { get; set; }
        public string DisplayName { get; set; }
        public string PrimaryEmailAddress { get; set; }
        public bool? MailEnabledPublicFolder { get; set; }
        [StringLength(200)]
        [Unicode(false)]
        public string MailboxManagerActions { get; set; }
        public string SamAccountName { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// The id here and the MailboxPlan text below are separate columns of the same row, and no
        /// mapping links them.
        /// </summary>
        public int? MailboxPlanId { get; set; }
        public string SubscriberNumber { get; set; }
        public string UserPrincipalName { get; set; }
        public int? ExchangeDisclaimerId { get; set; }
        public int? ArchivingMailboxPlanID { get; set; }
        public bool? EnableArchiving { get; set; }
        public bool? O365WrongAccount { get; set; }
        public int AccountStatus { get; set; }
        public int? LevelID { get; set; }
        public bool IsVIP { get; set; }
        public bool IsO365Account { get; set; }
        public bool IsO365PasswordSynced { get; set; }
        public int? JournalingRuleId { get; set; }
        public int? OrganizationLocationId { get; set; }
        public bool? MailboxDeleted { get; set; }
        public bool ExcludedFromIUReport { get; set; }
        public string AlternateEmailAddress { get; set; }
        public string AzureObjectId { get; set; }
        public byte[] AccountNameHash { get; set; }
        /// <summary>
        /// Both hash arrays are capped at 64 bytes, whereas AccountNameHash has no cap.
        /// </summary>
        [MaxLength(64)]
        public byte[] PrimaryEmailAddressHash { get; set; }
        [MaxLength(64)]
        public byte[] UserPrincipalNameHash { get; set; }
        [StringLength(255)]
        public string TwoFactorProvider { get; set; }
        public bool ExcludeFromMailchimpSync { get; set; }
        public int? DeviceProfileOverride { get; set; }
        public bool AutoRenewPassword { get; set; }
        public bool SavePasswordToVault { get; set; }
        public bool ExcludeFromUsersWithoutManagerReport { get; set; }
        /// <summary>
        /// These three bool? flags have no counterpart in ExchangeAccountsDecryptedEntity and may
        /// come back null.
        /// </summary>
        public bool? IsSkypeForBusinessUser { get; set; }
        public bool? IsRDSUser { get; set; }
        public bool? IsPendingPassword { get; set; }
        /// <summary>
        /// OrganizationLocationName, MailboxPlan and ArchivingMailboxPlan are each capped at 300
        /// characters.
        /// </summary>
        [StringLength(300)]
        public string OrganizationLocationName { get; set; }
        [StringLength(300)]
        public string MailboxPlan { get; set; }
        /// <summary>
        /// AllowLitigationHold is nullable, so a row without the value reads as null rather than
        /// false.
        /// </summary>
        public bool? AllowLitigationHold { get; set; }
        [StringLength(300)]
        public string ArchivingMailboxPlan { get; set; }
        public bool? IsBotAdmin { get; set; }
        public bool ExcludeFromMFACompliance { get; set; }
        [StringLength(1024)]
        public string ExclusionReasonMFACompliance { get; set; }
        public int? ExclusionReasonMFAComplianceUpdatedBy { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ExclusionReasonMFAComplianceUpdatedOn { get; set; }
        public bool ExcludeFromMFAEnforcement { get; set; }
        public bool ExcludeFromBlockLegacyAuthentication { get; set; }
        public bool IgnoreOversizedMailboxCondition { get; set; }
        public int? EmailSignatureId { get; set; }
        public int? PeerId { get; set; }
        public bool? MfaPassed { get; set; }
        public bool? IsBotDebugEnabled { get; set; }
        [StringLength(120)]
        public string DisabledTicketNumber { get; set; }
        public string DisabledReason { get; set; }
        public bool? DisabledByCustomer { get; set; }
    }
}
