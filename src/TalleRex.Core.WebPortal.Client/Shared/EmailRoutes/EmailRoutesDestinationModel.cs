/*
 * Holds a destination host and port, both marked required, and joins them into one host-and-port
 * string.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;

public class EmailRoutesDestinationModel
{
    public const string Separator = ":";

    [LocRequired]
    public string Host { get; set; }

    [LocRequired]
    public int Port { get; set; }

    public override string ToString()
    {
        // Host "mail" with Port 25 gives "mail:25".
        return $"{Host}{Separator}{Port}";
    }
}
