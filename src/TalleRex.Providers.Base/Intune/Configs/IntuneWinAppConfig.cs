using TalleRex.Providers.Base.Intune.Base;
using TalleRex.Providers.Base.Intune.Configs.WinApp;

namespace TalleRex.Providers.Base.Intune.Configs;

/// <summary>
/// Deployment settings of a Win32 (.intunewin) app: how it is detected (registry name and
/// version, strict or minimum), where the installer comes from and how it runs, and the device
/// requirements.
/// </summary>
public class IntuneWinAppConfig : IIntuneAppConfig
{
    public string ODataType => "#microsoft.graph.win32LobApp";
    public IntuneAppOs Os => IntuneAppOs.Win;
    public IntuneAppType Type => IntuneAppType.WinApp;

    public string NameInRegistry { get; set; }
    public bool IsStrictEquals { get; set; }
    public string Version { get; set; }
    public string InstallerUrl { get; set; }
    public bool UninstallOnUpdate { get; set; }
    public bool AllowCompanyPortalUninstall { get; set; }
    public string InstallerArgs { get; set; } = "/quiet";
    public RunAsAccount InstallBehavior { get; set; }
    public bool IsInstallerMsi { get; set; } = true;
    public int InstallMinutes { get; set; } = 60;
    public DeviceRestartBehavior RestartBehavior { get; set; }
    public WindowsArchitecture WindowsArchitecture { get; set; }
    public MinimumSupportedWindowsRelease MinimumSupportedWindowsRelease { get; set; }
    public int RequireDiskSpaceMb { get; set; }
    public int RequireRamMb { get; set; }
    public int RequireCpuNum { get; set; }
    public int RequireCpuMhz { get; set; }
    public bool UpdateOnVersionChange { get; set; }
}
