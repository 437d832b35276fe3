/*
 * Whether space settings use the host's settings (UseHost, 0) or override them (OverrideHost, 1).
 */
namespace TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;

public enum EditSettingsMode
{
    UseHost,
    OverrideHost
}
