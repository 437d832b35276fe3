namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: trusted site.
/// </summary>
public class TrustedSite
{
    public string Metadata { get; set; }
    public string Url { get; set; }
    public string Comment { get; set; }
    public bool IsInherited { get; set; }
    public TrustedSiteZone Zone { get; set; }
}
