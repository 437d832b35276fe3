namespace TalleRex.Core.Providers.Wsus.Console.Dto;

public class CreateComputerTargetGroupArg
{
    public string Name { get; set; } = string.Empty;

    /// <summary>Null creates a top-level group.</summary>
    public Guid? ParentId { get; set; }
}
