namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>A note on a ConnectWise service ticket.</summary>
public class ConnectWiseApiTicketNote
{
	public int Id { get; set; }
	public string? Text { get; set; }
	public bool MarkAsDiscussion { get; set; }
	public bool MarkAsResolution { get; set; }
	/// <summary>Set when a contact (the customer) wrote the note.</summary>
	public string? ContactName { get; set; }
	/// <summary>Set when a member (staff) wrote the note.</summary>
	public string? MemberName { get; set; }
	public string? CreatedBy { get; set; }
	public DateTimeOffset DateCreated { get; set; }
}
