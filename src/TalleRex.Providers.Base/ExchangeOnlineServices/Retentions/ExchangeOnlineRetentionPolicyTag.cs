using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;

/// <summary>
/// A retention policy tag as Get-RetentionPolicyTag returns it. An AgeLimitForRetention of -1
/// means no age limit.
/// </summary>
public class ExchangeOnlineRetentionPolicyTag
{
    public string Id { get; set; }
    public string Name { get; set; }
    public ExchangeRetentionPolicyTagType Type { get; set; }
    public int AgeLimitForRetention { get; set; }
    public ExchangeRetentionPolicyTagAction RetentionAction { get; set; }
    public bool RetentionEnabled { get; set; }
}
