namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>A reference to a ConnectWise company.</summary>
public class ConnectWiseCompanyReference
{
	public int Id { get; set; }
	public string Identifier { get; set; }
	public string Name { get; set; }
}
