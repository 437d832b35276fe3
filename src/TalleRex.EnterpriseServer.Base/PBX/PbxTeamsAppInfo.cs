namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// The Microsoft Entra (Teams) application linked to a Hercules tenant.
/// </summary>
public class PbxTeamsAppInfo
{
    public int PbxTenantId { get; set; }
    public Guid AzureTenantId { get; set; }
    public string? ApplicationClientId { get; set; }
    public string? DisplayName { get; set; }
    public DateTime? SecretExpirationUtc { get; set; }
    public PbxTeamsAppComplianceStatus ComplianceStatus { get; set; }
    public List<string>? MissingPermissions { get; set; }
}
