using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

/// <summary>
/// The cloud update mode a device really runs under: its profile's mode while the device is ready for it
/// (Autopatch needs full readiness, and a device ready for Windows Update for Business only takes that instead),
/// else the profile's fallback.
/// </summary>
public static class CloudUpdateModeResolver
{
    /// <returns>The mode; null when the device is not ready and the fallback is Off (its own updates apply).</returns>
    public static CloudUpdateModeEnumUi? GetEffectiveMode(CloudUpdateModeEnumUi mode, CloudUpdateReadiness readiness,
        CloudUpdateFallbackModeEnum fallback)
    {
        switch (mode)
        {
            case CloudUpdateModeEnumUi.Autopatch:
            case CloudUpdateModeEnumUi.WufbAndAutopatchAndDriverUpdates:
                return readiness switch
                {
                    CloudUpdateReadiness.Ready => mode,
                    CloudUpdateReadiness.ReadyWufb => CloudUpdateModeEnumUi.WindowsUpdateForBusiness,
                    _ => GetFallbackMode(fallback)
                };
            case CloudUpdateModeEnumUi.WindowsUpdateForBusiness:
            case CloudUpdateModeEnumUi.MicrosoftToWufb:
            case CloudUpdateModeEnumUi.UpdateRing:
                return readiness == CloudUpdateReadiness.NotReady ? GetFallbackMode(fallback) : mode;
            default:
                return mode;
        }
    }

    private static CloudUpdateModeEnumUi? GetFallbackMode(CloudUpdateFallbackModeEnum fallback) =>
        fallback == CloudUpdateFallbackModeEnum.InheritDefaultUpdateType ? CloudUpdateModeEnumUi.SystemDefault : null;
}
