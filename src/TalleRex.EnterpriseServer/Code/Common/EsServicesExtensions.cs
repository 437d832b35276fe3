using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Common
{
    public static class EsServicesExtensions
    {
        /// <summary>Attaches the audit log's own database, once the log has moved there, to each connection.</summary>
        private static readonly Log.AuditLogDatabase AuditLog = new();

        /// <summary>
        /// Registers the Enterprise Server database and the implementations of the Enterprise Server services (the
        /// I*Controller interfaces of TalleRex.EnterpriseServer.Code.*) that the es* facades take.
        /// </summary>
        public static IServiceCollection RegisterEsServices(this IServiceCollection services)
        {
            // The database that the host's "EnterpriseServer" connection string names: a SQLite file, whose relative
            // path is taken from the host's content root.
            services.AddDbContext<EnterpriseServerContext>((provider, options) =>
                options.UseSqlite(ResolveConnectionString(
                    provider.GetRequiredService<IConfiguration>().GetConnectionString("EnterpriseServer"),
                    provider.GetService<IHostEnvironment>()?.ContentRootPath)).AddInterceptors(AuditLog));
            services.AddScoped<IDbContextFactory, DbContextFactory>();
            services.AddScoped<TalleRex.EnterpriseServer.Code.Data.DomainRegistrarDataProvider>();
            services.AddScoped<IDataProvider>(provider => provider.GetRequiredService<EnterpriseServerContext>());

            // Each service class of TalleRex.EnterpriseServer.Code.* is scoped under the interface named like it with
            // an I in front (UserController : IUserController), behind the scope's gate (EsCallGate).
            services.AddScoped<EsCallGate.Turn>();
            var types = typeof(EsServicesExtensions).Assembly.GetTypes();
            foreach (var type in types.Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition
                && t.Namespace?.StartsWith("TalleRex.EnterpriseServer.Code") == true))
            {
                foreach (var contract in type.GetInterfaces().Where(i => i.Name == "I" + type.Name
                    && i.Namespace?.StartsWith("TalleRex.EnterpriseServer.Code") == true))
                {
                    services.AddScoped(type);
                    services.AddScoped(contract, provider => EsCallGate.For(contract, provider.GetRequiredService(type), provider.GetRequiredService<EsCallGate.Turn>()));
                }
            }

            return services;
        }

        private static string ResolveConnectionString(string? connectionString, string? contentRoot)
        {
            var builder = new SqliteConnectionStringBuilder(connectionString ?? "Data Source=TalleRex.db");
            if (!string.IsNullOrEmpty(contentRoot) && builder.DataSource != ":memory:" && !Path.IsPathRooted(builder.DataSource))
                builder.DataSource = Path.GetFullPath(Path.Combine(contentRoot, builder.DataSource));
            return builder.ToString();
        }
    }
}
