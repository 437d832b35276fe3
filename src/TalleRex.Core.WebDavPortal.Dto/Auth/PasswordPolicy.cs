/*
 * Password rules where each numeric limit is null when not set, plus a flag against matching the
 * user name.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public class PasswordPolicy
	{
		public int? MinLength { get; set; }
		public int? MaxLength { get; set; }
		public int? MinNumbers { get; set; }
		public int? MinUpperCase { get; set; }
		public int? MinSymbols { get; set; }
		public bool NotEqualToUserName { get; set; }
		public int? BreachTolerance { get; set; }
	}
}
