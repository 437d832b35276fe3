namespace TalleRex.Core.WebPortal.Dto.Settings;

public enum SettingsSource
{
    /// <summary>
    /// None takes 0, which makes UseHost 1 and OverrideHost 2.
    /// </summary>
    None = 0,
    UseHost,
    OverrideHost
}
