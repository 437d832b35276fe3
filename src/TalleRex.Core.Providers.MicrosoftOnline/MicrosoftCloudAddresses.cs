using System.Collections.Concurrent;
using Microsoft.Extensions.Configuration;
using Microsoft.Graph;
using Microsoft.Identity.Client;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// The addresses of Microsoft's cloud that the provider reaches (sign-in, Graph, Resource Manager, Partner Center,
/// the security APIs). The code names Microsoft's own address; a request to one of them goes to the address that
/// Core.Server's configuration gives under <c>MicrosoftCloud:&lt;Name&gt;</c> (e.g. <c>MicrosoftCloud__Graph</c>), and to
/// Microsoft's address where none is given. One handler does the mapping for every client: the factory's clients
/// (Core.Server adds it to their defaults), MSAL's and the Graph SDK's own, and the REST request managers' base.
/// </summary>
public static class MicrosoftCloudAddresses
{
	/// <summary>Setting name → Microsoft's address (the default).</summary>
	public static readonly IReadOnlyDictionary<string, string> Defaults = new Dictionary<string, string>
	{
		["Login"] = "https://login.microsoftonline.com",
		["Graph"] = "https://graph.microsoft.com",
		["ResourceManager"] = "https://management.azure.com",
		["PartnerCenter"] = "https://api.partnercenter.microsoft.com",
		["PartnerCommerce"] = "https://api.partner.microsoft.com",
		["SecurityCenter"] = "https://api.securitycenter.microsoft.com",
		["Security"] = "https://api.security.microsoft.com",
		["AdExt"] = "https://main.iam.ad.ext.azure.com",
		["VerifiedId"] = "https://verifiedid.did.msidentity.com",
	};

	private static readonly ConcurrentDictionary<string, string> _addresses = new(StringComparer.OrdinalIgnoreCase);

	/// <summary>Takes the addresses that the configuration section gives (names as in <see cref="Defaults"/>).</summary>
	public static void Configure(IConfiguration section)
	{
		foreach (var name in Defaults.Keys.Where(k => !string.IsNullOrWhiteSpace(section[k])))
			_addresses[Defaults[name]] = section[name].TrimEnd('/');
	}

	/// <summary>The address that a request to <paramref name="uri"/> goes to.</summary>
	public static Uri Map(Uri uri)
	{
		if (uri == null || !uri.IsAbsoluteUri || !_addresses.TryGetValue(uri.GetLeftPart(UriPartial.Authority), out var to))
			return uri;
		return new Uri(to + uri.PathAndQuery);
	}

	/// <summary>A handler that sends each request to its mapped address (the factory's: it sets the inner handler).</summary>
	public static DelegatingHandler FactoryHandler() => new AddressHandler();

	/// <summary>The same over a plain inner handler.</summary>
	public static DelegatingHandler Handler() => new AddressHandler { InnerHandler = new HttpClientHandler() };

	/// <summary>For MSAL's <c>WithHttpClientFactory</c>.</summary>
	public static readonly IMsalHttpClientFactory Msal = new MsalFactory();

	/// <summary>The Graph SDK's own client (its middleware) over the mapping handler.</summary>
	public static HttpClient GraphSdkClient() => GraphClientFactory.Create(finalHandler: Handler());

	private sealed class AddressHandler : DelegatingHandler
	{
		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			request.RequestUri = Map(request.RequestUri);
			return base.SendAsync(request, cancellationToken);
		}
	}

	private sealed class MsalFactory : IMsalHttpClientFactory
	{
		private readonly HttpClient _client = new(Handler());
		public HttpClient GetHttpClient() => _client;
	}
}
