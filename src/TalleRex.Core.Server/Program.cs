using System.Net;
using System.Threading.RateLimiting;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.OpenApi;
using Newtonsoft.Json;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.MvcWebApi;
using TalleRex.Base.MvcWebApi.Swagger;
using TalleRex.Core.Server.Config;
using TalleRex.Core.Server.Helpers;
using TalleRex.Core.Server.Helpers.Swagger;
using TalleRex.Core.Server.Models;

namespace TalleRex.Core.Server;

/// <summary>The Core.Server agent: an ASP.NET Core Web API over the controllers that run the providers.</summary>
public class Program
{
	/// <summary>The scheme of <see cref="BasicAuthenticationHandler"/>, the default one.</summary>
	public const string BasicScheme = "BasicAuthentication";

	public static void Main(string[] args)
	{
		WebApplication app = CreateApp(args);
		app.Run();
	}

	public static WebApplication CreateApp(string[] args)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);

		// The server password that the callers' Basic credentials are checked against.
		builder.Services.AddSingleton(builder.Configuration.GetSection(SecuritySettings.SectionName).Get<SecuritySettings>() ?? new SecuritySettings());
		builder.Services.AddAuthentication(BasicScheme)
			.AddScheme<AuthenticationSchemeOptions, BasicAuthenticationHandler>(BasicScheme, null);
		builder.Services.AddAuthorization();

		// Providers whose constructors take services: GetProvider asks the container for the provider type.
		// The Exchange providers read the configuration and the request (its IIS application pool).
		builder.Services.AddHttpContextAccessor();
		builder.Services.AddTransient<TalleRex.Providers.HostedSolution.ExchangeSE>();
		builder.Services.AddTransient<TalleRex.Providers.HostedSolution.Exchange2019>();
		// The Microsoft Online provider: its PowerShell runspace caches live for the server's lifetime; its REST
		// clients take HttpClients from the factory, the threat-intelligence one at ThreatIntelligence:Url when set.
		builder.Services.AddMemoryCache();
		builder.Services.AddHttpClient();
		TalleRex.Core.Providers.MicrosoftOnline.MicrosoftCloudAddresses.Configure(builder.Configuration.GetSection("MicrosoftCloud"));
		builder.Services.ConfigureHttpClientDefaults(b => b.AddHttpMessageHandler(TalleRex.Core.Providers.MicrosoftOnline.MicrosoftCloudAddresses.FactoryHandler));
		string threatIntelligenceUrl = builder.Configuration["ThreatIntelligence:Url"];
		if (!string.IsNullOrWhiteSpace(threatIntelligenceUrl))
		{
			builder.Services.AddHttpClient(TalleRex.Core.Providers.MicrosoftOnline.Api.TiMisp.HttpClientName, c => c.BaseAddress = new Uri(threatIntelligenceUrl));
		}
		builder.Services.AddSingleton<NodaTime.IClock>(NodaTime.SystemClock.Instance);
		builder.Services.AddSingleton<TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.EoRunspaceCache>();
		builder.Services.AddSingleton<TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers.TeamsRunspaceCache>();
		builder.Services.AddSingleton<TalleRex.Core.Providers.MicrosoftOnline.SecurityCompliance.IppsRunspaceCache>();
		builder.Services.AddTransient<TalleRex.Core.Providers.MicrosoftOnline.MicrosoftOnlineServices>();
		builder.Services.AddTransient<TalleRex.Core.Providers.MicrosoftOnline.MicrosoftOnlineServicesV2>();

		// Bodies come from ServiceProxy: Newtonsoft JSON whose properties bind to the action's parameters
		// by name; a failure answers with the FailedApiResponse that ServiceProxy reads back.
		// ServerInfoController renders a page (View) and is reached by the conventional route below.
		builder.Services.AddControllersWithViews(options =>
		{
			PostJsonModelBinderProvider.Register(options);
			options.Conventions.Add(new PostJsonParameterConvention());
			options.Filters.Add<HttpResponseExceptionFilter>();
		}).AddNewtonsoftJson(options =>
		{
			options.SerializerSettings.Converters.Insert(0, new DataTableJsonConverter());
			options.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
		});

		builder.Services.AddSwaggerGen(c =>
		{
			c.SwaggerDoc("v1", new OpenApiInfo { Title = "TalleRex Server", Version = "v1" });
			c.MapOpaqueTypes();
			c.OperationFilter<SettingsFilter>();
			c.AddSecurityDefinition("basic", new OpenApiSecurityScheme { Type = SecuritySchemeType.Http, Scheme = "basic" });
			c.AddSecurityRequirement(document => new OpenApiSecurityRequirement
			{
				[new OpenApiSecuritySchemeReference("basic", document)] = []
			});
		});

		RateLimitingOptions rateLimiting = builder.Configuration.GetSection(RateLimitingOptions.SectionName).Get<RateLimitingOptions>() ?? new RateLimitingOptions();
		if (rateLimiting.Enabled)
		{
			builder.Services.AddRateLimiter(options => ConfigureRateLimiter(options, rateLimiting));
		}

		WebApplication app = builder.Build();

		app.UseSwagger();
		app.UseSwaggerUI();
		if (rateLimiting.Enabled)
		{
			app.UseRateLimiter();
		}
		app.UseAuthentication();
		app.UseAuthorization();
		app.MapControllers();
		// ServerInfoController carries no route attribute: it is the server's home page.
		app.MapControllerRoute("default", "{controller=ServerInfo}/{action=Index}");
		return app;
	}

	/// <summary>
	/// A token bucket per client address, chained with one concurrency limit for the whole server;
	/// a refused request answers 429 with Retry-After.
	/// </summary>
	private static void ConfigureRateLimiter(RateLimiterOptions options, RateLimitingOptions settings)
	{
		options.RejectionStatusCode = StatusCodes.Status429TooManyRequests;
		options.GlobalLimiter = PartitionedRateLimiter.CreateChained(
			PartitionedRateLimiter.Create<HttpContext, string>(context => RateLimitPartition.GetTokenBucketLimiter(
				(context.Connection.RemoteIpAddress ?? IPAddress.None).ToString(),
				_ => new TokenBucketRateLimiterOptions
				{
					TokenLimit = settings.PerIp.TokenLimit,
					TokensPerPeriod = settings.PerIp.TokensPerPeriod,
					ReplenishmentPeriod = TimeSpan.FromSeconds(settings.PerIp.ReplenishmentPeriodSeconds),
					QueueLimit = settings.PerIp.QueueLimit,
					QueueProcessingOrder = QueueProcessingOrder.OldestFirst,
					AutoReplenishment = true
				})),
			PartitionedRateLimiter.Create<HttpContext, string>(_ => RateLimitPartition.GetConcurrencyLimiter(
				string.Empty,
				_ => new ConcurrencyLimiterOptions
				{
					PermitLimit = settings.GlobalConcurrency.PermitLimit,
					QueueLimit = settings.GlobalConcurrency.QueueLimit,
					QueueProcessingOrder = QueueProcessingOrder.OldestFirst
				})));
		options.OnRejected = (context, _) =>
		{
			context.HttpContext.Response.Headers.RetryAfter = settings.RetryAfterSeconds.ToString();
			return ValueTask.CompletedTask;
		};
	}
}
