/*
 * Comparison operators for log alerts, from GreaterThan (0) to EqualTo (4).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

public enum LogAlertConditionUi
{
    GreaterThan = 0,
    LessThan,
    GreaterThanOrEqual,
    LessThanOrEqual,
    EqualTo
}
