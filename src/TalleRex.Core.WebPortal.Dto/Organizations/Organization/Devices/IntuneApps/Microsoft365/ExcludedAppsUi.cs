/*
 * Holds one on/off flag per suite application for ExcludedApps. Every flag is a plain bool that
 * starts false, so a new instance marks no application as excluded.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;

public class ExcludedAppsUi
{
    public bool Access { get; set; }
    public bool Bing { get; set; }
    public bool Excel { get; set; }
    public bool Groove { get; set; }
    public bool InfoPath { get; set; }
    public bool Lync { get; set; }
    public bool OneDrive { get; set; }
    public bool OneNote { get; set; }
    public bool Outlook { get; set; }
    public bool PowerPoint { get; set; }
    public bool Publisher { get; set; }
    public bool SharePointDesigner { get; set; }
    public bool Teams { get; set; }
    public bool Visio { get; set; }
    public bool Word { get; set; }
}
