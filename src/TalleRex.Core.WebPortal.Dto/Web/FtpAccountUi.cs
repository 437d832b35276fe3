/*
 * Describes an FTP account with its folder, read and write permissions and state flags, and the
 * owning user, package, server and service. The Common namespace supplies the WriteOnlySecret
 * attribute placed on both password fields.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class FtpAccountUi
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Folder { get; set; }

		[WriteOnlySecret]
		public string Password { get; set; }

		[WriteOnlySecret]
		public string ConfirmPassword { get; set; }
		public bool CanRead { get; set; }
		public bool CanWrite { get; set; }
		public bool Enabled { get; set; }
		public bool Locked { get; set; }
		/// <summary>
		/// Starts true, while the other flags here start false.
		/// </summary>
		public bool UseExistingPassword { get; set; } = true;
		/// <summary>
		/// The owner and host ids are nullable, so an unset id stays distinct from a real id of 0.
		/// </summary>
		public int? UserId { get; set; }
		public string UserName { get; set; }
		public int? PackageId { get; set; }
		public string PackageName { get; set; }
		public int? ServerId { get; set; }
		public int? ServiceId { get; set; }
		public string ServerName { get; set; }
	}
}
