namespace TalleRex.EnterpriseServer.Base.Licensing;

/// <summary>
/// One quota that a licence grants: its id, name and value.
/// </summary>
public class LicenseFileQuota
{
    public int QuotaId { get; set; }
    public string QuotaName { get; set; }
    public int QuotaValue { get; set; }
}
