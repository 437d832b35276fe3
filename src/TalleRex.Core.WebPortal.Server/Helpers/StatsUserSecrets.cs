using TalleRex.Providers.Base.Statistics;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Round-trips statistics user credentials across the API. Stored secrets are not sent
/// back: outgoing entries flag <c>UseExistingPassword</c> instead. On save, the flag is
/// honoured only when a stored user with the same name exists.
/// </summary>
internal static class StatsUserSecrets
{
	/// <summary>
	/// Stamps which outgoing entries have a stored secret so the client can keep it across
	/// a round-trip it never receives back.
	/// </summary>
	public static void MarkStored(StatsUserUi[] users, StatsUser[] source)
	{
		if (users is null)
		{
			return;
		}

		for (var i = 0; i < users.Length; i++)
		{
			var stored = source is not null && i < source.Length ? source[i] : null;
			users[i].UseExistingPassword = StoredSecret.IsStored(stored?.Password, stored?.UseExistingPassword == true);
		}
	}

	/// <summary>
	/// Whether a save will reuse any stored credential, which is what obliges the caller
	/// to read the stored set back before writing.
	/// </summary>
	public static bool NeedsStoredSite(StatsUserUi[] users) => users?.Any(u => u.UseExistingPassword) == true;

	/// <summary>
	/// For each entry flagged to reuse its stored secret and matched by user name in
	/// <paramref name="stored"/>, blanks the password so the stored one is kept. An entry
	/// with no stored match loses the flag and must carry a password of its own, otherwise
	/// it is rejected.
	/// </summary>
	public static void RestorePasswords(StatsUserUi[] users, StatsUser[] stored)
	{
		if (users is null)
		{
			return;
		}

		foreach (var user in users.Where(u => u.UseExistingPassword))
		{
			var prior = stored?.FirstOrDefault(s =>
				string.Equals(s.Username, user.Username, StringComparison.OrdinalIgnoreCase));

			if (prior is not null)
			{
				user.Password = null;
				continue;
			}

			// No stored secret to reuse: the caller must have supplied one.
			user.UseExistingPassword = false;

			if (string.IsNullOrEmpty(user.Password))
			{
				throw new ApiException($"User '{user.Username}' has no stored password. Enter a password for this user.");
			}
		}
	}
}
