/*
 * Activity log status filter: All (0), Failed (1), Started (2) or Succeeded (3).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

public enum ActivityLogStatusUi
{
    All = 0,
    Failed,
    Started,
    Succeeded
}
