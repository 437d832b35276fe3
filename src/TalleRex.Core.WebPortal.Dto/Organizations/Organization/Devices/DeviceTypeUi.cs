namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The members of the Enterprise Server's DeviceType, in its order: the server's mappers cast it by value.
/// </summary>
public enum DeviceTypeUi
{
    AzureVM,
    Windows,
    AndroidPhone,
    Agent,
}
