/*
 * Sends user-list actions for an organization to the server. GetActionsList fetches an
 * ActionsListResult for the given ActionsListOptions, and GetO365LicensesForAssign returns
 * ListItem entries. DoAction and DoUserRoleBulkAction both post a DoActionOptions and differ only
 * in route and result type, while GetDisableUserDialogModel fetches a dialog model. Each method
 * posts its single argument as the whole payload to a route made of a shared prefix plus its own
 * name. No method holds state, so from this class's side they can be called in any order.
 */
using System;
using System.Collections.Generic;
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

    public class UserActionsProxy:
        ProxyBase<MyNamespacedObjs.IUserActionsController>,
        MyNamespacedObjs.IUserActionsController
    {
        public UserActionsProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager)  
            : base(httpClientFactory, navigationManager)
        { }   //constructor UserActionsProxy
               
        /// <summary>
        /// This is the only call in this class that goes through PostNullable instead of Post. Keep
        /// both overloads of GetActionsList on the same base method so they behave alike.
        /// </summary>
        public async Task<ActionsListResult> GetActionsList(
        ActionsListOptions options) => await this.PostNullable
            <ActionsListResult>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserActions/"
                    + nameof(GetActionsList),
                options);

        /// <summary>
        /// Same PostNullable call, with cancellation and timeout passed through unchanged.
        /// </summary>
        public async Task<ActionsListResult> GetActionsList(
        ActionsListOptions options,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.PostNullable<ActionsListResult>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserActions/"
                    + nameof(GetActionsList),
                options, cancellationToken, timeout);

        /// <summary>
        /// Returns a List&lt;ListItem&gt;, with the organization item id posted bare as the
        /// payload.
        /// </summary>
        public async Task<List<ListItem>> GetO365LicensesForAssign(
        int orgItemId) => await this.Post<List<ListItem>>(
            "Organizations/Organization/"
                + "ActiveUsers/SharedControls/UserActions/"
                + nameof(GetO365LicensesForAssign),
            orgItemId);

        /// <summary>
        /// Cancellable variant; the payload is still the bare organization item id.
        /// </summary>
        public async Task<List<ListItem>> GetO365LicensesForAssign(
        int orgItemId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<List<ListItem>>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserActions/"
                    + nameof(GetO365LicensesForAssign),
                orgItemId, cancellationToken, timeout);

        /// <summary>
        /// Takes the same DoActionOptions type as DoUserRoleBulkAction. Only the route segment,
        /// here DoAction, selects the server action, and the result is a MessageEventArgs.
        /// </summary>
        public async Task<MessageEventArgs> DoAction(
        DoActionOptions options) => await this.Post<MessageEventArgs>(
            "Organizations/Organization/"
                + "ActiveUsers/SharedControls/UserActions/"
                + nameof(DoAction),
            options);

        /// <summary>
        /// Passes cancellationToken and timeout to Post after the options payload.
        /// </summary>
        public async Task<MessageEventArgs> DoAction(
        DoActionOptions options,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<MessageEventArgs>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserActions/"
                    + nameof(DoAction),
                options, cancellationToken, timeout);

        /// <summary>
        /// Sends only the organization item id; no account id is part of this request.
        /// </summary>
        public async Task<DisableUserDialogModelUi> GetDisableUserDialogModel(
            int orgItemId) => await this.Post<DisableUserDialogModelUi>(
		"Organizations/Organization/"
			+ "ActiveUsers/SharedControls/UserActions/"
			+ nameof(GetDisableUserDialogModel),
		orgItemId);

        public async Task<DisableUserDialogModelUi> GetDisableUserDialogModel(
        int orgItemId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<DisableUserDialogModelUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserActions/"
                    + nameof(GetDisableUserDialogModel),
                orgItemId, cancellationToken, timeout);

        /// <summary>
        /// Posts the same DoActionOptions to the DoUserRoleBulkAction route and expects a
        /// UserRoleBulkActionResultUi. Swapping the route with DoAction would pair the request with
        /// the wrong result type.
        /// </summary>
        public async Task<UserRoleBulkActionResultUi> DoUserRoleBulkAction(
        DoActionOptions options) =>
            await this.Post<UserRoleBulkActionResultUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserActions/"
                    + nameof(DoUserRoleBulkAction),
                options);

        /// <summary>
        /// Overload with cancellation and timeout; the options object is still the entire payload.
        /// </summary>
        public async Task<UserRoleBulkActionResultUi> DoUserRoleBulkAction(
        DoActionOptions options,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<UserRoleBulkActionResultUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserActions/"
                    + nameof(DoUserRoleBulkAction),
                options, cancellationToken, timeout);

    }   //class UserActionsProxy
}   //namespace TalleRex.  Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
