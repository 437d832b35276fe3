namespace TalleRex.EnterpriseServer.Base.AutomationIntegration;

/// <summary>
/// An entry of a lookup list (organizations, locations, domains, ...) offered to automation clients, keyed by a
/// <typeparamref name="T"/>: the swagger's dynamic lists read its "id" and "name" (PowerAutomateDynamicValueAttribute's
/// value path and title).
/// </summary>
public class LookupItem<T>
{
    public T Id { get; set; }
    public string Name { get; set; }
}
