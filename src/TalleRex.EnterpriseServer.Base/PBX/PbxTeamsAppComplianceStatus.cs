namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// Consent state of a tenant's Teams app; the portal shows these member names.
/// </summary>
public enum PbxTeamsAppComplianceStatus
{
    Compliant,
    PartialConsent,
    MissingPermissions,
    Unreachable
}
