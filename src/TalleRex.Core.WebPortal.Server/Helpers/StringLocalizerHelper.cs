/*
 * Looks up a localized string, trying a fallback key and then an optional literal default.
 */
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class StringLocalizerHelper
{
	public static string ValOrDefault(this IStringLocalizer loc, string key, string defaultKey, string defaultValue = null)
	{
		var val = loc[key].Value;
		// A missing resource comes back as its own key, which is how absence is detected.
		if (val == key)
		{
			val = loc[defaultKey];
			if (val == defaultKey && defaultValue != null)
			{
				val = defaultValue;
			}
		}

		return val;
	}
}
