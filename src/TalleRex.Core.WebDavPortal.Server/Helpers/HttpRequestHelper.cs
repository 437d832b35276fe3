/*
 * Reads the connecting client's IP from a controller or request, turning IPv4-mapped IPv6
 * addresses into plain IPv4 text.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebDavPortal.Server.Helpers
{
    internal static class HttpRequestHelper
    {
        internal static HttpClientHandler DebugIgnoreCert(this HttpClientHandler handler)
        {
            // handler defaults within .NET framework. No overrides.
            return handler;
        }

        internal static string? GetClientIP(this ControllerBase controller) =>
            GetClientIP(controller.Request);

        internal static string? GetClientIP(this HttpRequest request)
        {
            var remoteIp = request.HttpContext.Connection.RemoteIpAddress;
            // The connection may carry no remote address, and callers then get null.
            if (remoteIp == null)
                return null;

            return remoteIp.IsIPv4MappedToIPv6
                ? remoteIp.MapToIPv4().ToString()
                : remoteIp.ToString();             // "::1" or "fe80::1"
        }
    }
}
