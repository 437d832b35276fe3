/*
 * Describes one statistics user on a site with name, admin and owner flags; the Common namespace
 * supplies WriteOnlySecret for the password.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class StatsUserUi
	{
		public string SiteId { get; set; }
		public string Username { get; set; }

		[WriteOnlySecret]
		public string Password { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public bool IsAdmin { get; set; }
		public bool IsOwner { get; set; }
		/// <summary>
		/// Starts true, while IsAdmin and IsOwner start false.
		/// </summary>
		public bool UseExistingPassword { get; set; } = true;
	}
}
