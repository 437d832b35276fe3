namespace TalleRex.Core.Providers.Wsus.Console.Dto;

public class MoveComputerTargetArg
{
    public Guid TargetGroupId { get; set; }

    public string ComputerTargetId { get; set; } = string.Empty;
}
