/*
 * Groups role modules under a name; IsOneColumn needs a non-null Modules list where every module
 * is Bool-typed, so an empty list gives true.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PeerRoleModuleGroup
	  {
		    public string DisplayName { get; set; }
		    public List<PeerRoleModuleModelUi> Modules { get; set; }
		    public bool IsOneColumn => Modules is not null && Modules.All(x => x.PermType == PeerPermTypeUi.Bool);
	  }
}
