namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum CloudUpdateModeEnumUi
{
    WindowsUpdateForBusiness,
    Autopatch,
    WsusToMicrosoft,
    MicrosoftToWufb,
    WufbDrivenWsus,
    SystemDefault,
    WufbAndAutopatchAndDriverUpdates,
    UserChoice,
    UpdateRing,
}
