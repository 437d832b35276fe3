using System.Text;
using TalleRex.EnterpriseServer.Base.StatisticsServers;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Builds the auto-post form used to sign the user into the configured statistics site.
/// Credentials are written as hidden inputs and are never placed in the URL.
/// </summary>
public static class StatsLoginPage
{
	/// <summary>
	/// Resolves the configured login target, requiring an absolute http(s) URL. Anything
	/// else (empty, malformed or non-http) yields <c>null</c>.
	/// </summary>
	public static Uri Target(StatsSiteLogin login)
	{
		if (!Uri.TryCreate(login?.Url, UriKind.Absolute, out var target)
			|| (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
		{
			return null;
		}

		return target;
	}

	public static string Render(StatsSiteLogin login)
	{
		var html = new StringBuilder();
		html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\">");
		html.Append("<meta name=\"referrer\" content=\"no-referrer\">");
		html.Append("<title>Statistics</title></head>");
		html.Append("<body onload=\"document.forms[0].submit()\">");
		html.Append("<form method=\"post\" action=\"").Append(Encode(login.Url)).Append("\">");

		foreach (var field in login.Fields ?? new Dictionary<string, string>())
		{
			AppendHidden(html, field.Key, field.Value);
		}
		if (!string.IsNullOrEmpty(login.PasswordField))
		{
			AppendHidden(html, login.PasswordField, login.Password);
		}

		html.Append("<button type=\"submit\">Continue</button>");
		html.Append("</form></body></html>");

		return html.ToString();
	}

	static void AppendHidden(StringBuilder html, string name, string value)
	{
		html.Append("<input type=\"hidden\" name=\"").Append(Encode(name)).Append("\" value=\"")
			.Append(Encode(value)).Append("\">");
	}

	static string Encode(string value) => System.Net.WebUtility.HtmlEncode(value ?? string.Empty);
}
