using System.Data.Common;
using System.Net.Sockets;

namespace TalleRex.Core.WebDavPortal.Server.Common;

/// <summary>
/// Tells a passing back-end failure (a time-out, a broken or refused connection (an HTTP request that got no answer), a database error its provider marks
/// transient) from a lasting one, anywhere in the exception's inner chain; ErrorHandlingMiddleware answers the first
/// kind with 503 and Retry-After.
/// </summary>
public static class TransientErrors
{
	public static bool IsTransient(Exception exception)
	{
		for (Exception? current = exception; current != null; current = current.InnerException)
		{
			if (current is TimeoutException or SocketException or HttpRequestException { StatusCode: null }
				|| current is DbException { IsTransient: true })
			{
				return true;
			}

			if (current is AggregateException aggregate && aggregate.InnerExceptions.Any(IsTransient))
			{
				return true;
			}
		}

		return false;
	}
}
