using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
	public partial class TalleRexPoliciesController
	{
		/// <summary>
		/// The state of the background install that StartPortalLetsEncryptBackground began on the service's server, which
		/// the portal's Let's Encrypt policy polls until it is completed or failed.
		/// </summary>
		[HttpPost]
		public async Task<PortalLetsEncryptInstallStatusUi> GetPortalLetsEncryptInstallStatus(int serviceId, string iisSiteName)
		{
			var status = await Proxies.WebServers.GetPortalLetsEncryptInstallStatusAsync(serviceId, iisSiteName);
			return status.ToPortalLetsEncryptInstallStatusUi();
		}
	}
}
