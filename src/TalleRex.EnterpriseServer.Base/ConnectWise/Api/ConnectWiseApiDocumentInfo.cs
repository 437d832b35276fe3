namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A document attached to a ticket.</summary>
public class ConnectWiseApiDocumentInfo
{
	public int Id { get; set; }
	public string? FileName { get; set; }
	public long Length { get; set; }
}
