/*
 * Describes a statistics site in a package with a string site id, status, users and statistics
 * URL; the Users array starts null.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class StatsSiteUi
	{
		public int Id { get; set; }
		public int PackageId { get; set; }
		public string SiteId { get; set; }
		public string Name { get; set; }
		public string Status { get; set; }
		public StatsUserUi[] Users { get; set; }
		public string StatisticsUrl { get; set; }
	}
}
