namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Phishing threshold level of the anti-phishing policy. The numbers are Exchange Online's
/// PhishThresholdLevel values (1 to 4); Neutral stands for a value outside them.
/// </summary>
public enum Microsoft365SecurityAntiPhishThresholdLevelUi
{
    Neutral = 0,
    Standard = 1,
    Aggressive = 2,
    MoreAggressive = 3,
    MostAggressive = 4
}
