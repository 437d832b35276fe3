namespace TalleRex.Providers.Base.Intune.Configs.Microsoft365;

/// <summary>
/// Office bitness; names are Graph's values, numbers match OfficePlatformArchitectureUi.
/// </summary>
public enum OfficePlatformArchitecture
{
    None = 0,
    x86 = 1,
    x64 = 2,
    arm = 3,
    neutral = 4
}
