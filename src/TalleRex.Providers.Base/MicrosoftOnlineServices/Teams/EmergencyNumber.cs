namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Emergency Number.
/// </summary>
public class EmergencyNumber
{
    public int Id { get; set; }
    public string EmergencyDialString { get; set; }
    public string EmergencyDialMask { get; set; }
    public string OnlinePstnUsage { get; set; }
    public int EmergencyCallRoutingPolicyId { get; set; }
    public int Index { get; set; }
    public EmergencyCallRoutingPolicy EmergencyCallRoutingPolicy { get; set; }
}
