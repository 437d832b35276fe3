namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// The distribution groups (by e-mail address) an online mailbox belongs to.
/// </summary>
public class ExchangeOnlineMailboxMemberOfUi
{
    public string[] DistributionGroups { get; set; }
}
