/*
 * Describes a stored attachment by document id, file name and size.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public class TicketAttachmentInfoUi
	{
		public int DocId { get; set; }
		public string FileName { get; set; } = "";
		public long FileSize { get; set; }
	}
}
