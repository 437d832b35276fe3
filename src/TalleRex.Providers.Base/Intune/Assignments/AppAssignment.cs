namespace TalleRex.Providers.Base.Intune.Assignments;

/// <summary>
/// Who an Intune app is assigned to: groups that must install it and groups it is offered to,
/// and whether it is required on all devices / for all users or offered to all users.
/// </summary>
public class AppAssignment
{
    public List<Guid> RequiredGroupIds { get; set; } = new();
    public bool RequiredAllDevices { get; set; }
    public bool RequiredAllUsers { get; set; }
    public List<Guid> AvailableGroupIds { get; set; } = new();
    public bool AvailableAllUsers { get; set; }
}
