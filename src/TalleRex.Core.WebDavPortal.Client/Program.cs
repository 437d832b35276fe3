/*
 * Boots the Blazor WebAssembly client. It registers the root components and the services the app
 * resolves, including authentication, authorization with a "Default" policy, localization,
 * validators and local storage. API controller interfaces from the controllers assembly are bound
 * to proxy classes found by a naming convention, so an interface without its matching proxy stops
 * startup. After the host is built, static error-handling hooks are wired, the branding policy and
 * default culture are loaded, and only then does the app start running.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.ApiProxies;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Client.Services.Workspace;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Shared.Services.Localizer;
using TalleRex.Core.WebDavPortal.Validators.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using NodaTime;

namespace TalleRex.Core.WebDavPortal.Client;

internal class Program
{
	private static async Task Main(string[] args)
	{
		var builder = WebAssemblyHostBuilder.CreateDefault(args);
		// One client, based at the host's base address, is created here and returned for every
		// scope, so all components share the same instance.
		var http = new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) };
		builder.Services.AddScoped(_ => http);
		builder.RootComponents.Add<App>("#app");
		builder.RootComponents.Add<HeadOutlet>("head::after");
		builder.Services.AddSingleton<IClock>(SystemClock.Instance);
		builder.Services.AddSingleton<AuthStateProvider>();
		builder.Services.AddSingleton<IAuthorizationHandler, AuthorizationHandler>();
		builder.Services.AddSingleton<CommonVariables>();
		builder.Services.AddSingleton<AppointmentConfirmationState>();
		// Resolving through AuthStateProvider makes the framework's authentication provider the
		// same singleton the app injects directly, rather than a second separate instance.
		builder.Services.AddSingleton<AuthenticationStateProvider>(s => s.GetRequiredService<AuthStateProvider>());
		builder.Services.AddAuthorizationCore(options => { options.AddPolicy("Default", policy => { policy.AddRequirements(new DefaultRequirement()); }); });
		builder.Services.AddSingleton<IErrorHandler, ErrorHandler>();
		builder.Services.AddWebPortalComponents(builder.HostEnvironment.BaseAddress);
		builder.Services.AddGoogleAnalytics();
		builder.Services.AddTransient<CommonJS>();
		builder.Services.AddSingleton<ComponentBus>();
		builder.Services.AddBlazoredLocalStorage(config => { config.JsonSerializerOptions.WriteIndented = true; });
		builder.Services.AddGenericLocalization(options =>
		{
			options.ResourcesPath = "";
			options.UseGenericResources = false;
		});

		// TryAddEnumerable skips the registration if this same provider implementation is already
		// present, so it cannot be added twice.
		builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, ToastErrorLoggerProvider>());

		builder.Services.AddValidators();

		var controllerTypes = typeof(IAuthController).Assembly.GetTypes()
			.Where(o => o.IsInterface && (o.Namespace?.StartsWith("TalleRex.Core.WebDavPortal.Controllers") ?? false));
		foreach (var item in controllerTypes)
		{
			var ns = item.Namespace?.Replace("TalleRex.Core.WebDavPortal.Controllers", "").TrimStart('.');
			if (!string.IsNullOrEmpty(ns))
				ns += ".";
			// Skip(1) drops the first character and SkipLast(10) drops the ten-letter "Controller"
			// suffix. For example, IAuthController in the root namespace maps to
			// ApiProxies.AuthProxy, and IUserController in Controllers.Admin maps to
			// ApiProxies.Admin.UserProxy.
			var name = $"TalleRex.Core.WebDavPortal.Client.ApiProxies.{ns}{string.Join("", item.Name.Skip(1).SkipLast(10))}Proxy";
			var implementation = typeof(ProxyBase<>).Assembly.GetType(name) ?? throw new Exception($"Can't find {item.Name} implementation.");
			builder.Services.AddTransient(item, implementation);
		}

		builder.Services.AddScoped<IDevicesClient, HttpDevicesClient>();
		builder.Services.AddTransient<ApiProxies.IHttpClientFactory>(_ => new DefaultHttpClientFactory(builder.HostEnvironment.BaseAddress));

		var wa = builder.Build();
		// These static hooks can only be set after Build, because their values come from the built
		// service provider.
		ErrorHelper.AuthController = wa.Services.GetService<IAuthController>()!;
		ErrorHelper.AuthStateProvider = wa.Services.GetService<AuthStateProvider>()!;

		try
		{
			// A branding failure is only written to the error console, and startup continues
			// without it.
			await wa.Services.GetService<CommonVariables>()!.UpdateBrandingPolicy();
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("Failed to load branding policy: " + e.Message);
		}

		await wa.Services.GetService<IJSRuntime>()!.GetDefaultCulture();
		// RunAsync is awaited last, so rendering starts only after the branding and culture calls
		// have returned.
		await wa.RunAsync();
	}
}
