using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Daily is 0; Weekly and Monthly follow by position as 1 and 2.
/// </summary>
public enum TaskScheduleTypeUi
{
    Daily = 0,
    Weekly,
    Monthly,
    /// <summary>The devices service's default Winget schedule: on the given day of the week, as Weekly.</summary>
    Custom = Weekly,
}
