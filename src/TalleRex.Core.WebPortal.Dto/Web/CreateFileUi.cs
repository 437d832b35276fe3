/*
 * Carries a file name and its text content.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class CreateFileUi
	{
		public string FileName { get; set; }
		public string FileContent { get; set; }
	}
}
