namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDynamicDistributionGroupMessageApproval
{
    public ExchangeAccount[] BypassModerationFromSendersOrMembers { get; set; }
    public string DisplayName { get; set; }
    public Guid Id { get; set; }
    public ExchangeAccount[] ModeratedBy { get; set; }
    public bool ModerationEnabled { get; set; }
    public ExchangeDynamicDistributionGroupTransportModerationNotificationFlags SendModerationNotifications { get; set; }
}
