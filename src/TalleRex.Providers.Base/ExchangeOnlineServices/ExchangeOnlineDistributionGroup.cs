using TalleRex.Providers.Base.ExchangeOnlineServices.Enums;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A distribution group as Get-DistributionGroup returns it; the portal shows it as an account.
/// </summary>
public class ExchangeOnlineDistributionGroup : ExchangeOnlineAccount
{
    public UseMapiRichTextFormats UseMapiRichTextFormat { get; set; }
}
