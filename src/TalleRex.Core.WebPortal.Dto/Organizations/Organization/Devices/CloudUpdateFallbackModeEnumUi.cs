namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// What a device does when it cannot take the cloud update mode (its profile's fallback); the
/// members are those the settings page and the server name.
/// </summary>
public enum CloudUpdateFallbackModeEnumUi
{
    Off,
    InheritDefaultUpdateType,
}
