namespace TalleRex.EnterpriseServer.Base.DomainRegistrar;

/// <summary>
/// A top-level domain of the domain registrar policy: its product and its flag (a bit that the
/// products' quota values carry when they sell this top-level domain).
/// </summary>
public class PolicyTopLevelDoman
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? ProductId { get; set; }
    public long Flag { get; set; }
    public DateTime? DeletedAt { get; set; }
}
