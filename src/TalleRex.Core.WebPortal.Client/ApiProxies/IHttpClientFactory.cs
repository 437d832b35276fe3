/*
 * Supplies the HttpClient instances that proxies send their requests through.
 */
using System.Net.Http;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

public interface IHttpClientFactory
{
    HttpClient CreateClient();
}
