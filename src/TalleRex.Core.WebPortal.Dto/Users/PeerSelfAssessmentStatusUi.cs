/*
 * Self-assessment status for one peer: tracked and included flags, last date in UTC, and overdue
 * state with an optional day count.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PeerSelfAssessmentStatusUi
	  {
		    public int PeerId { get; set; }
		    public bool IsTracked { get; set; }
		    public bool IsIncluded { get; set; }
		    public DateTime? LastSelfAssessmentDateUtc { get; set; }
		    public bool IsOverdue { get; set; }
		    public int? DaysOverdue { get; set; }
	  }
}
