/*
 * Carries only the name of a folder to create.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class CreateFolderUi
	{
		public string FolderName { get; set; }
	}
}
