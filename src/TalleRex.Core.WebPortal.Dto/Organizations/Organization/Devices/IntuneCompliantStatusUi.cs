/*
 * Intune compliance state, in which NotSet shares NotAvailable's default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum IntuneCompliantStatusUi 
{
    NotAvailable = 0,
    Compliant = 1,
    NotCompliant = 2,
    NotSet = NotAvailable,
}
