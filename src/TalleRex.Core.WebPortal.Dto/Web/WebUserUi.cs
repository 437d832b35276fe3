/*
 * Describes a user with a name, password and group names; the password starts empty and
 * UseExistingPassword starts true.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebUserUi
	{
		public string Name { get; set; }

		[WriteOnlySecret]
		public string Password { get; set; } = string.Empty;
		public bool UseExistingPassword { get; set; } = true;
		public List<string> Groups { get; set; } = new List<string>();
	}
}
