namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The clean-up steps an organization preselects and locks for disabling users, and what the
/// current user may change.
/// </summary>
public class DisableUserOptionsTemplate
{
    public bool IsAdmin { get; set; }
    public bool CanSetPassword { get; set; }
    public DisableUserOption[] SelectedOptions { get; set; }
    public DisableUserOption[] LockedOptions { get; set; }
}
