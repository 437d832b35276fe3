namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// The body that a proxy posts for a call without arguments: it serializes to an empty JSON object.
/// </summary>
public sealed class Empty;
