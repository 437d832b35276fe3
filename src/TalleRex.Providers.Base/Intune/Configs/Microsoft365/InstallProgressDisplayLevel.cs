namespace TalleRex.Providers.Base.Intune.Configs.Microsoft365;

/// <summary>
/// Whether the Office installer shows its progress (Full) or runs silently (None).
/// </summary>
public enum InstallProgressDisplayLevel
{
    None = 0,
    Full = 1
}
