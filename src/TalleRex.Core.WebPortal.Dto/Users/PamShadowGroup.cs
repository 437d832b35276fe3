/*
 * A shadow group under a service, with its display name and whether authentication is required.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PamShadowGroup
	  {
		    public int Id { get; set; }
		    public int ServiceId { get; set; }
		    public string DisplayName { get; set; }
		    public string ShadowGroup { get; set; }
		    public bool RequiredAuthentication { get; set; }
	  }
}
