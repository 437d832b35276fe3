namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// One row of the Microsoft 365 apps user detail report: which Office apps a user ran on which
/// platform in the report period (the CSV's Yes/No columns).
/// </summary>
public class M365AppUserDetail
{
    public DateTime? ReportRefreshDate { get; set; }
    public string UserPrincipalName { get; set; }
    public DateTime? LastActivationDate { get; set; }
    public DateTime? LastActivityDate { get; set; }
    public int? ReportPeriod { get; set; }
    public bool OutlookWindows { get; set; }
    public bool WordWindows { get; set; }
    public bool ExcelWindows { get; set; }
    public bool PowerPointWindows { get; set; }
    public bool OneNoteWindows { get; set; }
    public bool TeamsWindows { get; set; }
    public bool OutlookMac { get; set; }
    public bool WordMac { get; set; }
    public bool ExcelMac { get; set; }
    public bool PowerPointMac { get; set; }
    public bool OneNoteMac { get; set; }
    public bool TeamsMac { get; set; }
    public bool OutlookMobile { get; set; }
    public bool WordMobile { get; set; }
    public bool ExcelMobile { get; set; }
    public bool PowerPointMobile { get; set; }
    public bool OneNoteMobile { get; set; }
    public bool TeamsMobile { get; set; }
    public bool OutlookWeb { get; set; }
    public bool WordWeb { get; set; }
    public bool ExcelWeb { get; set; }
    public bool PowerPointWeb { get; set; }
    public bool OneNoteWeb { get; set; }
    public bool TeamsWeb { get; set; }
}
