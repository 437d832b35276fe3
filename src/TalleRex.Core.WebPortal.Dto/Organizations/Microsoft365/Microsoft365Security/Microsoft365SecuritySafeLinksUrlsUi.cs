namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// One URL that Safe Links must not rewrite. IsGlobal marks an entry that comes from the global
/// policy rather than from the organization.
/// </summary>
public class Microsoft365SecuritySafeLinksUrlsUi
{
    public string Url { get; set; } = string.Empty;
    public bool IsGlobal { get; set; }
}
