namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;

/// <summary>
/// An Exchange Online retention tag as listed (and linked to a retention policy).
/// </summary>
public class ExchangeOnlineRetentionPolicyTagUi
{
    public string Id { get; set; }
    public string Name { get; set; }
}
