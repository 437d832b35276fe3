/*
 * Pairs a MySQL user id with its user name.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WordPressMySqlUser
	{
		public int UserId { get; set; }
		public string UserName { get; set; }
	}
}
