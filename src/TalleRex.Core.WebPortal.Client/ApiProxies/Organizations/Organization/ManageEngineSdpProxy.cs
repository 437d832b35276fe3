/*
 * Client-side implementation of IManageEngineSdpController that turns each interface call into a
 * POST through the inherited Post helper, so callers program against the same interface the proxy
 * implements. Every operation comes as a pair of overloads: the short one sends only the route and
 * payload, and the long one also forwards an optional cancellation token and timeout. Each route
 * string is the literal path Organizations/Organization/ManageEngineSdp/ followed by the method
 * name, so renaming a method leaves its route unchanged.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
	public class ManageEngineSdpProxy : ProxyBase<IManageEngineSdpController>, IManageEngineSdpController
	{
		/// <summary>
		/// Hands both services straight to ProxyBase; this proxy keeps no state of its own between
		/// calls.
		/// </summary>
		public ManageEngineSdpProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
		{
		}

		/// <summary>
		/// The organization item id is posted as the bare request body, not wrapped in an object,
		/// and the reply is read back as a sequence of mapping rows.
		/// </summary>
		public async Task<IEnumerable<ManageEngineSdpConnectWiseMappingUi>> GetManageEngineSdpConnectWiseMapping(int orgItemId)
		{
			return await Post<IEnumerable<ManageEngineSdpConnectWiseMappingUi>>("Organizations/Organization/ManageEngineSdp/GetManageEngineSdpConnectWiseMapping", orgItemId);
		}

		public async Task<IEnumerable<ManageEngineSdpConnectWiseMappingUi>> GetManageEngineSdpConnectWiseMapping(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<IEnumerable<ManageEngineSdpConnectWiseMappingUi>>("Organizations/Organization/ManageEngineSdp/GetManageEngineSdpConnectWiseMapping", orgItemId, cancellationToken, timeout);
		}

		/// <summary>
		/// The whole mapping object is posted as the body. Add and Update send the same type and
		/// differ only in route.
		/// </summary>
		public async Task AddManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMappingUi mappingUi)
		{
			await Post("Organizations/Organization/ManageEngineSdp/AddManageEngineSdpConnectWiseMapping", mappingUi);
		}

		public async Task AddManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMappingUi mappingUi, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/ManageEngineSdp/AddManageEngineSdpConnectWiseMapping", mappingUi, cancellationToken, timeout);
		}

		public async Task UpdateManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMappingUi mappingUi)
		{
			await Post("Organizations/Organization/ManageEngineSdp/UpdateManageEngineSdpConnectWiseMapping", mappingUi);
		}

		public async Task UpdateManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMappingUi mappingUi, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/ManageEngineSdp/UpdateManageEngineSdpConnectWiseMapping", mappingUi, cancellationToken, timeout);
		}

		/// <summary>
		/// The two ids are packed into an anonymous object whose property names come from the
		/// parameter names, so renaming orgItemId or mappingId changes the member names in the
		/// posted payload.
		/// </summary>
		public async Task RemoveManageEngineSdpConnectWiseMapping(int orgItemId, int mappingId)
		{
			await Post("Organizations/Organization/ManageEngineSdp/RemoveManageEngineSdpConnectWiseMapping", new { orgItemId, mappingId });
		}

		public async Task RemoveManageEngineSdpConnectWiseMapping(int orgItemId, int mappingId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/ManageEngineSdp/RemoveManageEngineSdpConnectWiseMapping", new { orgItemId, mappingId }, cancellationToken, timeout);
		}
	}
}
