/*
 * Row kinds for T2T migration output, from StatusTotal (0) to GrandTotal (4).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum T2TMigrationRowType
{
    StatusTotal,
    DescriptionTotal,
    DeviceRow,
    DeviceHistory,
    GrandTotal
}
