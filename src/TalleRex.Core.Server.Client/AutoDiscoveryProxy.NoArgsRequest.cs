namespace TalleRex.Core.Server.Client;

public partial class AutoDiscoveryProxy
{
    /// <summary>
    /// The body of a call whose action takes no arguments: it serializes as an empty JSON object.
    /// </summary>
    public class NoArgsRequest
    {
    }
}
