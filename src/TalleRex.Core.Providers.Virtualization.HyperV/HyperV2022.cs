using System.Runtime.Versioning;
using TalleRex.Base.OS;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

[SupportedOSPlatform("windows")]
public class HyperV2022 : HyperV2019
{
    /// <summary>
    /// Only a Windows11 version report counts as this generation.
    /// </summary>
    public override bool IsInstalled()
        => Runtime.OS.WindowsVersion == WindowsVersions.Windows11;
}
