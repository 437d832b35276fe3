namespace TalleRex.EnterpriseServer.Base.AutomationIntegration;

/// <summary>
/// An entry of a lookup list (organizations, locations, domains, ...) offered to automation clients,
/// keyed by a <typeparamref name="T"/>. No caller reads a member of it yet.
/// </summary>
public class LookupItem<T>
{
}
