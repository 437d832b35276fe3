/*
 * Metric alert severities, from Sev0 (0) to Sev4 (4).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

public enum MetricAlertSeverityUi
{
    Sev0				= 0,
    Sev1,
    Sev2,
    Sev3,
    Sev4,
}
