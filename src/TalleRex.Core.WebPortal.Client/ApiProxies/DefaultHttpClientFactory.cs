/*
 * Creates a new HttpClient on every call, with its base address parsed from the URL given at
 * construction.
 */
using System;
using System.Net.Http;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

public class DefaultHttpClientFactory : IHttpClientFactory
{
    private readonly string _baseUrl;

    public DefaultHttpClientFactory(string baseUrl)
    {
        _baseUrl = baseUrl;
    }

    public HttpClient CreateClient() => new HttpClient { BaseAddress = new Uri(_baseUrl) };
}
