namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>The content of a downloaded ticket attachment.</summary>
public class ConnectWiseApiDocumentDownload
{
	public byte[] Bytes { get; set; }
	public string? ContentType { get; set; }
	public string? FileName { get; set; }
}
