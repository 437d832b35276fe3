/*
 * Website states; Starting, Stopping, Pausing and Continuing lie between settled ones.
 */
namespace TalleRex.Core.WebPortal.Dto.Web;

public enum WebsiteStatus
{
    Unknown = 0,
    Starting = 1,
    Started = 2,
    Stopping = 3,
    Stopped = 4,
    Pausing = 5,
    Paused = 6,
    Continuing = 7
}
