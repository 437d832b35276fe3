namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Link of a retention policy tag to a mailbox plan (retention policy).
/// </summary>
public class ExchangeMailboxPlanRetentionPolicyTag
{
    public int PlanTagID { get; set; }
    public int TagID { get; set; }
    public int MailboxPlanId { get; set; }
    public string TagName { get; set; }
}
