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
			// Takes the first assignable type found; the order depends on assembly load order, and
			// the interface itself may match.
			var implementation = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(s => s.GetTypes())
				.FirstOrDefault(p => @interface.IsAssignableFrom(p));
			services.AddTransient(
				@interface, implementation ?? throw new Exception(
					$"Can't find {@interface.Name} implementation."));
		}
	}
}
