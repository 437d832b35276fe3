/*
 * Fetches per-user tab data from the server for one account in an organization.
 * GetUserDisplayNameServiceLevel returns a UserDisplayNameServiceLevel, and GetUserTabs returns
 * TabItemUi entries. Both send the same anonymous payload of orgItemId, accountId and packageId to
 * a route built from a shared prefix and the method's name. They therefore take identical keys and
 * differ only in route and result type.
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

    public class UserTabsProxy:
        ProxyBase<MyNamespacedObjs.IUserTabsController>,
        MyNamespacedObjs.IUserTabsController
    {
        public UserTabsProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager)  
            : base(httpClientFactory, navigationManager)
        { }   //constructor UserTabsProxy
               
        /// <summary>
        /// Example route:
        /// Organizations/Organization/ActiveUsers/SharedControls/UserTabs/GetUserDisplayNameServiceLevel.
        /// The payload member names come from the parameter names, so renaming accountId also
        /// renames the member that is sent.
        /// </summary>
        public async Task<UserDisplayNameServiceLevel> GetUserDisplayNameServiceLevel(
                int orgItemId, int accountId, int packageId) => await this.Post
            <UserDisplayNameServiceLevel>(
		"Organizations/Organization/"
			+ "ActiveUsers/SharedControls/UserTabs/"
			+ nameof(GetUserDisplayNameServiceLevel),
		new { orgItemId, accountId, packageId });

        /// <summary>
        /// Cancellable variant; both overloads must list the same three payload members.
        /// </summary>
        public async Task<UserDisplayNameServiceLevel> GetUserDisplayNameServiceLevel(
        int orgItemId, int accountId, int packageId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<UserDisplayNameServiceLevel>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserTabs/"
                    + nameof(GetUserDisplayNameServiceLevel),
                new { orgItemId, accountId, packageId },
                cancellationToken, timeout);

        /// <summary>
        /// Refers to TabItemUi by its full namespace name because no using directive in this file
        /// imports TalleRex.Core.WebPortal.Dto.Common.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Common.TabItemUi[]> GetUserTabs(
                int orgItemId, int accountId, int packageId) => 
            await this.Post<TalleRex.Core.WebPortal.Dto.Common.TabItemUi[]
            >(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserTabs/"
                    + nameof(GetUserTabs),
                new { orgItemId, accountId, packageId });

        /// <summary>
        /// Keeps the payload identical to the overload above and adds cancellation and timeout,
        /// which are passed to Post unchanged.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Common.TabItemUi[]> GetUserTabs(
        int orgItemId, int accountId, int packageId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<TalleRex.Core.WebPortal.Dto.Common.TabItemUi[]
            >(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserTabs/"
                    + nameof(GetUserTabs),
                new { orgItemId, accountId, packageId }, 
                cancellationToken, timeout);

    }   //class UserTabsProxy
}   //namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
