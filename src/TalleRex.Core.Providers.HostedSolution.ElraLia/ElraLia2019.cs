using System.Runtime.Versioning;

namespace TalleRex.Core.Providers.HostedSolution.ElraLia;

/// <summary>Minimum supported operating system: Windows Server 2019</summary>
[SupportedOSPlatform("windows")]
public class ElraLia2019 : ElraLia2016
{
    /// <summary>
    /// Adds nothing of its own: the 2016 result is returned unchanged.
    /// </summary>
    public override bool IsInstalled()
    {
        return base.IsInstalled();
    }
}
