// Stand-in for Microsoft.Web.Administration.ObjectState.
namespace Microsoft.Web.Administration;

public enum ObjectState
{
    Starting = 0,
    Started = 1,
    Stopping = 2,
    Stopped = 3,
    Unknown = 4
}
