
/*
 * Pairs a reseller user id with the reseller name.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class ResellerRow
	  {
		    public int ResellerUserID { get; set; }
		    public string ResellerName { get; set; }
	  }
}
