/*
 * Identifies a MySQL service and database with a resource group type from the Packages namespace.
 */
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WordPressMySqlServer
	{
		public int ServiceId { get; set; }
		public int DatabaseId { get; set; }
		public string DatabaseName { get; set; }
		public ResourceGroupsUi ResourceGroup { get; set; }
	}
}
