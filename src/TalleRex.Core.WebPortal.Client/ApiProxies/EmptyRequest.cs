namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// The body posted to server actions that take no arguments (it serialises as "{}").
/// </summary>
public sealed class EmptyRequest
{
}
