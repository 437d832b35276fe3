/*
 * Fixed display names for the core portal, WebDAV and core WebDAV sites.
 */
namespace TalleRex.Core.WebPortal.Shared.Consts;

public static class PortalSiteNames
{
    public const string CorePortal = "TalleRex Portal Core";
    public const string WebDavPortal = "TalleRex WebDAV";
    public const string CoreWebDavPortal = "TalleRex CoreWebDAV";
}
