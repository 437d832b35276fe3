/*
 * Forwards a request for a user's detail settings to the server and returns its
 * WinAgentSettingsDataModelUi array. Each call builds a fixed route that ends in the method's own
 * name and hands it to the inherited Post of ProxyBase, with the organization item id as the whole
 * payload. The class holds no state of its own, so its calls can come in any order.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
{
    using MyNamespacedObjs = TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

    /// <summary>
    /// Implements the same controller interface that parameterizes ProxyBase, so code written
    /// against that interface can receive this proxy in place of the controller.
    /// </summary>
    public class ActiveUserDetailProxy:
        ProxyBase<MyNamespacedObjs.IActiveUserDetailController>,
        MyNamespacedObjs.IActiveUserDetailController
    {
        public ActiveUserDetailProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager)  
            : base(httpClientFactory, navigationManager)
        { }   //constructor ActiveUserDetailProxy
               
        /// <summary>
        /// Example route:
        /// Organizations/Organization/ActiveUsers/SharedControls/ActiveUserDetail/GetWinAgentSettingsDataList,
        /// since nameof yields the method's identifier and renaming the method changes the path
        /// requested.
        /// </summary>
        public async Task<WinAgentSettingsDataModelUi[]> GetWinAgentSettingsDataList(
        int orgItemId)
            => await this.Post<WinAgentSettingsDataModelUi[]>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/ActiveUserDetail/"
                    + nameof(GetWinAgentSettingsDataList),
                orgItemId);

        /// <summary>
        /// Same request as the overload above, with the cancellation token and timeout passed to
        /// Post unchanged; what a null value for either means is decided inside Post.
        /// </summary>
        public async Task<WinAgentSettingsDataModelUi[]> GetWinAgentSettingsDataList(
        int orgItemId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<WinAgentSettingsDataModelUi[]>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/ActiveUserDetail/"
                    + nameof(GetWinAgentSettingsDataList),
                orgItemId, cancellationToken, timeout);

    }   //class ActiveUserDetailProxy
}   //namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
