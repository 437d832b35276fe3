/*
 * Screen saver choices, with None as 0 and the savers numbered 1 to 6.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum ScreenSaverUi
{
    None = 0,
    Text3D,
    Blank,
    Bubbles,
    Mystify,
    Photos,
    Ribbons,
}
