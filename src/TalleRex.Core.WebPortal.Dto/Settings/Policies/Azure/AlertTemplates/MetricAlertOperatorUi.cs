/*
 * Metric alert operators with fixed numbers; unlike LogAlertConditionUi, Equals is 0 and
 * GreaterThan is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

public enum MetricAlertOperatorUi
{
	Equals				= 0,
	GreaterThan			= 1,
	GreaterThanOrEqual  = 2,
	LessThan			= 3,
	LessThanOrEqual		= 4,
	NotEquals			= 5
}
