/*
 * Exposes PBX tenant, extension, Teams credential and DID operations as authenticated POST
 * actions. Each action forwards its arguments to a provider that is resolved on first use and
 * cached in _provider for the rest of this controller instance. Tenant-level actions address a
 * tenant by the integer renvedorObjectId, while the extension, credential and DID actions use a
 * string tenantCode.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.PBX;
using NodaTime;

namespace TalleRex.Core.Server.Controllers.Providers
{
	[Route("[controller]/[action]")]
	[Authorize]
	public class RenvedorPbxController : ApiControllerBase
	{
		private IRenvedorPbxServer _provider;

		public RenvedorPbxController(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{ }

		private IRenvedorPbxServer Provider => _provider ?? (_provider = GetProvider<IRenvedorPbxServer>());

		/// <summary>
		/// The action name differs from the provider method, so the route is
		/// RenvedorPbx/TestConnectionWithCredentials while the call made is TestConnection, with
		/// serverUrl and apiKey passed straight through.
		/// </summary>
		[HttpPost]
		public bool TestConnectionWithCredentials(string serverUrl, string apiKey)
			=> Provider.TestConnection(serverUrl, apiKey);

		[HttpPost]
		public List<RenvedorTenantInfo> GetTenants()
			=> Provider.GetTenants();

		[HttpPost]
		public RenvedorTenantInfo GetTenant(int renvedorObjectId)
			=> Provider.GetTenant(renvedorObjectId);

		/// <summary>
		/// The int returned is the identifier that the other tenant endpoints take as
		/// renvedorObjectId.
		/// </summary>
		[HttpPost]
		public int CreateTenant(string code, string name, int extensionStart, int extensionEnd)
			=> Provider.CreateTenant(code, name, extensionStart, extensionEnd);

		[HttpPost]
		public void UpdateTenant(int renvedorObjectId, RenvedorTenantInfo tenant)
			=> Provider.UpdateTenant(renvedorObjectId, tenant);

		[HttpPost]
		public void DeleteTenant(int renvedorObjectId)
			=> Provider.DeleteTenant(renvedorObjectId);

		[HttpPost]
		public List<RenvedorExtensionInfo> GetExtensions(string tenantCode)
			=> Provider.GetExtensions(tenantCode);

		/// <summary>
		/// clientSecret arrives as a plain string parameter and is forwarded without any handling
		/// here.
		/// </summary>
		[HttpPost]
		public void PushTeamsCredentials(string tenantCode, string clientId, string clientSecret)
			=> Provider.PushTeamsCredentials(tenantCode, clientId, clientSecret);

		[HttpPost]
		public void ClearTeamsCredentials(string tenantCode)
			=> Provider.ClearTeamsCredentials(tenantCode);

		[HttpPost]
		public void UpdateExtensionName(string tenantCode, int renvedorExtensionId, string newName)
			=> Provider.UpdateExtensionName(tenantCode, renvedorExtensionId, newName);

		[HttpPost]
		public void DeleteExtension(string tenantCode, int renvedorExtensionId)
			=> Provider.DeleteExtension(tenantCode, renvedorExtensionId);

		// ---- DIDs ----

		[HttpPost]
		public List<RenvedorDidInfo> GetDids(string tenantCode)
			=> Provider.GetDids(tenantCode);

		/// <summary>
		/// didId is sent together with tenantCode, and nothing here checks that the DID belongs to
		/// that tenant.
		/// </summary>
		[HttpPost]
		public List<RenvedorDidDestination> GetDidDestinations(string tenantCode, int didId)
			=> Provider.GetDidDestinations(tenantCode, didId);

		[HttpPost]
		public void UpdateDidComment(string tenantCode, int didId, string newComment)
			=> Provider.UpdateDidComment(tenantCode, didId, newComment);
	}
}
