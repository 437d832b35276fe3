namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum AutoRestartRequiredNotificationDismissalEnumUi
{
    NoPersist,
    /// <summary>The restart notification stays until the user closes it (the Enterprise Server's DisableAutoRequest, the same number).</summary>
    CloseTheNotification,
}
