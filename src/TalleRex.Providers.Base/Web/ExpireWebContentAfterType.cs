namespace TalleRex.Providers.Base.Web;

/// <summary>
/// Unit of the time after which web content expires; numbers match the portal's enum.
/// </summary>
public enum ExpireWebContentAfterType
{
    Days,
    Seconds,
    Minutes,
    Hours,
}
