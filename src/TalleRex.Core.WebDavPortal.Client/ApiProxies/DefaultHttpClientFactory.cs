/*
 * Creates a new HttpClient per call with BaseAddress set to the given URL; ProxyBase disposes it
 * after each request.
 */
namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

public class DefaultHttpClientFactory : IHttpClientFactory
{
	private readonly string _baseUrl;
	public DefaultHttpClientFactory(string baseUrl)
	{
		this._baseUrl = baseUrl;
	}
	public HttpClient CreateClient() => new()
	{
		BaseAddress = new Uri(this._baseUrl),
	};
}
