/*
 * Writes audit-log entries for signature add-in events, limited process-wide to RecordsPerMinute
 * per UTC clock minute. Write first takes a slot and, if one is granted, appends the client IP and
 * a truncated User-Agent before passing the message to AuditLogHelper. DescribeUnverifiedToken
 * turns a JWT's algorithm, issuer, audiences, selected claims and expiry into one line for such
 * messages, with short markers for empty or unreadable input.
 */
using System;
using System.Linq;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;
using TalleRex.Core.WebDavPortal.Server.Filters;
using TalleRex.EnterpriseServer.Base.Tasks;

namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>
/// Writes bounded audit records for the browser signature add-in boundaries.
/// </summary>
public static class SignatureAddinAudit
{
	public const string TokenRefusedTaskName = "SignatureAddinTokenRefused";
	public const string MailboxDeniedTaskName = "SignatureAddinMailboxDenied";
	public const string LegacyIdentityTokenTaskName = "SignatureAddinLegacyIdentityToken";
	public const int RecordsPerMinute = 20;

	private const int MaxUserAgentLength = 256;
	private static readonly object Lock = new object();
	/// <summary>
	/// These counters are shared by all callers and are read or changed only while Lock is held.
	/// </summary>
	private static long _minute;
	private static int _records;

	public static void Write(HttpContext http, AuditLogSeverity severity, string taskName, string message)
	{
		// Records over the limit are dropped silently, before the request headers are read.
		if (!TakeSlot())
		{
			return;
		}

		string userAgent = http.Request.Headers.UserAgent.ToString();
		if (userAgent.Length > MaxUserAgentLength)
		{
			userAgent = userAgent.Substring(0, MaxUserAgentLength);
		}

		AuditLogHelper.WriteAuditLog(severity, taskName, $"{message} Client IP: {http.Connection.RemoteIpAddress}; User-Agent: {userAgent}");
	}

	/// <summary>
	/// Reads header and issuer metadata from a token. The signature is intentionally not verified.
	/// </summary>
	public static string DescribeUnverifiedToken(string token)
	{
		if (string.IsNullOrEmpty(token))
		{
			return "no token";
		}

		JwtSecurityToken jwt;
		try
		{
			jwt = new JwtSecurityTokenHandler().ReadJwtToken(token);
		}
		catch (ArgumentException)
		{
			// Only ArgumentException is caught here; other exception types from ReadJwtToken reach
			// the caller.
			return "not a readable JWT";
		}

		// A missing claim renders as "-". The user field takes upn and falls back to
		// preferred_username only when upn is absent.
		string Claim(string type) => jwt.Claims.FirstOrDefault(f => f.Type == type)?.Value ?? "-";
		string user = Claim("upn");
		return $"alg={jwt.Header.Alg ?? "-"}, iss={jwt.Issuer}, aud={string.Join(" ", jwt.Audiences)}, tid={Claim("tid")}, " +
			$"azp={Claim("azp")}, appid={Claim("appid")}, ver={Claim("ver")}, " +
			$"user={(user != "-" ? user : Claim("preferred_username"))}, expires={jwt.ValidTo:u}";
	}

	private static bool TakeSlot()
	{
		// The minute number is total UTC ticks divided by ticks per minute, so the count resets
		// whenever that number changes.
		long minute = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMinute;
		lock (Lock)
		{
			if (minute != _minute)
			{
				_minute = minute;
				_records = 0;
			}

			// The pre-increment lets calls 1 through 20 pass in a given minute and refuses call 21
			// onward. The count keeps rising until the next minute resets it to zero.
			return ++_records <= RecordsPerMinute;
		}
	}
}
