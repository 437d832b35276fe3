/*
 * Maps one row of the ExchangeMailboxRules table into an Entity Framework Core entity. The row
 * describes a single mailbox rule. Most condition columns come in pairs: a plain column such as
 * SubjectContainsWords and an ExceptIf twin that holds the matching exception. The entity holds
 * data only and runs no logic. Every string column except From carries a length cap, so values
 * longer than the cap are rejected by validation or by the database.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The explicit table name ties the class to the existing ExchangeMailboxRules table, whatever
    /// the class or DbSet is called.
    /// </summary>
    [Table("ExchangeMailboxRules")]
    public class ExchangeMailboxRulesEntity
    {
        /// <summary>
        /// MailboxRuleID is the single primary key. Because it is an int key, EF Core treats it as
        /// database-generated by convention, so new rules should leave it at 0.
        /// </summary>
        [Key]
        public int MailboxRuleID { get; set; }
        /// <summary>
        /// ItemID is nullable and has no navigation property, so a rule row can exist without an
        /// owning item and nothing here enforces a foreign key.
        /// </summary>
        public int? ItemID { get; set; }
        [StringLength(255)]
        public string MailboxRuleName { get; set; }
        /// <summary>
        /// The plain bool flags map to non-null bit columns. A rule saved without setting them
        /// stores false, not null.
        /// </summary>
        public bool ValidateOnly { get; set; }
        public bool AddToNewMailboxesAutomatically { get; set; }
        public bool AlwaysDeleteOutlookRulesBlob { get; set; }
        [StringLength(512)]
        public string ApplyCategory { get; set; }
        [StringLength(512)]
        public string ApplySystemCategory { get; set; }
        [StringLength(512)]
        public string BodyContainsWords { get; set; }
        public bool Confirm { get; set; }
        [StringLength(128)]
        public string CopyToFolder { get; set; }
        public bool DeleteMessage { get; set; }
        [StringLength(512)]
        public string DeleteSystemCategory { get; set; }
        [StringLength(64)]
        public string DomainController { get; set; }
        [StringLength(512)]
        public string ExceptIfBodyContainsWords { get; set; }
        /// <summary>
        /// The int? condition and action values such as flags, importance, message type and
        /// sensitivity are kept as raw integers. A null means the condition is not set, and 0 is a
        /// real value, so keep the two apart.
        /// </summary>
        public int? ExceptIfFlaggedForAction { get; set; }
        [StringLength(512)]
        public string ExceptIfFrom { get; set; }
        [StringLength(512)]
        public string ExceptIfFromAddressContainsWords { get; set; }
        [StringLength(128)]
        public string ExceptIfFromSubscription { get; set; }
        public bool ExceptIfHasAttachment { get; set; }
        [StringLength(512)]
        public string ExceptIfHasClassification { get; set; }
        [StringLength(512)]
        public string ExceptIfHeaderContainsWords { get; set; }
        public int? ExceptIfMessageTypeMatches { get; set; }
        public bool ExceptIfMyNameInCcBox { get; set; }
        public bool ExceptIfMyNameInToBox { get; set; }
        public bool ExceptIfMyNameInToOrCcBox { get; set; }
        public bool ExceptIfMyNameNotInToBox { get; set; }
        /// <summary>
        /// The datetime column type follows SQL Server's datetime range, which starts in 1753. So
        /// DateTime.MinValue cannot be stored, and the time keeps only about 3 ms of precision.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? ExceptIfReceivedAfterDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ExceptIfReceivedBeforeDate { get; set; }
        [StringLength(512)]
        public string ExceptIfRecipientAddressContainsWords { get; set; }
        public bool ExceptIfSentOnlyToMe { get; set; }
        [StringLength(512)]
        public string ExceptIfSentTo { get; set; }
        [StringLength(512)]
        public string ExceptIfSubjectContainsWords { get; set; }
        [StringLength(512)]
        public string ExceptIfSubjectOrBodyContainsWords { get; set; }
        public int? ExceptIfWithImportance { get; set; }
        /// <summary>
        /// The size range comes as a separate nullable minimum and maximum. Either bound may be
        /// null, and nothing here checks that the minimum is at most the maximum.
        /// </summary>
        public int? ExceptIfWithinSizeRangeMaximum { get; set; }
        public int? ExceptIfWithinSizeRangeMinimum { get; set; }
        public int? ExceptIfWithSensitivity { get; set; }
        public int? FlaggedForAction { get; set; }
        public bool Force { get; set; }
        [StringLength(512)]
        public string ForwardAsAttachmentTo { get; set; }
        [StringLength(512)]
        public string ForwardTo { get; set; }
        /// <summary>
        /// From has no StringLength attribute, so its column length is left to the provider's
        /// default for unbounded strings, unlike the 512-character cap on ExceptIfFrom.
        /// </summary>
        public string From { get; set; }
        [StringLength(512)]
        public string FromAddressContainsWords { get; set; }
        [StringLength(128)]
        public string FromSubscription { get; set; }
        public bool HasAttachment { get; set; }
        [StringLength(512)]
        public string HasClassification { get; set; }
        [StringLength(512)]
        public string HeaderContainsWords { get; set; }
        public bool MarkAsRead { get; set; }
        public int? MarkImportance { get; set; }
        public int? MessageTypeMatches { get; set; }
        [StringLength(128)]
        public string MoveToFolder { get; set; }
        public bool MyNameInCcBox { get; set; }
        public bool MyNameInToBox { get; set; }
        public bool MyNameInToOrCcBox { get; set; }
        public bool MyNameNotInToBox { get; set; }
        public bool PinMessage { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ReceivedAfterDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ReceivedBeforeDate { get; set; }
        [StringLength(512)]
        public string RecipientAddressContainsWords { get; set; }
        [StringLength(512)]
        public string RedirectTo { get; set; }
        [StringLength(512)]
        public string SendTextMessageNotificationTo { get; set; }
        public bool SentOnlyToMe { get; set; }
        [StringLength(512)]
        public string SentTo { get; set; }
        public bool StopProcessingRules { get; set; }
        [StringLength(512)]
        public string SubjectContainsWords { get; set; }
        [StringLength(512)]
        public string SubjectOrBodyContainsWords { get; set; }
        public bool WhatIf { get; set; }
        public int? WithImportance { get; set; }
        public int? WithinSizeRangeMaximum { get; set; }
        public int? WithinSizeRangeMinimum { get; set; }
        public int? WithSensitivity { get; set; }
        [StringLength(512)]
        public string Comments { get; set; }
    }
}
