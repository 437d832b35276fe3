namespace TalleRex.Providers.Base.Intune.Configs.WinApp;

/// <summary>
/// Processor architecture a Win32 app may install on; numbers match WindowsArchitectureUi.
/// </summary>
public enum WindowsArchitecture
{
    None = 0,
    X86 = 1,
    X64 = 2
}
