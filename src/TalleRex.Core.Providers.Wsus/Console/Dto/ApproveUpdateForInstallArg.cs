namespace TalleRex.Core.Providers.Wsus.Console.Dto;

public class ApproveUpdateForInstallArg
{
    public Guid UpdateId { get; set; }

    public Guid TargetGroupId { get; set; }

    public bool IsApproved { get; set; }
}
