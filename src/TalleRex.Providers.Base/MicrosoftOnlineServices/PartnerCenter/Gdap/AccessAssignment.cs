namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

/// <summary>
/// An access assignment of a GDAP relationship (Status is the Graph status text, e.g. "active").
/// </summary>
public class AccessAssignment
{
    public string Id { get; set; }
    public AccessContainer AccessContainer { get; set; } = new();
    public AccessDetails AccessDetails { get; set; } = new();
    public string CreateDateTime { get; set; }
    public string LastModifiedDateTime { get; set; }
    public string Status { get; set; }
}
