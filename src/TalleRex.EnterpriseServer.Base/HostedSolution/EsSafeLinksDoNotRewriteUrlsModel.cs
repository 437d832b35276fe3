namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A URL that Safe Links leaves unrewritten.
/// </summary>
public class EsSafeLinksDoNotRewriteUrlsModel
{
    public string Url { get; set; }
    public bool IsGlobal { get; set; }
}
