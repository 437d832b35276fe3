namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites;

/// <summary>The actions that the web sites list offers for the checked sites (its dropdown's items); never stored or sent.</summary>
public enum WebSiteAction
{
    Start,
    Stop,
    RestartAppPool,
}

/// <summary>The pages that the web sites list links to: a site's edit page, the add page, and its space's, owner's and server's home.</summary>
public enum PageType
{
    WebsiteEdit,
    WebsiteAdd,
    PackageHome,
    UserHome,
    ServerHome,
}
