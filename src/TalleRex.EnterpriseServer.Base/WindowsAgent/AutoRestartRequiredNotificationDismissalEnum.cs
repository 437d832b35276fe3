namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: auto restart required notification dismissal enum.
/// </summary>
public enum AutoRestartRequiredNotificationDismissalEnum
{
    NoPersist,
    DisableAutoRequest,
}
