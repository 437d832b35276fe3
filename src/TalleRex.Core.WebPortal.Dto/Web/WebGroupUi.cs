/*
 * Names a group and lists member user names, starting empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebGroupUi
	{
		public string Name { get; set; }
		public List<string> Users { get; set; } = new List<string>();
	}
}
