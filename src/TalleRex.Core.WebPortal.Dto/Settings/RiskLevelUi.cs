/*
 * Risk levels rising from None (0) to Critical (4).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public enum RiskLevelUi
{
    None = 0,
    Low,
    Medium,
    High,
    Critical
}
