namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// The empty body that a proxy posts for a controller call that takes no arguments.
/// </summary>
public class NoParameters
{
}
