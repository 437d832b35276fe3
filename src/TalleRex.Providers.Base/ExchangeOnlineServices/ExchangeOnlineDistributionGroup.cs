using TalleRex.Providers.Base.ExchangeOnlineServices.Enums;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A distribution group as Get-DistributionGroup returns it; the portal shows it as an account.
/// </summary>
public class ExchangeOnlineDistributionGroup : ExchangeOnlineAccount
{
    public UseMapiRichTextFormats UseMapiRichTextFormat { get; set; }
    public string DisplayCommandString { get; set; }
    public string UserManagedBy { get; set; }
    public string UniversalSecurityGroup { get; set; }
    public string UniversalDistributionGroup { get; set; }
    public string GlobalAddressList { get; set; }
    public Guid RowGuid { get; set; }
}
