using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;

/// <summary>
/// A retention policy: an Exchange mailbox plan of the retention kind with the tags it holds.
/// </summary>
public class RetentionPolicyUi
{
    public int ItemId { get; set; }
    public int MailboxPlanId { get; set; }
    public string MailboxPlan { get; set; }
    public int MailboxPlanType { get; set; }
    public bool IsDefault { get; set; }
    public List<RetentionPolicyTagUi> SelectedTags { get; set; } = [];
    public List<string> EditableProperties { get; set; }
    public List<string> ReadonlyProperties { get; set; }
    public List<string> HiddenProperties { get; set; }
    public bool OnlyForSelectPolicyPage { get; set; }
}
