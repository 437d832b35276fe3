/*
 * Resolves relative paths against a fixed base URI, which defaults to the local host root.
 */
using System;

namespace TalleRex.Base.BaseProxy.Helpers
{
    public class ApiEnviromentHelper
    {
        private readonly Uri _baseUri;

        public ApiEnviromentHelper() : this($"http://localhost/")
        {
            
        }

        public ApiEnviromentHelper(string baseUrl)
        {
            // The trailing slash makes paths append, so a base ending in /api resolves "items" to
            // /api/items rather than /items. A path that starts with "/" still resolves from the
            // host root.
            baseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
            _baseUri = new Uri(baseUrl);
        }

        public Uri GetUri(string path)
        {
            return new Uri(_baseUri, path);
        }
    }
}
