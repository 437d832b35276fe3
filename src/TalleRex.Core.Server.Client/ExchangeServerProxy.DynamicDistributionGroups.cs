/*
 * Exposes Exchange server operations as client calls that each post a request to a route under
 * "ExchangeServer/", resolved through EnviromentHelper.GetUri, and unwrap the reply. The
 * operations cover transport agents and the Sbr settings and addresses, recipient checks, and
 * dynamic distribution groups with their mail tip, delivery management and delegation settings.
 * Most operations come in a blocking form, which wraps the request in AsyncHelpers.RunSync, and an
 * awaitable form that sends the same route and body. Each method reads the reply's IsSuccess flag,
 * throws the exception from GetException when the flag is false, and otherwise returns Data. The
 * class keeps no state between calls, so the methods can be called in any order.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.SbrAgent;

namespace TalleRex.Core.Server.Client;


public partial class ExchangeServerProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
{
    /// <summary>
    /// Blocking form. It builds the same POST as GetTransportAgentsAsync and waits for it, so the
    /// caller gets a plain array rather than a Task. The reply is typed as TransportAgent[] and the
    /// body as object.
    /// </summary>
    public TransportAgent[] GetTransportAgents()
    {
        // RunSync hands back the finished reply object, not a Task, which is why IsSuccess can be
        // read on the next statement without awaiting.
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<TransportAgent[], object>(EnviromentHelper.GetUri("ExchangeServer/GetTransportAgents"), new { });
        });

        // A failed reply never reaches the return. The caller sees the exception built by
        // GetException instead of an empty or default array, so callers need no separate check for
        // failure.
        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        // On success the array is returned exactly as the reply holds it; no filtering or copying
        // happens here.
        return ret.Data;
    }

    /// <summary>
    /// Awaitable form of the same request. Because the method is async, the exception thrown on a
    /// failed reply faults the returned Task and surfaces where the caller awaits it.
    /// </summary>
    public async Task<TransportAgent[]> GetTransportAgentsAsync()
    {
        var ret = await SendPostRequestAsync<TransportAgent[], object>(EnviromentHelper.GetUri("ExchangeServer/GetTransportAgents"), new { });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// Command with no result. It uses the non-generic SendPostRequestAsync, so only the success
    /// flag of the reply is inspected and nothing is returned.
    /// </summary>
    public void CopySbrDll()
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            // The empty anonymous object is sent as the body because the route takes no
            // parameters; the POST still carries a body.
            return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CopySbrDll"), new { });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    public async Task CopySbrDllAsync()
    {
        var ret = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/CopySbrDll"), new { });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    
    /// <summary>
    /// The field names in the posted body come from the parameter names through anonymous-type
    /// projection, so renaming esUrl, apiKey, logLevel or refreshInterval renames the field that is
    /// sent. No range checks are made on logLevel or refreshInterval before sending.
    /// </summary>
    public void EditSbrConfig(string esUrl, string apiKey, int logLevel, int refreshInterval)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/EditSbrConfig"), new { esUrl, apiKey, logLevel, refreshInterval });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    /// <summary>
    /// Posts the same four-field body as EditSbrConfig but lets the caller await the request
    /// instead of blocking on it.
    /// </summary>
    public async Task EditSbrConfigAsync(string esUrl, string apiKey, int logLevel, int refreshInterval)
    {
        var ret = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/EditSbrConfig"), new { esUrl, apiKey, logLevel, refreshInterval });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    
    /// <summary>
    /// Install, uninstall, enable, disable and restart each post on their own with an empty body.
    /// Nothing in this class enforces an order between them or tracks whether an agent is already
    /// installed or enabled.
    /// </summary>
    public void InstallTransportAgent()
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/InstallTransportAgent"), new { });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    /// <summary>
    /// Awaitable counterpart of InstallTransportAgent; a failed reply faults the returned Task.
    /// </summary>
    public async Task InstallTransportAgentAsync()
    {
        var ret = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/InstallTransportAgent"), new { });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    
    /// <summary>
    /// Same empty-body command shape as InstallTransportAgent, sent to the UninstallTransportAgent
    /// route.
    /// </summary>
    public void UninstallTransportAgent()
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/UninstallTransportAgent"), new { });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    public async Task UninstallTransportAgentAsync()
    {
        var ret = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/UninstallTransportAgent"), new { });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    
    /// <summary>
    /// Same empty-body command shape, sent to the EnableTransportAgent route; only the success flag
    /// is checked.
    /// </summary>
    public void EnableTransportAgent()
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/EnableTransportAgent"), new { });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    public async Task EnableTransportAgentAsync()
    {
        var ret = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/EnableTransportAgent"), new { });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    
    /// <summary>
    /// Same empty-body command shape, sent to the DisableTransportAgent route.
    /// </summary>
    public void DisableTransportAgent()
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/DisableTransportAgent"), new { });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    public async Task DisableTransportAgentAsync()
    {
        var ret = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/DisableTransportAgent"), new { });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    
    /// <summary>
    /// Sends the RestartExchangeTransport command with an empty body and returns once the reply
    /// reports success, or throws when it does not.
    /// </summary>
    public void RestartExchangeTransport()
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/RestartExchangeTransport"), new { });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    public async Task RestartExchangeTransportAsync()
    {
        var ret = await SendPostRequestAsync(EnviromentHelper.GetUri("ExchangeServer/RestartExchangeTransport"), new { });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }
    }

    
    /// <summary>
    /// Returns the string array from the reply with no post-processing; a failed reply throws
    /// rather than yielding an empty array.
    /// </summary>
    public string[] GetSbrAddresses()
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/GetSbrAddresses"), new { });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    public async Task<string[]> GetSbrAddressesAsync()
    {
        var ret = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ExchangeServer/GetSbrAddresses"), new { });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// Unlike the group methods, identity is sent as the whole request body rather than as a named
    /// field of an object. A false result is a successful answer from the server, while a failed
    /// request throws, so the two outcomes stay distinct.
    /// </summary>
    public bool CheckRecipientExist(string identity)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/CheckRecipientExist"), identity);
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    public async Task<bool> CheckRecipientExistAsync(string identity)
    {
        var ret = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/CheckRecipientExist"), identity);

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// identity defaults to null and is then still sent as a field, alongside organizationId and
    /// organizationDistinguishedName, so the body always has three fields.
    /// </summary>
    public ExchangeDynamicDistributionGroup[] GetDynamicDistributionGroups(string organizationId, string organizationDistinguishedName, string identity = null)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<ExchangeDynamicDistributionGroup[], object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroups"), new { organizationId, organizationDistinguishedName, identity });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    /// <summary>
    /// Awaitable form that posts the identical three-field body, with identity included even when
    /// it is null.
    /// </summary>
    public async Task<ExchangeDynamicDistributionGroup[]> GetDynamicDistributionGroupsAsync(string organizationId, string organizationDistinguishedName, string identity = null)
    {
        var ret = await SendPostRequestAsync<ExchangeDynamicDistributionGroup[], object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroups"), new { organizationId, organizationDistinguishedName, identity });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// The group object is nested under a "group" field next to the two organization values. The
    /// string the server returns is passed back unchanged, and the group is not checked on the
    /// client before sending.
    /// </summary>
    public string CreateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("ExchangeServer/CreateDynamicDistributionGroup"), new { organizationId, organizationDistinguishedName, group });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    /// <summary>
    /// Awaitable form of the create call with the same body; on a failed reply it throws instead of
    /// returning a string.
    /// </summary>
    public async Task<string> CreateDynamicDistributionGroupAsync(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
    {
        var ret = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("ExchangeServer/CreateDynamicDistributionGroup"), new { organizationId, organizationDistinguishedName, group });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// Same three-field body as create, but the reply is read as a bool. False is returned as is,
    /// and only an unsuccessful reply throws.
    /// </summary>
    public bool UpdateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroup"), new { organizationId, organizationDistinguishedName, group });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    public async Task<bool> UpdateDynamicDistributionGroupAsync(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
    {
        var ret = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroup"), new { organizationId, organizationDistinguishedName, group });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// This body has only organizationId and identity, with no distinguished name, unlike create
    /// and update.
    /// </summary>
    public bool RemoveDynamicDistributionGroup(string organizationId, string identity)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/RemoveDynamicDistributionGroup"), new { organizationId, identity });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    /// <summary>
    /// Awaitable form of remove with the same two-field body and the same split between a false
    /// result and a thrown failure.
    /// </summary>
    public async Task<bool> RemoveDynamicDistributionGroupAsync(string organizationId, string identity)
    {
        var ret = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/RemoveDynamicDistributionGroup"), new { organizationId, identity });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// identity is posted as the bare body, the same shape as CheckRecipientExist, so the server
    /// reads the mail tip without any organization value.
    /// </summary>
    public ExchangeDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(string identity)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<ExchangeDynamicDistributionGroupMailTip, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupMailTip"), identity);
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    public async Task<ExchangeDynamicDistributionGroupMailTip> GetDynamicDistributionGroupMailTipAsync(string identity)
    {
        var ret = await SendPostRequestAsync<ExchangeDynamicDistributionGroupMailTip, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupMailTip"), identity);

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// The mail tip object itself is the request body; it is not wrapped under a "group" field.
    /// Wrapping it would change the shape the route receives.
    /// </summary>
    public bool UpdateDynamicDistributionGroupMailTip(ExchangeDynamicDistributionGroupMailTip group)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupMailTip"), group);
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    public async Task<bool> UpdateDynamicDistributionGroupMailTipAsync(ExchangeDynamicDistributionGroupMailTip group)
    {
        var ret = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupMailTip"), group);

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// Like the mail tip read, this sends only the bare identity string as the body and returns the
    /// typed object from the reply.
    /// </summary>
    public ExchangeDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(string identity)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<ExchangeDynamicDistributionGroupDeliveryManagement, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupDeliveryManagement"), identity);
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    public async Task<ExchangeDynamicDistributionGroupDeliveryManagement> GetDynamicDistributionGroupDeliveryManagementAsync(string identity)
    {
        var ret = await SendPostRequestAsync<ExchangeDynamicDistributionGroupDeliveryManagement, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupDeliveryManagement"), identity);

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// Posts the delivery management object directly as the body, as
    /// UpdateDynamicDistributionGroupMailTip does, and returns the server's bool.
    /// </summary>
    public bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeDynamicDistributionGroupDeliveryManagement group)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupDeliveryManagement"), group);
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    public async Task<bool> UpdateDynamicDistributionGroupDeliveryManagementAsync(ExchangeDynamicDistributionGroupDeliveryManagement group)
    {
        var ret = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupDeliveryManagement"), group);

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// Here identity travels inside an object with organizationId, unlike the mail tip and delivery
    /// management reads that post identity alone.
    /// </summary>
    public ExchangeDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(string organizationId, string identity)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<ExchangeDynamicDistributionGroupDelegation, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupDelegation"), new { organizationId, identity });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    public async Task<ExchangeDynamicDistributionGroupDelegation> GetDynamicDistributionGroupDelegationAsync(string organizationId, string identity)
    {
        var ret = await SendPostRequestAsync<ExchangeDynamicDistributionGroupDelegation, object>(EnviromentHelper.GetUri("ExchangeServer/GetDynamicDistributionGroupDelegation"), new { organizationId, identity });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }

    
    /// <summary>
    /// Only a blocking form of this update exists in the class. The delegation object is nested
    /// under "group" beside organizationId, whereas the mail tip and delivery management updates
    /// post their object as the whole body.
    /// </summary>
    public bool UpdateDynamicDistributionGroupDelegation(string organizationId, ExchangeDynamicDistributionGroupDelegation group)
    {
        var ret = AsyncHelpers.RunSync(() =>
        {
            return SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ExchangeServer/UpdateDynamicDistributionGroupDelegation"), new { organizationId, group });
        });

        if (!ret.IsSuccess)
        {
            throw ret.GetException();
        }

        return ret.Data;
    }
}
