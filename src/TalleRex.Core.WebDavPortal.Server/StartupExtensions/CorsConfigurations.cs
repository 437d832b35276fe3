/*
 * Defines the AutoLoginPolicy CORS policy, which allows only POST, with the listed headers, from
 * origins listed in AutoLoginPolicyOrigins.
 */
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Common;
using Microsoft.Net.Http.Headers;
using System.Net.Http;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions ;

public static class CorsConfigurations
{
	public static void AddCynedexCors(
		this IServiceCollection services,
		IConfiguration configuration)
	{
		services.AddCors(options =>
		{
			options.AddPolicy(
				"AutoLoginPolicy",
				policy => policy
					.WithOrigins(configuration.GetSection("AutoLoginPolicyOrigins").Get<string[]>() ?? System.Array.Empty<string>())
					.WithHeaders(HeaderNames.ContentType, "application/x-www-form-urlencoded")
					.WithMethods(HttpMethod.Post.Method));
		});
	}
}
