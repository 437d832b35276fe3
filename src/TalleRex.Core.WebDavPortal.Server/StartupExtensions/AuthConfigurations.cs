/*
 * Sets up authentication with Cookies as the default scheme and a named InstanceMaintenanceBasic
 * scheme handled by InstanceMaintenanceAuthenticationHandler. A JWT bearer scheme is added only
 * when JWT:Secret is configured. SessionTimeoutMinutes is shared with the session setup, so cookie
 * expiry and session idle time stay equal.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using TalleRex.Core.WebDavPortal.Server.Security;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions;

public static class AuthConfigurations
{
    public static readonly int SessionTimeoutMinutes = 30;
    public static void AddCynedexAuth(this IServiceCollection services, IConfiguration configuration)
    {
        var authBuilder = services.AddAuthentication("Cookies").AddCookie(options =>
        {
            options.Cookie.HttpOnly = true;
            // With sliding expiration the 30-minute cookie is reissued once more than half its
            // lifetime has passed on a request. Activity therefore keeps the login alive, while 30
            // idle minutes end it.
            options.SlidingExpiration = true;
            options.ExpireTimeSpan = TimeSpan.FromMinutes(SessionTimeoutMinutes);
            // Unauthenticated requests get a bare 401 instead of the default redirect to a login
            // page.
            options.Events.OnRedirectToLogin = context =>
            {
                context.Response.StatusCode = 401;
                return Task.CompletedTask;
            };
            // Before the cookie is cleared, this tries a back-end logout through the
            // request-scoped proxy provider. A missing provider or any exception is skipped, so
            // the sign-out itself still completes.
            options.Events.OnSigningOut = async context =>
            {
                try
                {
                    var proxyProvider = context.HttpContext.RequestServices.GetService<IProxyProvider>();
                    if (proxyProvider is not null)
                        await proxyProvider.Users.LogoutAsync();
                }
                catch
                {
                    // Session cleanup on sign-out is best-effort.
                }
            };
        });

        // No options are configured here. Because Cookies stays the default scheme, endpoints must
        // name InstanceMaintenanceBasic explicitly to use it.
        authBuilder.AddScheme<Microsoft.AspNetCore.Authentication.AuthenticationSchemeOptions, InstanceMaintenanceAuthenticationHandler>(
            "InstanceMaintenanceBasic",
            null);

        // Without JWT:Secret no Bearer scheme is registered, and only the cookie and maintenance
        // schemes exist.
        if (!string.IsNullOrEmpty(configuration["JWT:Secret"]))
        {
            authBuilder.AddJwtBearer("Bearer", options =>
            {
                options.SaveToken = true;
                // HTTPS metadata is not required. Tokens must match JWT:ValidIssuer and
                // JWT:ValidAudience, and their signatures are checked against the keys
                // JwtSecretGuard derives from configuration.
                options.RequireHttpsMetadata = false;
                options.TokenValidationParameters = new TokenValidationParameters()
                {
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidAudience = configuration["JWT:ValidAudience"],
                    ValidIssuer = configuration["JWT:ValidIssuer"],
                    IssuerSigningKeys = JwtSecretGuard.ValidationKeys(configuration)
                };
            });
        }
    }
}
