namespace TalleRex.Core.Providers.Wsus.Console.Dto;

public class ComputerTargetGroup
{
    public Guid Id { get; set; }

    public string Name { get; set; } = string.Empty;

    /// <summary>Null for the top-level group.</summary>
    public Guid? ParentId { get; set; }
}
