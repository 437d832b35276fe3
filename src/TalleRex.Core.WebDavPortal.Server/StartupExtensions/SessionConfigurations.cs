/*
 * Configures session cookies: the idle timeout equals the authentication cookie's 30 minutes, and
 * the cookie is HTTP-only, essential and sent only over HTTPS.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions ;

public static class SessionConfigurations
{
    public static void AddCynedexSession(this IServiceCollection services)
    {
        services.AddSession(options =>
        {
            options.IdleTimeout = TimeSpan.FromMinutes(AuthConfigurations.SessionTimeoutMinutes);
            options.Cookie.HttpOnly = true;
            // Being essential, the cookie is set even when the user has given no cookie consent.
            options.Cookie.IsEssential = true;
            options.Cookie.Name = ".TalleRex.Core.WebDavPortal.Session";
            options.Cookie.SecurePolicy = CookieSecurePolicy.Always;
        });
    }
}
