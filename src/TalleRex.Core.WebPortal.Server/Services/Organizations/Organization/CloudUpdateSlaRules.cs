using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

/// <summary>
/// How long a device may leave a critical update uninstalled before it breaches the patch SLA.
/// </summary>
public static class CloudUpdateSlaRules
{
    /// <summary>
    /// Under a cloud mode Microsoft installs the updates on the profile's schedule, so the SLA is no shorter than the
    /// deferral plus the deadline plus its grace period, and none while quality updates are paused; under any other
    /// mode (or none) the profile's patch SLA (<paramref name="baselineDays"/>) holds.
    /// </summary>
    /// <returns>The days; null when no SLA applies.</returns>
    public static int? GetCriticalUpdateSlaDays(int baselineDays, CloudUpdateModeEnumUi? effectiveMode, int deferralDays,
        int deadlineDays, int gracePeriodDays, bool qualityUpdatesPaused)
    {
        if (!IsCloudManaged(effectiveMode))
            return baselineDays;

        if (qualityUpdatesPaused)
            return null;

        return Math.Max(baselineDays, deferralDays + deadlineDays + gracePeriodDays);
    }

    private static bool IsCloudManaged(CloudUpdateModeEnumUi? mode) => mode is CloudUpdateModeEnumUi.WindowsUpdateForBusiness
        or CloudUpdateModeEnumUi.Autopatch or CloudUpdateModeEnumUi.WufbAndAutopatchAndDriverUpdates
        or CloudUpdateModeEnumUi.MicrosoftToWufb or CloudUpdateModeEnumUi.UpdateRing;
}
