/*
 * Maps one file extension to a MIME type.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class MimeMapUi
	{
		public string Extension { get; set; }
		public string MimeType { get; set; }
	}
}
