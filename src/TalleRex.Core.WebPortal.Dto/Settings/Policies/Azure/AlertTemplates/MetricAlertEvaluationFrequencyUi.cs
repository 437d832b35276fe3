
/*
 * Evaluation frequencies named as ISO 8601 durations, from one minute (0) to one hour (4).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

public enum MetricAlertEvaluationFrequencyUi
{
	PT1M = 0,
	PT5M = 1,
	PT15M = 2,
	PT30M = 3,
	PT1H = 4
}
