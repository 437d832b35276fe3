namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: trusted site zone.
/// </summary>
public enum TrustedSiteZone
{
    Intranet,
    Trusted,
}
