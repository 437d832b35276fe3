/*
 * Log alert severities 0 to 4: three named ones, then Sev3 and Sev4 by number.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

public enum LogAlertSeverityUi
{
    Critical = 0,
    Warning = 1,
    Informational = 2,
    Sev3 = 3,
    Sev4 = 4,
}
