/*
 * Adds no members and inherits every field of WebVirtualDirectoryUi unchanged.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class SharedSslFolderUi : WebVirtualDirectoryUi
	{
	}
}
