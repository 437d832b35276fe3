namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A ConnectWise service priority, as the portal's priority list reads it.</summary>
public class ConnectWiseApiServicePriority
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int SortOrder { get; set; }
}
