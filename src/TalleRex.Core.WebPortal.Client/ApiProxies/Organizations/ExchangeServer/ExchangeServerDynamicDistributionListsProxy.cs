/*
 * Client-side implementation of the dynamic distribution group controller interface that turns
 * each interface call into a POST through the base class's Post helpers, so callers can use the
 * interface without knowing the call goes over HTTP. Every operation appears twice: a short
 * overload, and one that passes a nullable cancellation token and timeout straight through to
 * Post. Requests go to relative routes under
 * Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/, each ending in the
 * method's own name. Read operations use Post<T> and return its result, while write operations use
 * the untyped Post and return once it completes. The class keeps no state of its own.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer;

/// <summary>
/// Implements the same interface it passes to ProxyBase as a type argument, so any member added to
/// the interface needs a matching pair of overloads here before this class compiles.
/// </summary>
public class
    ExchangeServerDynamicDistributionListsProxy : ProxyBase<IExchangeServerDynamicDistributionListsController>,
    IExchangeServerDynamicDistributionListsController
{
    /// <summary>
    /// Does nothing beyond handing both dependencies to the base class, which owns the Post helpers
    /// every method below relies on.
    /// </summary>
    public ExchangeServerDynamicDistributionListsProxy(IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager) : base(
        httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The item id is posted as the bare body value, not wrapped in an object as the two-value
    /// calls do, and the result comes back as a list of groups.
    /// </summary>
    public async Task<List<DynamicDistributionGroupUi>> GetDynamicDistributionList(int itemId)
    {
        return await Post<List<DynamicDistributionGroupUi>>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetDynamicDistributionList", itemId);
    }

    /// <summary>
    /// Sends the same request as the overload above; a null token or timeout is forwarded as null,
    /// leaving its handling to Post.
    /// </summary>
    public async Task<List<DynamicDistributionGroupUi>> GetDynamicDistributionList(int itemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<DynamicDistributionGroupUi>>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetDynamicDistributionList", itemId,
            cancellationToken, timeout);
    }

    /// <summary>
    /// The two arguments are wrapped in an anonymous object whose member names, itemId and model,
    /// are taken from the parameter names, so renaming a parameter changes the request body's
    /// member names.
    /// </summary>
    public async Task Create(int itemId, DynamicDistributionGroupUi model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/Create",
            new { itemId, model });
    }

    /// <summary>
    /// Differs from the short Create only in forwarding cancellationToken and timeout; both
    /// overloads hit the same route with the same body.
    /// </summary>
    public async Task Create(int itemId, DynamicDistributionGroupUi model, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/Create",
            new { itemId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Names the group to delete by its identity string alongside itemId; the untyped Post means no
    /// result is handed back.
    /// </summary>
    public async Task Remove(int itemId, string identity)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/Remove",
            new { itemId, identity });
    }

    public async Task Remove(int itemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/Remove",
            new { itemId, identity }, cancellationToken, timeout);
    }

    /// <summary>
    /// Like GetDynamicDistributionList, sends itemId bare rather than wrapped, but expects a single
    /// OrganizationStatisticsUi back.
    /// </summary>
    public async Task<OrganizationStatisticsUi> GetOrganizationStatisticsByOrganization(int itemId)
    {
        return await Post<OrganizationStatisticsUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetOrganizationStatisticsByOrganization",
            itemId);
    }

    public async Task<OrganizationStatisticsUi> GetOrganizationStatisticsByOrganization(int itemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<OrganizationStatisticsUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetOrganizationStatisticsByOrganization",
            itemId, cancellationToken, timeout);
    }

    /// <summary>
    /// From here on the body member is named orgItemId rather than itemId, following the parameter
    /// name; for example orgItemId 5 and identity "x" become an object with members orgItemId and
    /// identity.
    /// </summary>
    public async Task<DynamicDistributionGroupUi> GetDynamicDistributionListByIdentity(int orgItemId, string identity)
    {
        return await Post<DynamicDistributionGroupUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetDynamicDistributionListByIdentity",
            new { orgItemId, identity });
    }

    public async Task<DynamicDistributionGroupUi> GetDynamicDistributionListByIdentity(int orgItemId, string identity,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DynamicDistributionGroupUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetDynamicDistributionListByIdentity",
            new { orgItemId, identity }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the whole model with orgItemId; no separate identity is passed, only those two
    /// members.
    /// </summary>
    public async Task UpdateDynamicDistributionGroup(int orgItemId, DynamicDistributionGroupUi model)
    {
        await Post(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateDynamicDistributionGroup",
            new { orgItemId, model });
    }

    public async Task UpdateDynamicDistributionGroup(int orgItemId, DynamicDistributionGroupUi model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateDynamicDistributionGroup",
            new { orgItemId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Starts the Get/Update pairs: each Get takes orgItemId and identity and returns a settings
    /// object of the same type the matching Update sends, here DeliveryManagementUi.
    /// </summary>
    public async Task<DeliveryManagementUi> GetDeliveryManagement(int orgItemId, string identity)
    {
        return await Post<DeliveryManagementUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetDeliveryManagement",
            new { orgItemId, identity });
    }

    public async Task<DeliveryManagementUi> GetDeliveryManagement(int orgItemId, string identity,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeliveryManagementUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetDeliveryManagement",
            new { orgItemId, identity }, cancellationToken, timeout);
    }

    /// <summary>
    /// Counterpart of GetDeliveryManagement, so a caller can fetch a DeliveryManagementUi, edit it
    /// and post it back here with the same orgItemId.
    /// </summary>
    public async Task UpdateDeliveryManagement(int orgItemId, DeliveryManagementUi model)
    {
        await Post(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateDeliveryManagement",
            new { orgItemId, model });
    }

    public async Task UpdateDeliveryManagement(int orgItemId, DeliveryManagementUi model,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateDeliveryManagement",
            new { orgItemId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same pattern for message approval settings: identity selects the group, and the typed Post
    /// returns a MessageApprovalUi.
    /// </summary>
    public async Task<MessageApprovalUi> GetMessageApproval(int orgItemId, string identity)
    {
        return await Post<MessageApprovalUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetMessageApproval",
            new { orgItemId, identity });
    }

    public async Task<MessageApprovalUi> GetMessageApproval(int orgItemId, string identity,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<MessageApprovalUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetMessageApproval",
            new { orgItemId, identity }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the edited MessageApprovalUi with orgItemId to the UpdateMessageApproval route and
    /// completes without returning data.
    /// </summary>
    public async Task UpdateMessageApproval(int orgItemId, MessageApprovalUi model)
    {
        await Post(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateMessageApproval",
            new { orgItemId, model });
    }

    public async Task UpdateMessageApproval(int orgItemId, MessageApprovalUi model, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateMessageApproval",
            new { orgItemId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Fetches email options for the group named by identity; as with every call here, the final
    /// route segment matches the method name.
    /// </summary>
    public async Task<EmailOptionsUi> GetEmailOptions(int orgItemId, string identity)
    {
        return await Post<EmailOptionsUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetEmailOptions",
            new { orgItemId, identity });
    }

    public async Task<EmailOptionsUi> GetEmailOptions(int orgItemId, string identity,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<EmailOptionsUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetEmailOptions",
            new { orgItemId, identity }, cancellationToken, timeout);
    }

    /// <summary>
    /// Writes an EmailOptionsUi back; the overload below forwards cancellation and timeout to the
    /// same route with the same body.
    /// </summary>
    public async Task UpdateEmailOptions(int orgItemId, EmailOptionsUi model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateEmailOptions",
            new { orgItemId, model });
    }

    public async Task UpdateEmailOptions(int orgItemId, EmailOptionsUi model, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateEmailOptions",
            new { orgItemId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Reads mail tip settings for one group as a MailTipUi, keyed by orgItemId and identity like
    /// the other reads.
    /// </summary>
    public async Task<MailTipUi> GetMailTip(int orgItemId, string identity)
    {
        return await Post<MailTipUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetMailTip",
            new { orgItemId, identity });
    }

    public async Task<MailTipUi> GetMailTip(int orgItemId, string identity,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<MailTipUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetMailTip",
            new { orgItemId, identity }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends an edited MailTipUi back with orgItemId, pairing with GetMailTip above.
    /// </summary>
    public async Task UpdateMailTip(int orgItemId, MailTipUi model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateMailTip",
            new { orgItemId, model });
    }

    public async Task UpdateMailTip(int orgItemId, MailTipUi model, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateMailTip",
            new { orgItemId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Reads delegation settings for one group as a GroupDelegationUi; this is the last of the
    /// Get/Update pairs.
    /// </summary>
    public async Task<GroupDelegationUi> GetGroupDelegation(int orgItemId, string identity)
    {
        return await Post<GroupDelegationUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetGroupDelegation",
            new { orgItemId, identity });
    }

    public async Task<GroupDelegationUi> GetGroupDelegation(int orgItemId, string identity,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<GroupDelegationUi>(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/GetGroupDelegation",
            new { orgItemId, identity }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the GroupDelegationUi returned by GetGroupDelegation, after any edits, back with
    /// orgItemId.
    /// </summary>
    public async Task UpdateGroupDelegation(int orgItemId, GroupDelegationUi model)
    {
        await Post(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateGroupDelegation",
            new { orgItemId, model });
    }

    /// <summary>
    /// As with every long overload, only cancellationToken and timeout are added and the body
    /// matches the short form, so a change to the route or body must be made in both overloads.
    /// </summary>
    public async Task UpdateGroupDelegation(int orgItemId, GroupDelegationUi model, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post(
            "Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/UpdateGroupDelegation",
            new { orgItemId, model }, cancellationToken, timeout);
    }
}
