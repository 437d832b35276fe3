
/*
 * Activity log event levels, with All (0) before Critical (1) to Verbose (5).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

public enum ActivityLogEventLevelUi
{
    All = 0,
    Critical,
    Error,
    Warning,
    Informational,
    Verbose,
}
