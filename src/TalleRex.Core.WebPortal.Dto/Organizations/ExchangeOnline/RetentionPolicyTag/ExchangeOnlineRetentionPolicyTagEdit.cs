using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;

/// <summary>
/// An Exchange Online retention tag being created or edited: what it applies to (Type, fixed once
/// created), after how many days (AgeLimitForRetention, -1 never) and what is done then.
/// </summary>
public class ExchangeOnlineRetentionPolicyTagEdit
{
    public string Id { get; set; }
    public string Name { get; set; }
    public ExchangeRetentionPolicyTagType? Type { get; set; }
    public int AgeLimitForRetention { get; set; }
    public ExchangeRetentionPolicyTagAction? RetentionAction { get; set; }
    public bool RetentionEnabled { get; set; }
}
