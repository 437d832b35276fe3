/*
 * Two removal timings: Immediately is 0 and the default, and After5Minutes is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

public enum EntraAccessAssignmentRemovingTypeUi
{
    Immediately = 0,
    After5Minutes = 1,
}
