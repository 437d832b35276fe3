using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.DeletedUsers
{
    public class DeletedUserGeneralProxy : ProxyBase<Controllers.Organizations.Organization.DeletedUsers.IDeletedUserGeneralController>, Controllers.Organizations.Organization.DeletedUsers.IDeletedUserGeneralController
    {
        public DeletedUserGeneralProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager) { }
        
        /// <summary>
        /// The payload property is itemId, not orgItemId as in the sibling proxies, because
        /// anonymous object members take the parameter names.
        /// </summary>
        public async Task<Dto.Organizations.Organization.DeletedUsers.DeletedUserGeneralModel> GetDeletedUserGeneralModel(int packageId, int itemId, int accountId)
        {
            return await Post<Dto.Organizations.Organization.DeletedUsers.DeletedUserGeneralModel>("Organizations/Organization/DeletedUsers/DeletedUserGeneral/GetDeletedUserGeneralModel", new { packageId, itemId, accountId });
        }
        
        public async Task<Dto.Organizations.Organization.DeletedUsers.DeletedUserGeneralModel> GetDeletedUserGeneralModel(int packageId, int itemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Dto.Organizations.Organization.DeletedUsers.DeletedUserGeneralModel>("Organizations/Organization/DeletedUsers/DeletedUserGeneral/GetDeletedUserGeneralModel", new { packageId, itemId, accountId }, cancellationToken, timeout);
        }
    }
}
