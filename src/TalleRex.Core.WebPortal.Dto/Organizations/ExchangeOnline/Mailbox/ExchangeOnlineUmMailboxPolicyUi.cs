namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// A unified messaging mailbox policy with its dial plan.
/// </summary>
public class ExchangeOnlineUmMailboxPolicyUi
{
    public string Id { get; set; }
    public ExchangeOnlineUmDialPlanUi UmDialPlan { get; set; }
}
