/*
 * Hide, Show and System are 0 to 2; the rest follow on, from Default at 3 to Stack at 11.
 */
namespace TalleRex.Core.WebPortal.Dto.Menu;

public enum HomeIconType
{
    Hide = 0,
    Show = 1,
    System = 2,
    Default,
    None,
    ThisMenu,
    Account,
    Organization,
    Standard,
    Disks2,
    ControlPanel,
    Stack,
}
