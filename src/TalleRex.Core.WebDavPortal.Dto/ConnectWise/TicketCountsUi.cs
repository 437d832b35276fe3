/*
 * Holds seven ticket counts by status or category, each zero until set.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public class TicketCountsUi
	{
		public int New { get; set; }
		public int InProgress { get; set; }
		public int Open { get; set; }
		public int Critical { get; set; }
		public int Scheduled { get; set; }
		public int Waiting { get; set; }
		public int Closed { get; set; }
	}
}
