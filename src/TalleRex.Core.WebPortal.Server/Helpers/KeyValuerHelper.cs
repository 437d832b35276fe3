using System.Collections.Specialized;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Turns the key/value settings arrays that the Enterprise Server returns into a StringDictionary.
/// </summary>
public static class KeyValuerHelper
{
	/// <summary>A later key overwrites an earlier one; a null array gives an empty dictionary.</summary>
	public static StringDictionary ToStringDictionary(this KeyValue[] settings)
	{
		var result = new StringDictionary();
		foreach (var setting in settings ?? [])
		{
			result[setting.Key] = setting.Value;
		}

		return result;
	}
}
