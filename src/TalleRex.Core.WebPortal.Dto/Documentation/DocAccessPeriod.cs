/*
 * Access periods valued in hours, so Week is 168 and Forever is -1.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public enum DocAccessPeriod
{
    Hours1 = 1,
    Hours12 = 12,
    Hours24 = 24,
    Week = 24 * 7,
    Month = 24 * 30,
    Forever = -1,
    Hours72 = 72
}
