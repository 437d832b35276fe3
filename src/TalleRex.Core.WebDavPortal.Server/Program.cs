using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TalleRex.Core.WebDavPortal.Server;

/// <summary>The WebDavPortal server: runs its Startup, serves its API controllers and hosts the Blazor WebAssembly client.</summary>
public class Program
{
	public static void Main(string[] args)
	{
		WebApplication app = CreateApp(args);
		// The Enterprise Server's services in this process serve the portal, which signs its users in itself.
		TalleRex.EnterpriseServer.Code.Common.SecurityContext.IsWebDav = true;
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
		// The Enterprise Server's services see the signed-in organization user as the peer account that it is linked to
		// (ExchangeAccounts.PeerId), whose password it signed in with.
		app.Use(async (context, next) =>
		{
			if (context.User.Identity?.IsAuthenticated == true && int.TryParse(context.User.FindFirst("AccountId")?.Value, out var accountId))
			{
				var db = context.RequestServices.GetRequiredService<TalleRex.EnterpriseServer.Code.Data.Entity.EnterpriseServerContext>();
				var peer = (from account in db.ExchangeAccounts
							join user in db.Users on account.PeerId equals user.UserID
							where account.AccountID == accountId
							select new { user.UserID, user.OwnerID, user.RoleID, user.IsPeer, user.Username }).FirstOrDefault();
				if (peer != null)
					context.RequestServices.GetRequiredService<TalleRex.EnterpriseServer.Code.Common.SecurityContext>()
						.SetUser(peer.UserID, peer.OwnerID ?? 0, (TalleRex.EnterpriseServer.Base.Users.UserRole)peer.RoleID, peer.IsPeer, peer.Username);
			}
			await next();
		});
		app.UseAuthorization();
		app.MapControllers();
		app.MapRazorPages();
		app.MapFallbackToFile("index.html");
		return app;
	}
}
