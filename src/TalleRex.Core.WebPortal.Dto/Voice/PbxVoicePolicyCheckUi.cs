/*
 * Result of one voice policy check: expected versus actual identity, a status, a link flag, and
 * issue and detail lists that start empty so callers can append directly.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Voice
{
	  public class PbxVoicePolicyCheckUi
	  {
		    public string ExpectedIdentity { get; set; } = string.Empty;
		    public string ActualIdentity { get; set; } = string.Empty;
		    public PbxVoicePolicyStatusUi Status { get; set; }
		    public bool IsLinked { get; set; }
		    public List<string> Issues { get; set; } = new List<string>();
		    public List<PbxVoicePolicyDetailUi> Details { get; set; } = new List<PbxVoicePolicyDetailUi>();
	  }
}
