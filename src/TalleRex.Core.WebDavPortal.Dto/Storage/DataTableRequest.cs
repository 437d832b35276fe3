/*
 * Paging, search and sort input for a table; defaults are 25 rows from offset 0, sorted ascending
 * by Name.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    public class DataTableRequest
	{
		public int Draw { get; set; }

		public int Length { get; set; } = 25;
		public int Start { get; set; }
		public string? Search { get; set; }

		public string SortColumn { get; set; } = "Name";
		public bool SortDescending { get; set; }
	}
}
