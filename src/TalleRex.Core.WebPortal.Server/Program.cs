using Microsoft.AspNetCore.Authentication.Cookies;
using NodaTime;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Configurations;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Services.Localizer;
using TalleRex.EnterpriseServer.ClientBuiltin.DependencyInjection;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.Core.WebPortal.Server;

/// <summary>The WebPortal server: serves its API controllers and hosts the Blazor WebAssembly client.</summary>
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
		// Microsoft's sign-in address (the partner sign-in's authorize page, its id token's metadata, the code's redemption) is
		// read as Core.Server reads it, from MicrosoftCloud:Login; Microsoft's own where it is absent.
		if (builder.Configuration["MicrosoftCloud:Login"] is { Length: > 0 } login)
			OAuth2Utils.AuthBaseUrl = TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.MicrosoftOnlineServicesController.LoginAddress = login.TrimEnd('/');

		// The controllers reach the Enterprise Server layer through IProxyProvider, over the built-in es* client and the
		// Enterprise Server's services and database (AddEsClient). The validators (AddCynedexValidation) come first: they take
		// the controller interfaces, which the controllers registered below serve (IntuneDeviceTemplateUiValidator's
		// IDevicesController among them).
		builder.Services.AddCynedexValidation();
		builder.Services.AddHttpContextAccessor();
		builder.Services.AddEsClient();
		// Scheduled tasks run at their times while the portal server runs.
		builder.Services.AddHostedService<TalleRex.EnterpriseServer.Code.Scheduling.SchedulerHostedService>();
		// AddCynedexServices (ServicesConfigurations) registers the proxies, caches, token vault, the IScopedService classes
		// (scoped under their own type) and the telemetry services; the rest are registered here.
		builder.Services.AddCynedexServices();
		builder.Services.AddMemoryCache();
		builder.Services.AddDistributedMemoryCache();
		// The token health caches keep their last check across requests (SystemAlertsService, AipPolicyController).
		builder.Services.AddSingleton<MsolTokenHealthCache>();
		builder.Services.AddSingleton<AipTokenHealthCache>();
		// The controllers' emailed links read the public portal address (PortalAddress) from this service.
		builder.Services.AddSingleton<PortalAddressService>();
		// The telemetry relay sends the devices' live telemetry to the viewers through the hub (TelemetryHub).
		builder.Services.AddSignalR();
		// The anonymous client audit-log endpoint (AuthController.WriteAuditLog) is capped by its rate-limit policy.
		builder.Services.AddClientAuditLogRateLimit();
		// Controllers and services that take another controller (CheckIn, Rds, WebPolicies, the user-create service)
		// get it by the controller interface that it implements.
		typeof(IScopedService).Assembly.GetTypes()
			.Where(type => typeof(Microsoft.AspNetCore.Mvc.ControllerBase).IsAssignableFrom(type) && !type.IsAbstract)
			.SelectMany(type => type.GetInterfaces().Where(contract => contract.Name.EndsWith("Controller")).Select(contract => (contract, type)))
			.ToList()
			.ForEach(pair => builder.Services.AddScoped(pair.contract, pair.type));
		// Page services that call outside APIs (AipPolicyService) take an IHttpClientFactory.
		builder.Services.AddHttpClient();
		// The page services' IStringLocalizer<T> read the Dto resource sets, set up as in the WebDAV server.
		builder.Services.AddGenericLocalization(options =>
		{
			options.ResourcesPath = string.Empty;
			options.UseGenericResources = false;
		});
		// AuthorizedUserProvider keeps the signed-in user in the session (held in the distributed memory cache).
		builder.Services.AddCynedexSession();

		// The portal signs users in with the cookie scheme (AuthController); API calls without it get a
		// bare 401 rather than a redirect to a login page.
		builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie(options =>
		{
			options.Cookie.HttpOnly = true;
			// A request that carries a Bearer token (the automation connectors') is signed in by it instead.
			options.ForwardDefaultSelector = context =>
				context.Request.Headers.Authorization.ToString().StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? "Bearer" : null;
			options.Events.OnRedirectToLogin = context =>
			{
				context.Response.StatusCode = StatusCodes.Status401Unauthorized;
				return Task.CompletedTask;
			};
		})
		// The Microsoft sign-in keeps its short-lived external identity in a cookie scheme of its own
		// (AuthController signs in to it, PasswordsListViewController reads it).
		.AddCookie(TalleRex.Core.WebPortal.Shared.Auth.AuthConsts.MicrosoftExternalLoginCookieScheme)
		// The automation API's "Bearer" scheme takes the access tokens that the automation token endpoint issues: signed
		// with the key of the administrator's JWT policy (while it is enabled), read when a token comes.
		.AddJwtBearer("Bearer", options =>
		{
			options.MapInboundClaims = false;
			options.TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters
			{
				ValidateIssuer = false,
				ValidateAudience = false,
				NameClaimType = "unique_name",
				RoleClaimType = "role",
			};
		});
		builder.Services.AddOptions<Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerOptions>("Bearer").Configure<IServiceScopeFactory>((options, scopes) =>
			options.TokenValidationParameters.IssuerSigningKeyResolver = (_, _, _, _) =>
			{
				using var scope = scopes.CreateScope();
				return TalleRex.EnterpriseServer.Code.Auth.AuthController.JwtSigningKey(scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Data.Entity.EnterpriseServerContext>()) is { } secret
					? [new Microsoft.IdentityModel.Tokens.SymmetricSecurityKey(System.Text.Encoding.UTF8.GetBytes(secret))]
					: [];
			});
		builder.Services.AddAuthorization();
		// Exceptions that an action throws reach the client as its ApiError list (ApiExceptionActionFilter), as the
		// WebDAV server adds its own, and the actions' arguments are checked by their validators (ApiValidationFilter). The client's proxies post an
		// action's arguments as one JSON object keyed by parameter name (one argument: the value itself), which
		// PostJsonModelBinder reads, as in the WebDAV server and Core.Server.
		builder.Services.AddControllers(options =>
		{
			options.Filters.Add<TalleRex.Core.WebPortal.Server.Filters.ApiExceptionActionFilter>();
			options.Filters.Add<TalleRex.Core.WebPortal.Server.Filters.ApiValidationFilter>();
			TalleRex.Base.MvcWebApi.PostJsonModelBinderProvider.Register(options);
			// The actions' string parameters may come empty (the sign-in page asks IsCaptchaRequired before a name is
			// typed): the build's nullable annotations don't make them required.
			options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
			// The Azure settings page posts its whole model on every step; its new tenant form (a service level that only
			// that form names) is checked by the page's own validator, not walked by MVC's.
			options.ModelMetadataDetailsProviders.Add(new Microsoft.AspNetCore.Mvc.ModelBinding.SuppressChildValidationMetadataProvider(
				typeof(TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings.NewTenantModel)));
		})
		// The client's proxies read the answers with Newtonsoft (data tables, cultures by name, type names): the server writes them
		// so, as the WebDAV server does, skipping reference cycles, and names the type of a value held where its declared
		// type differs (an Intune app's Config), as PostJsonModelBinder reads the client's.
		.AddNewtonsoftJson(options =>
		{
			options.SerializerSettings.Converters.Insert(0, new TalleRex.Base.BaseProxy.Base.DataTableJsonConverter());
			options.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
			options.SerializerSettings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto;
		});
		// The automation connectors read the API's "automation" OpenAPI document.
		builder.Services.AddSwagger();

		WebApplication app = builder.Build();
		// A new database gets its schema and the administrator that the first-install wizard sets up.
		using (var scope = app.Services.CreateScope())
		{
			scope.ServiceProvider.GetRequiredService<IMigrationManager>().EnsureDatabase();
		}
		app.UseBlazorFrameworkFiles();
		app.UseStaticFiles();
		app.UseRouting();
		app.UseSession();
		app.UseAuthentication();
		// The Enterprise Server's services see the signed-in user through the scope's SecurityContext.
		app.Use(async (context, next) =>
		{
			var user = context.User;
			// A Bearer token names the user by "sub" and its role by UserRole's name.
			if (user.Identity?.IsAuthenticated == true && int.TryParse((user.FindFirst("userid") ?? user.FindFirst("sub"))?.Value, out var userId))
			{
				int.TryParse(user.FindFirst("effectiveuserid")?.Value, out var effectiveUserId);
				// UserRoleUi's Administrator, Reseller and Customer stand at UserRole's numbers.
				Enum.TryParse<TalleRex.Core.WebPortal.Dto.Users.UserRoleUi>(user.FindFirst(System.Security.Claims.ClaimTypes.Role)?.Value, out var role);
				if (Enum.TryParse<TalleRex.EnterpriseServer.Base.Users.UserRole>(user.FindFirst("role")?.Value, out var tokenRole))
					role = (TalleRex.Core.WebPortal.Dto.Users.UserRoleUi)(int)tokenRole;
				bool.TryParse(user.FindFirst("ispeer")?.Value, out var isPeer);
				context.RequestServices.GetRequiredService<SecurityContext>()
					.SetUser(userId, effectiveUserId, (TalleRex.EnterpriseServer.Base.Users.UserRole)(int)role, isPeer, user.Identity.Name);
			}
			await next();
		});
		app.UseAuthorization();
		app.UseRateLimiter();
		app.MapControllers();
		app.MapHub<TalleRex.Core.WebPortal.Server.Hubs.TelemetryHub>("/hubs/telemetry");
		app.UseSwagger();
		app.MapFallbackToFile("index.html");
		return app;
	}
}
