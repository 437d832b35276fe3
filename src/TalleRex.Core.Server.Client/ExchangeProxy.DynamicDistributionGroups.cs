/*
 * Wraps remote calls for dynamic distribution groups, Exchange disk space statistics, empty
 * distribution lists, recipient existence checks and outbound connectors as HTTP POST requests
 * made through the inherited SendPostRequestAsync. Every method builds its endpoint URI from a
 * relative "Exchange/..." path with EnviromentHelper.GetUri and sends either an anonymous object
 * or a single bare value as the payload. Every method unwraps the response the same way: a failed
 * response becomes a thrown exception from GetException, and a successful one yields Data
 * unchanged. Most operations come in pairs: the synchronous method runs the same request through
 * AsyncHelpers.RunSync, and the Async method awaits it. No fields are read or written here, so
 * each call is independent of the others.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Server.Client;
public partial class ExchangeProxy : ServiceProxy
{
    /// <summary>
    /// Sends an empty anonymous object as the payload, so the request carries no parameters, and
    /// the connector array comes straight from Data.
    /// </summary>
    public async Task<ExchangeOutboundConnector[]> GetOutboundConnectorAsync()
    {
        var response  = await SendPostRequestAsync<ExchangeOutboundConnector[], object>(
            EnviromentHelper.GetUri("Exchange/GetOutboundConnector"),
            new
            {
            });

        // On failure the exception built by GetException is thrown and Data is never read, so
        // callers get an exception rather than an empty array.
        if (!response.IsSuccess)
            throw response.GetException();

        // Data is returned without a null check or any transformation.
        return response.Data;
    }
    /// <summary>
    /// Blocking counterpart of GetExchangeDiskSpaceWithMailboxesInfoAsync, using the same endpoint
    /// path and the same two-property payload. Change both together so they keep calling the server
    /// alike.
    /// </summary>
    public ExchangeDiskspaceStatistics GetExchangeDiskSpaceWithMailboxesInfo(
        string organizationId,
        string distinguishedName)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeDiskspaceStatistics, object>(
                EnviromentHelper.GetUri("Exchange/GetExchangeDiskSpaceWithMailboxesInfo"),
                new
                {
                    organizationId,
                    distinguishedName
                })
        );

        // RunSync hands back the finished response, so this check runs only after the request has
        // completed.
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    public async Task<ExchangeDiskspaceStatistics> GetExchangeDiskSpaceWithMailboxesInfoAsync(
        string organizationId,
        string distinguishedName)
    {
        // The anonymous object uses projection initializers, so its properties are named
        // organizationId and distinguishedName after the parameters. Renaming a parameter
        // therefore renames the property in the payload object.
        var response = await SendPostRequestAsync<ExchangeDiskspaceStatistics, object>(
            EnviromentHelper.GetUri("Exchange/GetExchangeDiskSpaceWithMailboxesInfo"),
            new
            {
                organizationId,
                distinguishedName
            });

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// Synchronous form of GetEmptyDistributionListsAsync, posting the same organizationId and
    /// distinguishedName pair to the same endpoint path.
    /// </summary>
    public ExchangeEmptyDistributionListModel[] GetEmptyDistributionLists(
        string organizationId,
        string distinguishedName)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeEmptyDistributionListModel[], object>(
                EnviromentHelper.GetUri("Exchange/GetEmptyDistributionLists"),
                new
                {
                    organizationId,
                    distinguishedName
                })
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// Must keep the payload shape of GetEmptyDistributionLists so that both versions send
    /// identical requests.
    /// </summary>
    public async Task<ExchangeEmptyDistributionListModel[]> GetEmptyDistributionListsAsync(
        string organizationId,
        string distinguishedName)
    {
        var response = await SendPostRequestAsync<ExchangeEmptyDistributionListModel[], object>(
            EnviromentHelper.GetUri("Exchange/GetEmptyDistributionLists"),
            new
            {
                organizationId,
                distinguishedName
            });

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }


    /// <summary>
    /// Unlike the grouped calls, this sends the identity string itself as the payload, not an
    /// object with an identity property.
    /// </summary>
    public bool CheckRecipientExist(string identity)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/CheckRecipientExist"), identity)
        );
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// Keeps sending identity as a bare value to match CheckRecipientExist. Wrapping it in an
    /// anonymous object would change the payload shape the endpoint receives.
    /// </summary>
    public async Task<bool> CheckRecipientExistAsync(string identity)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/CheckRecipientExist"),
                identity);

        if (!response.IsSuccess)
            throw response.GetException();

        // A true or false result comes only from a successful response. A failed request throws
        // instead of returning false, so false here means the server answered and reported no
        // match.
        return response.Data;
    }

    /// <summary>
    /// identity defaults to null, and that null is still set on the payload object. The explicit
    /// name = value pairs give the same property names a projection initializer would.
    /// </summary>
    public ExchangeDynamicDistributionGroup[] GetDynamicDistributionGroups(
        string organizationId,
        string organizationDistinguishedName,
        string identity = null)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeDynamicDistributionGroup[], object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroups"), new
            {
                organizationId = organizationId,
                organizationDistinguishedName = organizationDistinguishedName,
                identity = identity
            })
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Same endpoint and the same three-property payload as GetDynamicDistributionGroups, including
    /// the null default for identity.
    /// </summary>
    public async Task<ExchangeDynamicDistributionGroup[]> GetDynamicDistributionGroupsAsync(
        string organizationId,
        string organizationDistinguishedName,
        string identity = null)
    {
        var response =
            await SendPostRequestAsync<ExchangeDynamicDistributionGroup[], object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroups"),
                new
                {
                    organizationId = organizationId,
                    organizationDistinguishedName = organizationDistinguishedName,
                    identity = identity
                });

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Posts both organization identifiers together with the whole group object. The returned
    /// string is whatever the server placed in Data, and nothing here parses it.
    /// </summary>
    public string CreateDynamicDistributionGroup(
    string organizationId,
    string organizationDistinguishedName,
    ExchangeDynamicDistributionGroup group)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Exchange/CreateDynamicDistributionGroup"), new
            {
                organizationId = organizationId,
                organizationDistinguishedName = organizationDistinguishedName,
                group = group
            })
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Awaiting version of CreateDynamicDistributionGroup. Its payload properties (organizationId,
    /// organizationDistinguishedName, group) must stay aligned with the synchronous method.
    /// </summary>
    public async Task<string> CreateDynamicDistributionGroupAsync(
        string organizationId,
        string organizationDistinguishedName,
        ExchangeDynamicDistributionGroup group)
    {
        var response =
            await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Exchange/CreateDynamicDistributionGroup"),
                new
                {
                    organizationId = organizationId,
                    organizationDistinguishedName = organizationDistinguishedName,
                    group = group
                });

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    public bool UpdateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup @group)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroup"), new
            {
                organizationId = organizationId,
                organizationDistinguishedName = organizationDistinguishedName,
                group = group
            })
        );

        // When the response succeeds, a false Data value is returned as is. Only an unsuccessful
        // response throws.
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    public async Task<bool> UpdateDynamicDistributionGroupAsync(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroup"), new
            {
                organizationId = organizationId,
                organizationDistinguishedName = organizationDistinguishedName,
                group = group
            });

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// Removal is keyed by organizationId and identity only. No distinguished name is sent, unlike
    /// the get, create and update group calls.
    /// </summary>
    public bool RemoveDynamicDistributionGroup(string organizationId, string identity)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/RemoveDynamicDistributionGroup"), new
            {
                organizationId = organizationId,
                identity = identity
            })
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Mirrors RemoveDynamicDistributionGroup's two-property payload so both versions hit the
    /// endpoint identically.
    /// </summary>
    public async Task<bool> RemoveDynamicDistributionGroupAsync(string organizationId, string identity)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/RemoveDynamicDistributionGroup"), new
            {
                organizationId = organizationId,
                identity = identity
            });

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }


    public ExchangeDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(string @identity)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeDynamicDistributionGroupMailTip, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupMailTip"), identity)
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Awaits the same bare-string request as GetDynamicDistributionGroupMailTip.
    /// </summary>
    public async Task<ExchangeDynamicDistributionGroupMailTip> GetDynamicDistributionGroupMailTipAsync(string @identity)
    {
        var response =
            await SendPostRequestAsync<ExchangeDynamicDistributionGroupMailTip, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupMailTip"), identity);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// The mail tip object is posted directly with no organization identifiers, so the only data
    /// sent is what the object itself holds.
    /// </summary>
    public bool UpdateDynamicDistributionGroupMailTip(ExchangeDynamicDistributionGroupMailTip group)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupMailTip"), group)
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Async twin of UpdateDynamicDistributionGroupMailTip, posting the object unwrapped in the
    /// same way.
    /// </summary>
    public async Task<bool> UpdateDynamicDistributionGroupMailTipAsync(ExchangeDynamicDistributionGroupMailTip group)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupMailTip"), group);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }



    /// <summary>
    /// As with the mail tip getter, a bare identity string is the entire payload.
    /// </summary>
    public ExchangeDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(string @identity)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeDynamicDistributionGroupDeliveryManagement, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupDeliveryManagement"), identity)
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Uses the same endpoint path and bare identity payload as the synchronous delivery management
    /// getter.
    /// </summary>
    public async Task<ExchangeDynamicDistributionGroupDeliveryManagement> GetDynamicDistributionGroupDeliveryManagementAsync(string @identity)
    {
        var response =
            await SendPostRequestAsync<ExchangeDynamicDistributionGroupDeliveryManagement, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupDeliveryManagement"), identity);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// The delivery management object is posted as is. A successful response returns its boolean
    /// Data even when that value is false.
    /// </summary>
    public bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeDynamicDistributionGroupDeliveryManagement group)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupDeliveryManagement"), group)
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Keeps the unwrapped object payload of the synchronous update so both forms send the same
    /// request.
    /// </summary>
    public async Task<bool> UpdateDynamicDistributionGroupDeliveryManagementAsync(ExchangeDynamicDistributionGroupDeliveryManagement group)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupDeliveryManagement"), group);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Delegation lookups send organizationId alongside identity. The payload is therefore an
    /// object with those two properties, not the bare string used by the mail tip, delivery
    /// management and message approval getters.
    /// </summary>
    public ExchangeDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(string organizationId, string identity)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeDynamicDistributionGroupDelegation, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupDelegation"), new
            {
                organizationId = organizationId,
                identity = identity
            })
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    public async Task<ExchangeDynamicDistributionGroupDelegation> GetDynamicDistributionGroupDelegationAsync(string organizationId, string @identity)
    {
        var response =
            await SendPostRequestAsync<ExchangeDynamicDistributionGroupDelegation, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupDelegation"), new
            {
                organizationId = organizationId,
                identity = identity
            });

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// The lone group in the initializer is a projection, so the payload property is named group.
    /// The @ prefix on the parameter does not become part of that name.
    /// </summary>
    public bool UpdateDynamicDistributionGroupDelegation(string organizationId, ExchangeDynamicDistributionGroupDelegation @group)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupDelegation"), new
            {
                   organizationId = organizationId,
                   group
            })
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Keeps the same organizationId plus group shape as the synchronous version, so both reach the
    /// endpoint identically.
    /// </summary>
    public async Task<bool> UpdateDynamicDistributionGroupDelegationAsync(string organizationId, ExchangeDynamicDistributionGroupDelegation group)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupDelegation"), new
            {
                organizationId = organizationId,
                group
            });

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }

    /// <summary>
    /// Message approval settings are fetched with only a bare identity string, with no organization
    /// scope sent.
    /// </summary>
    public ExchangeDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(string @identity)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeDynamicDistributionGroupMessageApproval, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupMessageApproval"), identity)
        );

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Awaits the same bare-identity request as GetDynamicDistributionGroupMessageApproval.
    /// </summary>
    public async Task<ExchangeDynamicDistributionGroupMessageApproval> GetDynamicDistributionGroupMessageApprovalAsync(string @identity)
    {
        var response =
            await SendPostRequestAsync<ExchangeDynamicDistributionGroupMessageApproval, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupMessageApproval"), identity);

        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// The approval object is posted directly. Success returns its boolean Data unchanged, and only
    /// a failed response throws.
    /// </summary>
    public bool UpdateDynamicDistributionGroupMessageApproval(ExchangeDynamicDistributionGroupMessageApproval group)
    {
        // Wrap the async call in a Func that returns Task
        var response = AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupMessageApproval"), group)
        );
        if (!response.IsSuccess)
            throw response.GetException();

        return response.Data;
    }
    /// <summary>
    /// Async twin of UpdateDynamicDistributionGroupMessageApproval with the same unwrapped object
    /// payload.
    /// </summary>
    public async Task<bool> UpdateDynamicDistributionGroupMessageApprovalAsync(ExchangeDynamicDistributionGroupMessageApproval group)
    {
        var response =
            await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupMessageApproval"), group);

        if (!response.IsSuccess)
            throw response.GetException();

        // Data is reached only after IsSuccess passes, the same order used by every method in this
        // file.
        return response.Data;
    }




}
