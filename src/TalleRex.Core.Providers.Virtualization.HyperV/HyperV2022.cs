using System.Runtime.Versioning;
using TalleRex.Base.OS;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

[SupportedOSPlatform("windows")]
public class HyperV2022 : HyperV2019
{
    /// <summary>
    /// Windows Server 2022 and its client generation, Windows 11, count as this generation.
    /// </summary>
    public override bool IsInstalled()
        => Runtime.OS.WindowsVersion is WindowsVersions.Windows2022 or WindowsVersions.Windows11;
}
