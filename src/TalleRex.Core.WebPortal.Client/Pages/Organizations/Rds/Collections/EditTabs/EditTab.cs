namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

/// <summary>
/// The tabs of the RDS collection editor, in the order the editor shows them (the order of its tab-to-page map; the
/// collections list opens Users); Undefined (the default) is no tab.
/// </summary>
public enum EditTab
{
    Undefined,
    Users,
    Servers,
    ServerSettings,
    ClientSettings,
    UserExperience,
    Applications,
    CustomApplications,
    Sessions,
    Administrators,
    ProfileDisks
}
