namespace TalleRex.Core.WebPortal.Dto.Settings;

public enum SettingsSource
{
    /// <summary>
    /// None takes 0, which makes platform (the host's settings) 1 and OverrideHost 2.
    /// </summary>
    None = 0,
    platform,
    OverrideHost,
    Own,
    PersonalizedView,
}
