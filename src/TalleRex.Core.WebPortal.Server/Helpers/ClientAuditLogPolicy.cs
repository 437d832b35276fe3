using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.RateLimiting;
using TalleRex.EnterpriseServer.Base.Tasks;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Constants and helpers for the anonymous client audit-log endpoint: the
/// rate-limit policy that caps abuse of the unauthenticated endpoint (#3665),
/// the severity cap for callers who are not signed in (#3143), and the
/// tagging applied to stored messages.
/// </summary>
public static class ClientAuditLogPolicy
{
	/// <summary>Name of the rate-limit policy, applied to the anonymous endpoint only.</summary>
	public const string RateLimitPolicyName = "ClientAuditLog";

	/// <summary>Length of one rate-limit window.</summary>
	public static readonly TimeSpan Window = TimeSpan.FromMinutes(5);

	/// <summary>
	/// Writes allowed per <see cref="Window"/>, per caller. Generous enough for a
	/// user stuck in a loop producing real entries, while capping a scripted
	/// flood at a trickle.
	/// </summary>
	public const int WritesPerWindow = 30;

	/// <summary>Longest message stored; anything longer is truncated.</summary>
	public const int MaxMessageLength = 8000;

	/// <summary>
	/// Adds the rate-limit policy for the anonymous endpoint. Registered only in
	/// the portal's own process (<see cref="Program"/>) so the shared server
	/// hosts stay free of unrelated rate-limiting behavior.
	/// </summary>
	public static IServiceCollection AddClientAuditLogRateLimit(this IServiceCollection services)
	{
		// Rejected writes return 429 rather than the limiter's default status, so clients can tell
		// throttling apart from other failures.
		return services.AddRateLimiter(options =>
		{
			options.RejectionStatusCode = StatusCodes.Status429TooManyRequests;
			options.OnRejected = (context, _) =>
			{
				// Retry-After is always the full window in seconds (five minutes gives "300"), not
				// the time left in the current window.
				context.HttpContext.Response.Headers.RetryAfter = ((int)Window.TotalSeconds).ToString();
				return ValueTask.CompletedTask;
			};
			// QueueLimit 0 rejects a request beyond the 30 permits at once instead of holding it
			// until the window resets.
			options.AddPolicy(RateLimitPolicyName, http =>
				RateLimitPartition.GetFixedWindowLimiter(PartitionKey(http), _ =>
					new FixedWindowRateLimiterOptions
					{
						PermitLimit = WritesPerWindow,
						Window = Window,
						QueueLimit = 0
					}));
		});
	}

	/// <summary>One bucket per authenticated user, one per source address otherwise.</summary>
	public static string PartitionKey(HttpContext http)
	{
		// An authenticated identity whose Name is null falls through to the per-address bucket.
		var name = http.User.Identity is { IsAuthenticated: true } identity ? identity.Name : null;
		return name != null ? "user:" + name : "address:" + HttpRequestHelper.GetClientIP(http.Request);
	}

	/// <summary>
	/// Severity actually stored, decided by the caller's status alone (#3143):
	/// anyone who is not signed in is capped at Information no matter what the
	/// body claims; a signed-in caller keeps the requested severity.
	/// </summary>
	public static AuditLogSeverity Severity(AuditLogSeverity requested, bool signedIn) =>
		signedIn ? requested : AuditLogSeverity.Information;

	/// <summary>
	/// Message as persisted: truncated to the agreed maximum and tagged with the
	/// caller's status and source address, so entries written for anonymous
	/// users are visibly distinct from signed-in ones (#3519).
	/// </summary>
	public static string Message(string message, string address, bool signedIn)
	{
		// The tag is added before truncating, so the prefix always survives and only the end of
		// the message is cut. For example, a 40-character tag leaves room for 7960 characters of
		// message.
		var tagged = $"[{(signedIn ? "signed in" : "not signed in")}, from {address ?? "unknown address"}] {message}";
		return tagged.Length <= MaxMessageLength ? tagged : tagged[..MaxMessageLength];
	}
}
