/*
 * Uploads one attachment as a file name, content type and Base64-encoded bytes.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public class TicketAttachmentRequestUi
	{
		public string FileName { get; set; } = "";
		public string ContentType { get; set; } = "";
		public string Base64Bytes { get; set; } = "";
	}
}
