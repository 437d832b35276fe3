namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// An Exchange organization as the organization pickers list it: its item id and name.
/// </summary>
public class ExchangeOrganizationExt
{
    public int ItemId { get; set; }
    public string OrganizationName { get; set; }
}
