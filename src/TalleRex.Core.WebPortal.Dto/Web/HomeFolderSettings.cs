namespace TalleRex.Core.WebPortal.Dto.Web;

/// <summary>
/// Where a web site's or virtual directory's home points: a folder of the space (the default) or a URL it
/// redirects to (HttpRedirectEnabled).
/// </summary>
public enum HomeFolderSettings
{
    Folder,
    Url
}
