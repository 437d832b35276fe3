using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Tasks;

namespace TalleRex.Core.WebDavPortal.Server.Filters;

/// <summary>
/// Writes the WebDAV portal's records to the Enterprise Server audit log (source WebDAVPortal). It is static, so the
/// HostedService hands it the proxy provider at start; before that (ProxyProvider null) nothing is written.
/// Writes are not awaited: an audit record must never hold up or fail the request that writes it.
/// </summary>
public static class AuditLogHelper
{
	public static IProxyProvider? ProxyProvider { get; set; }

	public static void WriteAuditLog(AuditLogSeverity severity, string taskName, string message, string itemName = "")
	{
		var proxyProvider = ProxyProvider;
		if (proxyProvider == null)
		{
			return;
		}

		try
		{
			_ = proxyProvider.Auth.WriteAuditLogAsync(severity, AuditLogSource.WebDAVPortal, taskName, itemName, message)
				.ContinueWith(t => TalleRex.Base.Log.Log.WriteError("AuditLogHelper.WriteAuditLog", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
		}
		catch (Exception ex)
		{
			TalleRex.Base.Log.Log.WriteError("AuditLogHelper.WriteAuditLog", ex);
		}
	}

	/// <summary>Writes an "UnhandledError" record named by a new error reference id, and returns that id.</summary>
	public static string WriteAuditLogError(string message)
	{
		string errorRefId = ErrorRefIdHelper.GetErrorRefId();
		WriteAuditLog(AuditLogSeverity.Error, "UnhandledError", message, errorRefId);
		return errorRefId;
	}
}
