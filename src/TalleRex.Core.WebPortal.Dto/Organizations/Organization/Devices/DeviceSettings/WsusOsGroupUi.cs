/*
 * Windows and Windows Server versions numbered 1 to 10; the numbers do not follow release order,
 * since WindowsServer2012R2 (6) comes before WindowsServer2012 (7).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
public enum WsusOsGroupUi
{
    Windows7 = 1,
    Windows8 = 2,
    Windows10 = 3,
    Windows11 = 4,
    WindowsServer2008R2 = 5,
    WindowsServer2012R2 = 6,
    WindowsServer2012 = 7,
    WindowsServer2016 = 8,
    WindowsServer2019 = 9,
    WindowsServer2022 = 10
}
