/*
 * Registers generic localization with an empty resources path and generic resources turned off.
 */
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Shared.Services.Localizer;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions ;

public static class LocalizationConfiguration {

	public static void AddCynedexLocalization(this IServiceCollection services)
	{
		services.AddGenericLocalization(options =>
		{
			options.ResourcesPath = string.Empty;
			options.UseGenericResources = false;			
		});
	}
}
