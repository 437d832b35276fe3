namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// An Azure activity log operation of a resource type; Description may be null, the name is then shown.
/// </summary>
public class ActivityLogOperationUi
{
    public string Name { get; set; }
    public string? Description { get; set; }
}
