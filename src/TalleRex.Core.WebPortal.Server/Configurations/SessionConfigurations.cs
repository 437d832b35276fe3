/*
 * Sets the session options: an idle timeout taken from the shared AuthConfigurations value, and a
 * named session cookie that is sent only over HTTPS, hidden from scripts and marked essential so
 * that consent checks don't block it.
 */
using TalleRex.EnterpriseServer.Base.Constants;
using Microsoft.AspNetCore.Http;

namespace TalleRex.Core.WebPortal.Server.Configurations
{
    public static class SessionConfigurations
    {
        public static void AddCynedexSession(this IServiceCollection services)
        {
            services.AddSession(options =>
            {
                options.IdleTimeout = TimeSpan.FromMinutes(AuthConfigurations.SessionTimeoutMinutes);
                options.Cookie.HttpOnly = true;
                options.Cookie.IsEssential = true;
                options.Cookie.Name = ".TalleRex.Core.WebPortal.Session";
                options.Cookie.SecurePolicy = CookieSecurePolicy.Always;
            });
        }
    }
}
