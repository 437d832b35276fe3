namespace TalleRex.Providers.Base.Intune.Configs.Microsoft365;

/// <summary>
/// The Office apps left out of a Microsoft 365 Apps install (true = not installed).
/// </summary>
public class ExcludedAppsConfig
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
