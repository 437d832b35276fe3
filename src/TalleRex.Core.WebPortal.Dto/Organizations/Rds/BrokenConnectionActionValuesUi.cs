using System.Linq;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;
/// <summary>
/// Disconnect is 0, so an unset action reads as Disconnect, not LogOff.
/// </summary>
public enum BrokenConnectionActionValuesUi
{
    //Specifies disconnecting the client from the session.
    Disconnect = 0,

    //Specifies logging off the user from the session.
    LogOff = 1,
    //Specifies leaving the session as it is, so the client can reconnect to it.
    Ignore = 2
}
