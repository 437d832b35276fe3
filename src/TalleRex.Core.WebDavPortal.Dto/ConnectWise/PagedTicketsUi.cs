/*
 * One page of tickets with a Total count; defaults are page 1 of size 25.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public class PagedTicketsUi
	{
		public TicketUi[] Items { get; set; } = [];
		public int Total { get; set; }
		public int Page { get; set; } = 1;
		public int PageSize { get; set; } = 25;
	}
}
