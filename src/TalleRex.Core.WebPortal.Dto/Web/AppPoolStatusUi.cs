/*
 * Application pool states; Unknown is zero, so it is the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Web;

public enum AppPoolStatusUi
{
    Unknown = 0,
    Starting = 1,
    Started = 2,
    Stopping = 3,
    Stopped = 4,
    Recycle = 5
}
