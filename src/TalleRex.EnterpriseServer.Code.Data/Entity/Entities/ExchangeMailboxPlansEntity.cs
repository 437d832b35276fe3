using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// A mailbox plan (MailboxPlanType 0) or retention policy (1) of an organization: the quotas and protocols that a
/// mailbox set on it gets; sizes in MB, thresholds as percentages of the mailbox (or archive) size.
/// </summary>
[Table("ExchangeMailboxPlans")]
public class ExchangeMailboxPlansEntity
{
    [Key]
    public int MailboxPlanId { get; set; }

    public int ItemID { get; set; }

    [StringLength(300)]
    public string MailboxPlan { get; set; } = "";

    public int MailboxPlanType { get; set; }

    public bool IsDefault { get; set; }

    public int MailboxSizeMB { get; set; }

    public int MaxRecipients { get; set; }

    public int MaxSendMessageSizeKB { get; set; }

    public int MaxReceiveMessageSizeKB { get; set; }

    public bool EnablePOP { get; set; }

    public bool EnableIMAP { get; set; }

    public bool EnableOWA { get; set; }

    public bool EnableMAPI { get; set; }

    public bool EnableActiveSync { get; set; }

    public int IssueWarningPct { get; set; }

    public int ProhibitSendPct { get; set; }

    public int ProhibitSendReceivePct { get; set; }

    public int KeepDeletedItemsDays { get; set; }

    public bool HideFromAddressBook { get; set; }

    public bool AllowLitigationHold { get; set; }

    public int RecoverableItemsWarningPct { get; set; }

    public int RecoverableItemsSpace { get; set; }

    public string? LitigationHoldUrl { get; set; }

    public string? LitigationHoldMsg { get; set; }

    public int LitigationHoldDuration { get; set; }

    public bool Archiving { get; set; }

    public bool EnableArchiving { get; set; }

    public int ArchiveSizeMB { get; set; }

    public int ArchiveWarningPct { get; set; }

    [ForeignKey("ItemID")]
    [InverseProperty("ExchangeMailboxPlans")]
    public virtual ExchangeOrganizationsEntity Item { get; set; } = null!;

    [InverseProperty("MailboxPlan")]
    public virtual ICollection<ExchangeAccountsEntity> ExchangeAccounts { get; set; } = new List<ExchangeAccountsEntity>();
}
