using System.Net;
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Routing.Template;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using TalleRex.Base.MvcWebApi;
using TalleRex.Core.WebPortal.Client;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>
/// The client's proxies against the server's routes: each interface method of a proxy posts to the action that
/// implements the same method on the server, with a body that the server's PostJsonModelBinder reads into its parameters.
/// </summary>
public class ProxyRouteTests
{
	[Fact]
	public async Task EveryProxyMethod_PostsToTheActionOfItsMethod_WithItsParameterNames()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		// The server reads the posted object into the action's parameters by name (PostJsonModelBinder), as checked below.
		Assert.IsType<PostJsonModelBinderProvider>(factory.Services.GetRequiredService<IOptions<MvcOptions>>().Value.ModelBinderProviders[0]);
		var endpoints = factory.Services.GetRequiredService<EndpointDataSource>().Endpoints.OfType<RouteEndpoint>()
			.Where(e => e.Metadata.GetMetadata<ControllerActionDescriptor>() != null
				&& (e.Metadata.GetMetadata<IHttpMethodMetadata>()?.HttpMethods.Contains("POST") ?? true))
			.Select(e => (Action: e.Metadata.GetMetadata<ControllerActionDescriptor>()!,
				Matcher: new TemplateMatcher(new RouteTemplate(e.RoutePattern), new RouteValueDictionary())))
			.ToList();
		var controllers = typeof(TalleRex.Core.WebPortal.Server.Program).Assembly.GetTypes()
			.Where(t => typeof(ControllerBase).IsAssignableFrom(t) && !t.IsAbstract).ToList();
		var mismatches = new List<string>();

		foreach (var (contract, proxyType) in Program.ControllerProxies())
		{
			// Only interfaces that a built server controller implements are served (the rest are Compile Remove'd).
			var controller = controllers.FirstOrDefault(contract.IsAssignableFrom);
			if (controller == null)
				continue;
			var map = controller.GetInterfaceMap(contract);
			for (var i = 0; i < map.InterfaceMethods.Length; i++)
			{
				var method = map.InterfaceMethods[i];
				var name = $"{proxyType.Name}.{method.Name}";
				var target = map.TargetMethods[i];
				// Actions that take GET only (the OAuth redirect targets) are reached by the browser, not by a proxy.
				var verbs = target.GetCustomAttributes().OfType<IActionHttpMethodProvider>().SelectMany(a => a.HttpMethods).ToList();
				if (verbs.Count > 0 && !verbs.Contains("POST"))
					continue;
				var (url, body) = await Call(proxyType, method);
				if (url == null)
				{
					mismatches.Add($"{name} posts nothing");
					continue;
				}
				var served = endpoints.Where(e => e.Matcher.TryMatch(url, new RouteValueDictionary())).Select(e => e.Action).ToList();
				var action = served.FirstOrDefault(a => a.MethodInfo.MethodHandle == target.MethodHandle);
				if (action == null)
				{
					var other = served.Select(a => $"{a.ControllerName}.{a.ActionName}").DefaultIfEmpty("nothing");
					mismatches.Add($"{name} → {url} is served by {string.Join(", ", other)}, not {controller.Name}.{target.Name}");
					continue;
				}
				var keysProblem = BodyProblem(action, body);
				if (keysProblem != null)
					mismatches.Add($"{name} → {url} {keysProblem}");
			}
		}

		Assert.True(mismatches.Count == 0, $"{mismatches.Count} mismatches:\n" + string.Join("\n", mismatches));
	}

	/// <summary>
	/// Null unless the body misses the action's parameters as PostJsonModelBinder reads them: with several parameters the
	/// body is an object keyed by their names, in any case; with one, the whole body binds to it, or an object holding only its name.
	/// </summary>
	private static string? BodyProblem(ControllerActionDescriptor action, string? body)
	{
		var parameters = action.Parameters.Select(p => p.BindingInfo?.BinderModelName ?? p.Name).ToList();
		var token = body == null ? null : JToken.Parse(body);
		var keys = (token as JObject)?.Properties().Select(p => p.Name).ToList();
		if (parameters.Count == 0 || parameters.Count == 1 && (keys == null || !IsSimple(action.Parameters[0].ParameterType) || keys.SequenceEqual(parameters, StringComparer.OrdinalIgnoreCase)))
			return null;
		// ProxyBase's TypeNameHandling.Objects adds "$type" to each object, which the binder does not look for.
		if (parameters.Count > 1 && keys != null && keys.Where(k => k != "$type").Order(StringComparer.OrdinalIgnoreCase).SequenceEqual(parameters.Order(StringComparer.OrdinalIgnoreCase), StringComparer.OrdinalIgnoreCase))
			return null;
		return $"posts {(keys == null ? token?.Type.ToString() ?? "no body" : "{" + string.Join(", ", keys) + "}")}, " +
			$"served by {action.ControllerName}.{action.ActionName}({string.Join(", ", parameters)})";
	}

	private static bool IsSimple(Type type)
	{
		type = Nullable.GetUnderlyingType(type) ?? type;
		return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(decimal)
			|| type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan);
	}

	/// <summary>Calls the method with default arguments and gives the first request's path and body.</summary>
	private static async Task<(string? Url, string? Body)> Call(Type proxyType, MethodInfo method)
	{
		var server = new CapturingServer();
		var proxy = Activator.CreateInstance(proxyType, server, new TestNavigation())!;
		var arguments = method.GetParameters()
			.Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
		try
		{
			if (method.Invoke(proxy, arguments) is Task task)
				await task;
		}
		catch (Exception)
		{
			// A null answer fails some calls after they posted; what they posted is all that counts here.
		}
		return server.First;
	}

	/// <summary>Keeps the first request's path and body, and answers every request 204 (ProxyBase returns null).</summary>
	private sealed class CapturingServer : HttpMessageHandler, TalleRex.Core.WebPortal.Client.ApiProxies.IHttpClientFactory
	{
		public (string? Url, string? Body) First { get; private set; }

		public HttpClient CreateClient() => new(this, false) { BaseAddress = new Uri("http://portal.test/") };

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			if (First.Url == null)
				First = (request.RequestUri!.AbsolutePath, request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken));
			return new HttpResponseMessage(HttpStatusCode.NoContent);
		}
	}
}
