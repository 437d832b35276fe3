/*
 * Update day choices: EveryDay is 0, then Sunday to Saturday take 1 to 7, one above
 * System.DayOfWeek's numbering.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum WindowsUpdateDayOfWeenUi
{
    EveryDay = 0,
    Sunday,
    Monday,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday,
}
