using TalleRex.Core.WebPortal.Validators.Attributes;
using System.Security.Cryptography.X509Certificates;

namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;

public enum ScheduleMinSeverity
{
    /// <summary>
    /// ErrorOnly (2) is the strictest setting; InformationAndMore (0) is the unset default.
    /// </summary>
    InformationAndMore = 0,
    WarningAndMore = 1,
    ErrorOnly = 2,
    /// <summary>The names the policy schedule editor lists: the least severity a record needs to be saved.</summary>
    Info = InformationAndMore,
    Warning = WarningAndMore,
    Critical = ErrorOnly,
    // The add/edit page's default: every record is saved.
    Success = InformationAndMore
}
