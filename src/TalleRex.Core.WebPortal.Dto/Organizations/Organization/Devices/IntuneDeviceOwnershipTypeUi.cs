/*
 * Device ownership: Personal (0), Corporate (1) or Both (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
public enum IntuneDeviceOwnershipTypeUi
{
    Personal = 0,
    Corporate = 1,
    Both = 2
}
