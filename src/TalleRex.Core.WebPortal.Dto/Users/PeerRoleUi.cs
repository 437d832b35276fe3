/*
 * A role with its module permissions; PeerRoleModules starts as the shared empty array, so callers
 * can enumerate it without a null check.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PeerRoleUi
	  {
		    public int Id { get; set; }
		    public int OwnerUserId { get; set; }
		    public string Name { get; set; }
		    public bool Inheritable { get; set; }
		    public PeerRoleModuleModelUi[] PeerRoleModules { get; set; } =
		        Array.Empty<PeerRoleModuleModelUi>();
	  }
}
