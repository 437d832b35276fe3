using System.Runtime.Versioning;
using TalleRex.Base.OS;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

[SupportedOSPlatform("windows")]
public class HyperV2016 : HyperV2012R2
{
    public override bool IsInstalled()
    {
        var version = Runtime.OS.WindowsVersion;
        // Matches only the Windows2016 and Windows10 versions reported by the runtime.
        return version is WindowsVersions.Windows2016 or WindowsVersions.Windows10;
    }
}
