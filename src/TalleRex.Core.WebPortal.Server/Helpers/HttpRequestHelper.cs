/*
 * Extension methods that read the caller's IP address from the ASP.NET Core connection; the
 * controller overload delegates to the request overload.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Helpers
{
	internal static class HttpRequestHelper
	{
		internal static string GetClientIP(this ControllerBase controller)
		{
			return GetClientIP(controller.Request);
		}

		internal static string GetClientIP(this HttpRequest request)
		{
			IPAddress remoteIpAddress = request.HttpContext.Connection.RemoteIpAddress;
			if (remoteIpAddress != null)
			{
				// Dual-stack sockets report IPv4 clients as ::ffff:a.b.c.d; mapping back returns
				// plain dotted IPv4, so one client always yields the same string.
				if (remoteIpAddress.IsIPv4MappedToIPv6)
				{
					return remoteIpAddress.MapToIPv4().ToString();
				}
				return remoteIpAddress.ToString();
			}
			// Null when the connection has no remote address, so callers must handle it.
			return null;
		}
	}
}
