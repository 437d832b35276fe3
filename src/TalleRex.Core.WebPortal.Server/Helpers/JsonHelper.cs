using Newtonsoft.Json.Linq;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// JSON reading that DeviceInfoHelper uses on a device's Info.
/// </summary>
public static class JsonHelper
{
	/// <summary>
	/// Parses the text and drops every property whose value is JSON null, at any depth, so that a key sent as null reads
	/// as absent (SelectToken gives null); null array entries stay. Text that is not JSON throws.
	/// </summary>
	public static JToken DeserializeExcludingNulls(string json)
	{
		var token = JToken.Parse(json);
		RemoveNullProperties(token);
		return token;
	}

	private static void RemoveNullProperties(JToken token)
	{
		if (token is JObject obj)
		{
			foreach (var property in obj.Properties().ToList())
			{
				if (property.Value.Type == JTokenType.Null)
				{
					property.Remove();
				}
				else
				{
					RemoveNullProperties(property.Value);
				}
			}
		}
		else if (token is JArray array)
		{
			foreach (var item in array)
			{
				RemoveNullProperties(item);
			}
		}
	}
}
