using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;

/// <summary>
/// An Exchange Online retention policy and the retention tags linked to it.
/// </summary>
public class ExchangeOnlineRetentionPolicyUi
{
    public string Id { get; set; }
    public string Name { get; set; }
    public ExchangeOnlineRetentionPolicyTagUi[] Tags { get; set; }
}
