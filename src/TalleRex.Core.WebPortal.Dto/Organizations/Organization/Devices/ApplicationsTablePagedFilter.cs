using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// A page of the installed applications list, optionally only the apps that have an Intune app.
/// </summary>
public class ApplicationsTablePagedFilter : TableSearchPagedFilter
{
    public bool IsIntuneAppsOnly { get; set; }
}
