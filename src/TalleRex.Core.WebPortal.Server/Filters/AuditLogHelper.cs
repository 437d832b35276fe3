/*
 * Writes an Error-severity WebPortal audit entry tagged UnhandledError under a fresh reference id,
 * and returns that id for inclusion in client responses.
 */
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Filters;

public static class AuditLogHelper
{
	public static string WriteAuditLogError(this IProxyProvider proxies, string message)
	{
		esAuth esAuth = proxies.Auth;
		string errorRefId = ErrorRefIdHelper.GetErrorRefId();
		esAuth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.WebPortal, "UnhandledError", errorRefId, message);
		return errorRefId;
	}
}
