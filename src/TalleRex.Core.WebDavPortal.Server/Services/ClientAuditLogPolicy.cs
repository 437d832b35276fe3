using System;
using System.Security.Claims;
using System.Threading.RateLimiting;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.Tasks;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public static class ClientAuditLogPolicy
    {
        public const string RateLimitPolicyName = "ClientAuditLog";

        public const int WritesPerWindow = 30;

        public const int MaxMessageLength = 8000;

        public static readonly TimeSpan Window = TimeSpan.FromMinutes(5);

        public static IServiceCollection AddClientAuditLogRateLimit(
            this IServiceCollection services)
        {
            return services.AddRateLimiter(options =>
            {
                options.RejectionStatusCode =
                    StatusCodes.Status429TooManyRequests;
                // Retry-After always states the full window (300 seconds), not the time left in
                // the current window.
                options.OnRejected = (context, _) =>
                {
                    context.HttpContext.Response.Headers.RetryAfter =
                        ((int)Window.TotalSeconds).ToString();
                    return ValueTask.CompletedTask;
                };
                // QueueLimit 0 rejects excess writes at once instead of holding them; at most 30
                // writes per partition per 5 minutes.
                options.AddPolicy(
                    RateLimitPolicyName,
                    http => RateLimitPartition.GetFixedWindowLimiter(
                        PartitionKey(http),
                        _ => new FixedWindowRateLimiterOptions
                        {
                            PermitLimit = WritesPerWindow,
                            Window = Window,
                            QueueLimit = 0
                        }));
            });
        }

        // Keyed by the org user name while signed in, falling back to the
        // client address, so one user cannot flood the log but several
        // people behind a shared IP are not denied together.
        public static string PartitionKey(HttpContext http)
        {
            var name = http.User.Identity;
            if (name != null && name.IsAuthenticated && name.Name != null)
            {
                return $"user:{name.Name}";
            }
            return $"address:{http.Request.GetClientIP()}";
        }

        // Anonymous callers can only log at information level, so a
        // warning or error entry cannot be planted without signing in.
        public static AuditLogSeverity Severity(
            AuditLogSeverity requested, bool signedIn)
        {
            return signedIn ? requested : AuditLogSeverity.Information;
        }

        // The caller's address is recorded alongside the message.
        public static string Message(
            string message, string? address, bool signedIn)
        {
            // The prefix counts toward MaxMessageLength, so a long message loses its tail, never
            // the prefix.
            var value = $"[{(signedIn ? "signed in" : "not signed in")}, " +
                        $"from {address ?? "unknown address"}] {message}";
            // Example: a 7990-character message plus a 40-character prefix gives 8030 characters,
            // cut to the first 8000.
            return value.Length <= MaxMessageLength
                ? value
                : value[..MaxMessageLength];
        }
    }
}
