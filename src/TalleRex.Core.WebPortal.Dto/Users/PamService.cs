/*
 * Groups shadow groups under a service id; the list is null until assigned.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PamService
	  {
		    public int ServiceId { get; set; }
		    public List<PamShadowGroup> ShadowGroups { get; set; }
	  }
}
