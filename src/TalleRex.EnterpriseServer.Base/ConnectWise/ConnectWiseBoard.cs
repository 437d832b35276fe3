namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>A ConnectWise service or project board.</summary>
public class ConnectWiseBoard
{
	public int Identifier { get; set; }
	public string Name { get; set; }
	public bool IsProjectBoard { get; set; }
}
