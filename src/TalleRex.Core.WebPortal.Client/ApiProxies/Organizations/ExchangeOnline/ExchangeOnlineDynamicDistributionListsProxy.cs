/*
 * Gives client code a typed way to manage the dynamic distribution groups of an Exchange Online
 * organization item. Each method turns its arguments into a POST to a relative route under
 * Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists through the inherited
 * generic or non-generic Post, and returns what Post returns. Every operation comes as a pair of
 * overloads, one of which also forwards an optional cancellation token and timeout. Reads and
 * writes alike go through Post, and the class keeps no state of its own beyond what the base class
 * holds.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;



namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline
{
    /// <summary>
    /// Implements the same controller interface it passes as ProxyBase's type argument, so it can
    /// be used anywhere IExchangeOnlineDynamicDistributionListsController is expected while sending
    /// each call over HTTP instead.
    /// </summary>
    public class ExchangeOnlineDynamicDistributionListsProxy : ProxyBase<IExchangeOnlineDynamicDistributionListsController>, IExchangeOnlineDynamicDistributionListsController
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor, and this class declares no fields
        /// of its own.
        /// </summary>
        public ExchangeOnlineDynamicDistributionListsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }

        /// <summary>
        /// Sends the bare itemId as the body, not wrapped in an object as in the methods that also
        /// take an identity or a model. The route string is written out by hand rather than derived
        /// from the method name, so renaming the method leaves the route unchanged.
        /// </summary>
        public async Task<List<ExchangeOnlineDynamicDistributionGroupUi>> GetDynamicDistributionList(int itemId) =>
            await Post<List<ExchangeOnlineDynamicDistributionGroupUi>>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetDynamicDistributionList", itemId);

        /// <summary>
        /// Sends the same route and body as the overload above, and passes a null token or timeout
        /// on to Post as null, where its meaning is decided.
        /// </summary>
        public async Task<List<ExchangeOnlineDynamicDistributionGroupUi>> GetDynamicDistributionList(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<List<ExchangeOnlineDynamicDistributionGroupUi>>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetDynamicDistributionList", itemId, cancellationToken, timeout);

        /// <summary>
        /// Create and Remove send the organization id under the member name itemId, while every
        /// other method with a second argument sends orgItemId. An anonymous object takes its
        /// member names from the variables used to build it, so renaming a parameter renames the
        /// member that Post receives.
        /// </summary>
        public async Task Create(int itemId, ExchangeOnlineDynamicDistributionGroupUi model) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/Create", new { itemId, model });

        public async Task Create(int itemId, ExchangeOnlineDynamicDistributionGroupUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/Create", new { itemId, model }, cancellationToken, timeout);

        /// <summary>
        /// Names the group to remove only by its identity string, which is passed on as given, with
        /// no check here for null or empty values.
        /// </summary>
        public async Task Remove(int itemId, string identity) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/Remove", new { itemId, identity });

        public async Task Remove(int itemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/Remove", new { itemId, identity }, cancellationToken, timeout);

        /// <summary>
        /// Returns a single group matched by identity, where GetDynamicDistributionList returns a
        /// list covering the whole item.
        /// </summary>
        public async Task<ExchangeOnlineDynamicDistributionGroupUi>
            GetExchangeOnlineDynamicDistributionListByIdentity(int orgItemId, string identity) =>
            await Post<ExchangeOnlineDynamicDistributionGroupUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetExchangeOnlineDynamicDistributionListByIdentity", new { orgItemId, identity });

        public async Task<ExchangeOnlineDynamicDistributionGroupUi>
            GetExchangeOnlineDynamicDistributionListByIdentity(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ExchangeOnlineDynamicDistributionGroupUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetExchangeOnlineDynamicDistributionListByIdentity", new { orgItemId, identity }, cancellationToken, timeout);

        /// <summary>
        /// The only data sent are orgItemId and the model, so the group being updated has to be
        /// identified by something inside the model. Nothing here merges the model with stored
        /// values, so the caller supplies every field.
        /// </summary>
        public async Task UpdateDynamicDistributionGroup(int orgItemId, ExchangeOnlineDynamicDistributionGroupUi model) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateDynamicDistributionGroup", new { orgItemId, model });


        public async Task UpdateDynamicDistributionGroup(int orgItemId, ExchangeOnlineDynamicDistributionGroupUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateDynamicDistributionGroup", new { orgItemId, model }, cancellationToken, timeout);

        /// <summary>
        /// Delivery management, message approval, email options, mail tips and group delegation
        /// each form a Get/Update pair that shares one DTO type. The object a Get returns can be
        /// edited and passed to the matching Update with the same orgItemId.
        /// </summary>
        public async Task<ExchangeOnlineDeliveryManagementUi>
            GetDeliveryManagement(int orgItemId, string identity) =>
            await Post<ExchangeOnlineDeliveryManagementUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetDeliveryManagement", new { orgItemId, identity });

        public async Task<ExchangeOnlineDeliveryManagementUi>
            GetDeliveryManagement(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ExchangeOnlineDeliveryManagementUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetDeliveryManagement", new { orgItemId, identity }, cancellationToken, timeout);

        /// <summary>
        /// Awaits the non-generic Post and produces no result, so the caller learns of a failure
        /// only in the way Post reports it.
        /// </summary>
        public async Task UpdateDeliveryManagement(int orgItemId, ExchangeOnlineDeliveryManagementUi model) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateDeliveryManagement", new { orgItemId, model });

        public async Task UpdateDeliveryManagement(int orgItemId, ExchangeOnlineDeliveryManagementUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateDeliveryManagement", new { orgItemId, model }, cancellationToken, timeout);

        /// <summary>
        /// Reads the message-approval settings for one group, keyed by orgItemId and identity.
        /// </summary>
        public async Task<ExchangeOnlineMessageApprovalUi>
            GetMessageApproval(int orgItemId, string identity) =>
            await Post<ExchangeOnlineMessageApprovalUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetMessageApproval", new { orgItemId, identity });

        public async Task<ExchangeOnlineMessageApprovalUi>
            GetMessageApproval(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ExchangeOnlineMessageApprovalUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetMessageApproval", new { orgItemId, identity }, cancellationToken, timeout);

        /// <summary>
        /// Writes back the message-approval model under the same route prefix and the same body
        /// shape as the other Update methods.
        /// </summary>
        public async Task UpdateMessageApproval(int orgItemId, ExchangeOnlineMessageApprovalUi model) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateMessageApproval", new { orgItemId, model });

        public async Task UpdateMessageApproval(int orgItemId, ExchangeOnlineMessageApprovalUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateMessageApproval", new { orgItemId, model }, cancellationToken, timeout);

        /// <summary>
        /// Reads the email-options settings of the group whose identity is given.
        /// </summary>
        public async Task<ExchangeOnlineEmailOptionsUi>
            GetEmailOptions(int orgItemId, string identity) =>
            await Post<ExchangeOnlineEmailOptionsUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetEmailOptions", new { orgItemId, identity });

        public async Task<ExchangeOnlineEmailOptionsUi>
            GetEmailOptions(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ExchangeOnlineEmailOptionsUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetEmailOptions", new { orgItemId, identity }, cancellationToken, timeout);

        public async Task UpdateEmailOptions(int orgItemId, ExchangeOnlineEmailOptionsUi model) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateEmailOptions", new { orgItemId, model });

        public async Task UpdateEmailOptions(int orgItemId, ExchangeOnlineEmailOptionsUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateEmailOptions", new { orgItemId, model }, cancellationToken, timeout);

        /// <summary>
        /// Mail tips reuse ExchangeOnlineMailboxMailTipsUi from the Mailbox DTO namespace, which is
        /// why that namespace is imported alongside the group DTOs.
        /// </summary>
        public async Task<ExchangeOnlineMailboxMailTipsUi>
            GetMailTip(int orgItemId, string identity) =>
            await Post<ExchangeOnlineMailboxMailTipsUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetMailTip", new { orgItemId, identity });

        public async Task<ExchangeOnlineMailboxMailTipsUi>
            GetMailTip(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ExchangeOnlineMailboxMailTipsUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetMailTip", new { orgItemId, identity }, cancellationToken, timeout);

        public async Task UpdateMailTip(int orgItemId, ExchangeOnlineMailboxMailTipsUi model) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateMailTip", new { orgItemId, model });

        public async Task UpdateMailTip(int orgItemId, ExchangeOnlineMailboxMailTipsUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateMailTip", new { orgItemId, model }, cancellationToken, timeout);

        /// <summary>
        /// Group delegation follows the same pattern as the pairs above: Get sends orgItemId and
        /// identity, and Update sends orgItemId and the model.
        /// </summary>
        public async Task<ExchangeOnlineGroupDelegationUi>
            GetGroupDelegation(int orgItemId, string identity) =>
            await Post<ExchangeOnlineGroupDelegationUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetGroupDelegation", new { orgItemId, identity });

        public async Task<ExchangeOnlineGroupDelegationUi>
            GetGroupDelegation(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ExchangeOnlineGroupDelegationUi>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetGroupDelegation", new { orgItemId, identity }, cancellationToken, timeout);

        public async Task UpdateGroupDelegation(int orgItemId, ExchangeOnlineGroupDelegationUi model) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateGroupDelegation", new { orgItemId, model });

        public async Task UpdateGroupDelegation(int orgItemId, ExchangeOnlineGroupDelegationUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/UpdateGroupDelegation", new { orgItemId, model }, cancellationToken, timeout);

        /// <summary>
        /// Returns an EOAccount array rather than a List, unlike GetDynamicDistributionList. The
        /// body's anonymous object has the same orgItemId and identity members as the overload
        /// below, even though it is written without spaces.
        /// </summary>
        public async Task<EOAccount[]> GetDynamicDistributionGroupRecipients(int orgItemId, string identity) =>
            await Post<EOAccount[]>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetDynamicDistributionGroupRecipients", new {orgItemId,identity});

        /// <summary>
        /// Forwards the token and timeout together with the same route and body as the overload
        /// above.
        /// </summary>
        public async Task<EOAccount[]> GetDynamicDistributionGroupRecipients(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<EOAccount[]>($"Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetDynamicDistributionGroupRecipients", new { orgItemId, identity }, cancellationToken, timeout);
    }
}
