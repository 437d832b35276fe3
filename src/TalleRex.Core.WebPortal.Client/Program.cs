using Blazored.LocalStorage;
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.JSInterop;
using NodaTime;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Services.Localizer;
using TalleRex.Core.WebPortal.Validators.DependencyInjection;

namespace TalleRex.Core.WebPortal.Client;

internal class Program
{
	private static async Task Main(string[] args)
	{
		var builder = WebAssemblyHostBuilder.CreateDefault(args);
		builder.Services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
		builder.RootComponents.Add<App>("#app");
		builder.RootComponents.Add<HeadOutlet>("head::after");
		AddServices(builder.Services, builder.HostEnvironment.BaseAddress);

		var wa = builder.Build();
		// ErrorHelper writes client errors to the audit log through this controller.
		ErrorHelper.AuthController = wa.Services.GetRequiredService<IAuthController>();

		// A branding load failure is logged and does not stop the app from starting.
		try
		{
			await wa.Services.GetRequiredService<CommonVariables>().UpdateBrandingPolicy();
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("Failed to load branding policy: " + e.Message);
		}

		// The culture is applied before RunAsync so the first render already uses it.
		await wa.Services.GetRequiredService<IJSRuntime>().GetDefaultCulture();
		await wa.RunAsync();
	}

	/// <summary>
	/// Registers the services that the client's parts use, as the WebDavPortal client does for its own.
	/// </summary>
	internal static void AddServices(IServiceCollection services, string baseAddress)
	{
		services.AddSingleton<IClock>(SystemClock.Instance);
		services.AddSingleton<AuthStateProvider>();
		// Resolves through the concrete singleton, so both registrations share one instance.
		services.AddSingleton<AuthenticationStateProvider>(s => s.GetRequiredService<AuthStateProvider>());
		services.AddAuthorizationCore(AddPolicies);
		services.AddScoped<IAuthorizationHandler, AuthorizationHandler>();
		services.AddSingleton<CommonVariables>();
		services.AddSingleton<IconsService>();
		services.AddMemoryCache();
		services.AddTransient<PasswordGenerator>();
		services.AddSingleton<IErrorHandler, ErrorHandler>();
		services.AddWebPortalComponents(baseAddress);
		services.AddSingleton<ComponentBus>();
		// The menu context that the pages inject, one for the app like the bus it publishes on.
		services.AddSingleton<MenuSingleton>();
		// The note tab cache that NoteViewTabs injects, and the map token cache that the map pages and
		// GeoLocationViewer inject: one per session, as their comments ask.
		services.AddScoped<NoteViewTabsState>();
		services.AddScoped<TalleRex.Core.WebPortal.Components.LocationViewer.IMapTokenProvider, MapTokenProvider>();
		// The device telemetry hub connection that the device details' General tab injects, one for all devices.
		services.AddScoped<TelemetrySignalRService>();
		services.AddBlazoredLocalStorage(config => { config.JsonSerializerOptions.WriteIndented = true; });
		services.AddGenericLocalization(options =>
		{
			options.ResourcesPath = "";
			options.UseGenericResources = false;
		});
		services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, ToastErrorLoggerProvider>());
		services.AddValidators();

		foreach (var (controller, proxy) in ControllerProxies())
			services.AddTransient(controller, proxy);
		services.AddTransient<ApiProxies.IHttpClientFactory>(_ => new DefaultHttpClientFactory(baseAddress));
	}

	/// <summary>
	/// The policies that AuthorizeView is handed: Authorize names them by the RoleAccessTypeUi flag of
	/// its access kind (Write is Edit, Execute is Add, Read and View are View), the menus by
	/// AuthHelper's names. AuthorizationHandler decides each by its requirement.
	/// </summary>
	internal static void AddPolicies(AuthorizationOptions options)
	{
		options.AddPolicy(RoleAccessTypeUi.View.ToString(), p => p.AddRequirements(new ViewRequirement()));
		options.AddPolicy(RoleAccessTypeUi.Edit.ToString(), p => p.AddRequirements(new EditRequirement()));
		options.AddPolicy(RoleAccessTypeUi.Add.ToString(), p => p.AddRequirements(new AddRequirement()));
		options.AddPolicy(RoleAccessTypeUi.Delete.ToString(), p => p.AddRequirements(new DeleteRequirement()));
		// A page of access None (the hosted organizations list, ...) asks for no right on its control.
		options.AddPolicy(RoleAccessTypeUi.None.ToString(), p => p.RequireAssertion(_ => true));
		options.AddPolicy(AuthHelper.AccessToPolicies, p => p.AddRequirements(new AccessToPoliciesRequirement()));
		options.AddPolicy(AuthHelper.AccessToHostingPlans, p => p.AddRequirements(new AccessToHostingPlansRequirement()));
		options.AddPolicy(AuthHelper.AccessToPeerRoles, p => p.AddRequirements(new AccessToPeerRolesRequirement()));
		options.AddPolicy(AuthHelper.AccessToHostingAddOns, p => p.AddRequirements(new AccessToHostingAddOnsRequirement()));
	}

	/// <summary>
	/// Pairs each controller interface with the proxy that implements it: the proxy of
	/// TalleRex.Core.WebPortal.Controllers.X.IYController is TalleRex.Core.WebPortal.Client.ApiProxies.X.YProxy.
	/// Interfaces whose proxy is not in this assembly get no registration.
	/// </summary>
	internal static IEnumerable<(Type Controller, Type Proxy)> ControllerProxies()
	{
		const string controllersNs = "TalleRex.Core.WebPortal.Controllers";
		var controllerTypes = typeof(IAuthController).Assembly.GetTypes()
			.Where(o => o.IsInterface && (o.Namespace?.StartsWith(controllersNs) ?? false));
		foreach (var item in controllerTypes)
		{
			var ns = item.Namespace!.Substring(controllersNs.Length).TrimStart('.');
			if (!string.IsNullOrEmpty(ns))
				ns += ".";
			// "IAuthController" becomes "AuthProxy".
			var name = $"TalleRex.Core.WebPortal.Client.ApiProxies.{ns}{string.Join("", item.Name.Skip(1).SkipLast(10))}Proxy";
			var implementation = typeof(ProxyBase<>).Assembly.GetType(name);
			if (implementation != null && item.IsAssignableFrom(implementation))
				yield return (item, implementation);
		}
	}
}
