using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions ;

public static class ProxyControllersConfigurations
{
	public static void AddCynedexProxyControllers(
		this IServiceCollection services)
	{
		// Every interface in the controllers assembly must have an implementation somewhere in
		// loaded assemblies, or startup throws.
		var allAssemblyInterfaces = typeof(TalleRex.Core.WebDavPortal.Controllers.IAuthController)
			.Assembly
			.GetTypes()
			.Where(o => o.IsInterface);
		
		foreach (var @interface in allAssemblyInterfaces)
		{
			// Takes the first class that implements it, this server's own controllers before the
			// other loaded assemblies' (the client's proxies implement the same interfaces).
			var implementation = AppDomain.CurrentDomain.GetAssemblies()
				.OrderByDescending(a => a == typeof(ProxyControllersConfigurations).Assembly)
				.SelectMany(s => s.GetTypes())
				.FirstOrDefault(p => p.IsClass && @interface.IsAssignableFrom(p));
			services.AddTransient(
				@interface, implementation ?? throw new Exception(
					$"Can't find {@interface.Name} implementation."));
		}
	}
}
