/*
 * Extension helpers that find an installed application's version by name in a device's app list,
 * and turn an old Microsoft Office version into a release caption. GetOldOfficeCaption builds on
 * GetAppVersion.
 */
using System;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;

public static class AppHelper
{
    /// <summary>
    /// Returns the Version of the first app whose name contains appName, matched case-sensitively.
    /// When notContains is non-empty, names containing it are skipped. Returns null for a null
    /// array or no match. Apps with a null Name fail the first check, so the second Name check
    /// never sees null.
    /// </summary>
    public static string GetAppVersion(this AppUi[]? deviceApps, string appName, string? notContains = null)
    {
        if (deviceApps == null) return null;

        return deviceApps
            .FirstOrDefault(x => (x.Name?.Contains(appName) ?? false) && (string.IsNullOrEmpty(notContains) || !x.Name.Contains(notContains)))
            ?.Version;
    }

    public static string GetOldOfficeCaption(this AppUi[]? deviceApps)
    {
        var oldOfficeVersion = deviceApps?.GetAppVersion(AppNameConsts.OldOfficeAppName, "365");//Исключаем версии Microsoft Office 365
        if (string.IsNullOrEmpty(oldOfficeVersion))
        {
            return null;
        }
        // Only the major-version prefix decides: "15.0.4569" gives Office2013. An unlisted major
        // such as "13." falls through, and the raw version string is returned.
        if (oldOfficeVersion.StartsWith("16."))
        {
            return OfficeVersions.Office2016.ToString();
        }
        if (oldOfficeVersion.StartsWith("15."))
        {
            return OfficeVersions.Office2013.ToString();
        }
        if (oldOfficeVersion.StartsWith("14."))
        {
            return OfficeVersions.Office2010.ToString();
        }
        if (oldOfficeVersion.StartsWith("12."))
        {
            return OfficeVersions.Office2007.ToString();
        }
        if (oldOfficeVersion.StartsWith("11."))
        {
            return OfficeVersions.Office2003.ToString();
        }
        if (oldOfficeVersion.StartsWith("10."))
        {
            return OfficeVersions.OfficeXP.ToString();
        }
        if (oldOfficeVersion.StartsWith("9."))
        {
            return OfficeVersions.Office2000.ToString();
        }
        return oldOfficeVersion;
    }
}
