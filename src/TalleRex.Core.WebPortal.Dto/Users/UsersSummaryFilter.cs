/*
 * Users summary grouping; implicit values make ByStatus 0 and ByRole 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Users;

public enum UsersSummaryFilter
{
    ByStatus,
    ByRole
}
