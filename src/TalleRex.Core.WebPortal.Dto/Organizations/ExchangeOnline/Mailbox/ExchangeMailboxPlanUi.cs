namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// Written from its callers (the server's generated mapper to and from the provider's
/// ExchangeMailboxPlan, and the plan editor): an Exchange mailbox plan of an organization (ItemId).
/// Sizes are whole numbers; the percentages and the retention days may be left empty.
/// </summary>
public class ExchangeMailboxPlanUi
{
    public int ItemId { get; set; }
    public int MailboxPlanId { get; set; }
    public string? MailboxPlan { get; set; }
    public int MailboxPlanType { get; set; }
    public bool IsDefault { get; set; }
    public string? WSPUniqueName { get; set; }

    public int MailboxSizeMB { get; set; }
    public int MaxRecipients { get; set; }
    public int MaxSendMessageSizeKB { get; set; }
    public int MaxReceiveMessageSizeKB { get; set; }

    public bool EnablePOP { get; set; }
    public bool EnableIMAP { get; set; }
    public bool EnableOWA { get; set; }
    public bool EnableMAPI { get; set; }
    public bool EnableActiveSync { get; set; }
    public bool HideFromAddressBook { get; set; }

    public int? IssueWarningPct { get; set; }
    public int? ProhibitSendPct { get; set; }
    public int? ProhibitSendReceivePct { get; set; }
    public int? KeepDeletedItemsDays { get; set; }

    public bool AllowLitigationHold { get; set; }
    public int? RecoverableItemsWarningPct { get; set; }
    public int RecoverableItemsSpace { get; set; }
    public string? LitigationHoldUrl { get; set; }
    public string? LitigationHoldMsg { get; set; }
    public int LitigationHoldDuration { get; set; }

    public bool Archiving { get; set; }
    public bool EnableArchiving { get; set; }
    public int ArchiveSizeMB { get; set; }
    public int? ArchiveWarningPct { get; set; }
}
