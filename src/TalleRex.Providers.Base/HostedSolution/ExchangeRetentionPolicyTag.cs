namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeRetentionPolicyTag
{
    public int TagID { get; set; }
    public int ItemID { get; set; }
    public string TagName { get; set; }
    public ExchangeRetentionPolicyTagType TagType { get; set; }
    public int AgeLimitForRetention { get; set; }
    public ExchangeRetentionPolicyTagAction RetentionAction { get; set; }
}
