namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDynamicDistributionGroupMessageApproval
{
    public List<ExchangeAccount> BypassModerationFromSendersOrMembers { get; set; }
    public string DisplayName { get; set; }
    public Guid Id { get; set; }
    public List<ExchangeAccount> ModeratedBy { get; set; }
    public bool ModerationEnabled { get; set; }
    public ExchangeDynamicDistributionGroupTransportModerationNotificationFlags SendModerationNotifications { get; set; }
}
