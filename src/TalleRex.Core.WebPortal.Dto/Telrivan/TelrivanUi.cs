/*
 * Pairs the service-enabled flag and an optional status warning with per-organization settings, a
 * list that starts empty rather than null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Dto.Telrivan
{
	  public class TelrivanUi
	  {
		    public bool IsTelrivanServiceEnabled { get; set; }
		    public string? StatusWarning { get; set; }
		    public List<TelrivanOrgItemSettings> TelrivanOrgItemSettings { get; set; } = new List<TelrivanOrgItemSettings>();
	  }
}
