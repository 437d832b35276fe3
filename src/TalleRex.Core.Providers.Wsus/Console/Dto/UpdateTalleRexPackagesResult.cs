using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.Providers.Wsus.Console.Dto;

/// <summary>Result of publishing TalleRex's packages on the WSUS server.</summary>
public class UpdateTalleRexPackagesResult
{
    public ExternalLog Log { get; set; } = new ExternalLog();

    public string? PurviewInfoProtectionUrl { get; set; }
}
