using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TalleRex.Core.WebDavPortal.Server;

/// <summary>The WebDavPortal server: runs its Startup, serves its API controllers and hosts the Blazor WebAssembly client.</summary>
public class Program
{
	public static void Main(string[] args)
	{
		WebApplication app = CreateApp(args);
		app.Run();
	}

	public static WebApplication CreateApp(string[] args)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		// The client's files are served from the build output's static web assets in every environment.
		builder.WebHost.UseStaticWebAssets();
		builder.Services.ConfigureServices(builder.Configuration);
		// The session store that ConfigureServices puts on SQL Server (the Enterprise Server's connection string) is held
		// in memory here, where the Enterprise Server's database is a SQLite file and no SQL Server runs.
		builder.Services.Replace(ServiceDescriptor.Singleton<IDistributedCache, MemoryDistributedCache>());
		// The built-in Enterprise Server client (AddEsClient) registers every es* class; one, esTicketEmail, takes a service
		// that nothing registers (the ticket e-mail headers, which no caller reads): it is resolved when a request needs
		// it, not checked when the app is built.
		builder.Host.UseDefaultServiceProvider(options => options.ValidateOnBuild = false);
		WebApplication app = builder.Build();
		// A new database gets its schema and the administrator that the WebPortal's first-install wizard sets up.
		using (var scope = app.Services.CreateScope())
		{
			scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.DataBase.IMigrationManager>().EnsureDatabase();
		}
		app.UseBlazorFrameworkFiles();
		app.UseStaticFiles();
		app.UseRouting();
		app.UseCors();
		app.UseSession();
		app.UseAuthentication();
		app.UseAuthorization();
		app.MapControllers();
		app.MapRazorPages();
		app.MapFallbackToFile("index.html");
		return app;
	}
}
