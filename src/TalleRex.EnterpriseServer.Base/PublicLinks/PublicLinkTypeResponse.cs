namespace TalleRex.EnterpriseServer.Base.PublicLinks;

/// <summary>
/// What a public link opens and whether it is still valid; Error says why the look-up failed.
/// </summary>
public class PublicLinkTypeResponse
{
    public bool Succeeded { get; set; }
    public PublicLinkType? PublicLinkType { get; set; }
    public bool IsExpired { get; set; }
    public string Error { get; set; }
}
