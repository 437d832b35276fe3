using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.ClientBuiltin;
using Microsoft.Extensions.Configuration;

namespace TalleRex.Core.WebPortal.Server.Filters;

public static class AuditLogHelper
{
	public static string WriteAuditLogError(this IConfiguration config, string message)
	{
		esAuth esAuth = new esAuth
		{
			EnviromentHelper = new ApiEnviromentHelper(config.GetSection("EnterpriseServerUrl").Get<string>())
		};
		string errorRefId = ErrorRefIdHelper.GetErrorRefId();
		esAuth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.WebPortal, "UnhandledError", errorRefId, message);
		return errorRefId;
	}
}
