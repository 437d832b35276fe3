namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// One license a deleted user held, matched against what the organization can still assign.
/// </summary>
public class LicenseRestoreMatch
{
    public string CapturedName { get; set; }
    public string OfferId { get; set; }
    public string DisplayName { get; set; }
    public bool Matched { get; set; }
    public int QuotaAllocatedValue { get; set; }
    public int QuotaUsedValue { get; set; }
    public bool QuotaExhausted { get; set; }
    public bool RequiresBillableSeat { get; set; }
}
