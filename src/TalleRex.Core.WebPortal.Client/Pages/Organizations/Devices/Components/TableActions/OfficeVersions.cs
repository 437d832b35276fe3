/*
 * Office versions listed newest first, so Office365 is 0 and Office2000 is 7.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;

public enum OfficeVersions
{
    Office365,
    Office2016,
    Office2013,
    Office2010,
    Office2007,
    Office2003,
    OfficeXP,
    Office2000
}
