namespace TalleRex.Core.WebDavPortal.Server.Extensions;

public static class UriExtensions
{
	/// <summary>
	/// The URI with <paramref name="path"/> added as further path segments, joined by exactly one slash
	/// ("https://host/org" + "/Docs/a.txt" gives "https://host/org/Docs/a.txt"); an empty path leaves the URI as it is.
	/// </summary>
	public static Uri Append(this Uri uri, string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return uri;
		}

		return new Uri(uri.AbsoluteUri.TrimEnd('/') + "/" + path.TrimStart('/'));
	}
}
