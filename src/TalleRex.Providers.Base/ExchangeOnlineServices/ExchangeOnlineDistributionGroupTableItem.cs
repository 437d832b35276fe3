using TalleRex.Providers.Base.Common.Attributes;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A row of the distribution group list (Get-DistributionGroup).
/// </summary>
public class ExchangeOnlineDistributionGroupTableItem
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Alias { get; set; }

    [PsObjectProperty("PrimarySmtpAddress")]
    public string EmailAddress { get; set; }
}
