/*
 * Holds a folder's name and path.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class IpSecureFolderUi
	{
		public string Name { get; set; }
		public string Path { get; set; }
	}
}
