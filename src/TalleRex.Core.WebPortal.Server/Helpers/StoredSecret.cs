namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Shared secret round-trip rule for config stored encrypted then returned over the API:
/// reuse the stored value while the flag is authoritative, otherwise take what was typed.
/// </summary>
internal static class StoredSecret
{
	public static string KeepOrReplace(bool useExisting, string typed) => useExisting ? string.Empty : typed ?? string.Empty;

	public static bool IsStored(string stored) => !string.IsNullOrEmpty(stored);

	public static bool IsStored(string stored, bool useExisting) => useExisting || IsStored(stored);
}
