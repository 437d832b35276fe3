namespace TalleRex.Core.Providers.Wsus.Console.Dto;

/// <summary>A computer known to WSUS and the groups it is in.</summary>
public class ComputerTarget
{
    public string Id { get; set; } = string.Empty;

    public string? FullDomainName { get; set; }

    public string OSDescription { get; set; } = string.Empty;

    public Guid[] ComputerTargetGroupIds { get; set; } = Array.Empty<Guid>();
}
