namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

/// <summary>
/// A quarantine policy (Get-QuarantinePolicy); EndUserQuarantinePermissionsValue is the bitmask of what
/// recipients may do with their quarantined messages, EsnEnabled whether quarantine notifications are sent.
/// </summary>
public class ExchangeOnlineQuarantinePolicy
{
    public string Identity { get; set; }
    public string Name { get; set; }
    public string PolicyType { get; set; }
    public int? EndUserQuarantinePermissionsValue { get; set; }
    public bool EsnEnabled { get; set; }
}
