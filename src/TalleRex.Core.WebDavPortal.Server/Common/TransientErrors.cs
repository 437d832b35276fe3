using TalleRex.Base.MvcWebApi;

namespace TalleRex.Core.WebDavPortal.Server.Common;

/// <summary>
/// Tells a passing back-end failure from a lasting one by the classification that TalleRex.Base's
/// HttpResponseExceptionFilter keeps for the WebDAV host too; ErrorHandlingMiddleware answers the first kind with 503
/// and Retry-After.
/// </summary>
public static class TransientErrors
{
	public static bool IsTransient(Exception exception) => HttpResponseExceptionFilter.IsTransientException(exception);
}
