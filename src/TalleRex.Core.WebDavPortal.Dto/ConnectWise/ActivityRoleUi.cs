/*
 * Three activity roles, valued by position: Customer (0), Technician (1) and System (2).
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
	public enum ActivityRoleUi
    {
        Customer,
        Technician,
        System
    }
}
