/*
 * The two actions on employees: Lock (0) and Unlock (1).
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public enum EmployeesActionTypes
    {
        Lock,
        Unlock
    }
}
