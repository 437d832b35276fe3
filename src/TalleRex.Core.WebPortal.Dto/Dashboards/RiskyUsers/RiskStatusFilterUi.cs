/*
 * Risk status filter: active, cleared, or All for both.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;

public enum RiskStatusFilterUi
{
    Active,
    Cleared,
    All
}
