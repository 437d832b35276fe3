namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A status of a ConnectWise service board, as the portal's board-status list reads it.</summary>
public class ConnectWiseApiBoardStatus
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool ClosedStatus { get; set; }
    public bool Inactive { get; set; }
    public bool CustomerPortalFlag { get; set; }
    public int SortOrder { get; set; }
}
