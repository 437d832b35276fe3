/*
 * Forwards Exchange provisioning operations to a remote server as POST requests, one relative
 * endpoint under "Exchange/" per operation: dynamic distribution group email options, transport
 * rules, credential checks, organization and address book setup, organization deletion, storage
 * limits and mailbox statistics. Each method builds its URI with EnviromentHelper.GetUri and posts
 * either a single bare value or an anonymous object holding its parameters through the inherited
 * SendPostRequestAsync. When the response reports IsSuccess as false, the exception from
 * GetException is thrown; otherwise Data is returned, or nothing for the void operations. Most
 * operations come as a pair: a synchronous method that wraps the request in AsyncHelpers.RunSync,
 * and an Async method that awaits the same request at the same endpoint. The methods here read and
 * write no fields, so nothing carries over from one call to the next.
 */
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Server.Client;

/// <summary>
/// The ExchangeProxy class is the client used to forward requests to the remote local Exchange Server provisioning Server (TalleRex.Core.Server).
/// </summary>
public partial class ExchangeProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
{
    /// <summary>
    /// Posts the identity string itself as the request body rather than wrapping it in an anonymous
    /// object, so the payload is a bare value with no member name.
    /// </summary>
    public ExchangeDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(string identity)
    {
        // The second type argument, object, is the payload type, which lets the string be passed
        // as is; the first, ExchangeDynamicDistributionGroupEmailOptions, is the type that
        // response.Data is read as.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeDynamicDistributionGroupEmailOptions, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupEmailOptions"), identity));
        // Data is read only after this check, so a failed request never hands back a default or
        // partly filled result; it always ends in a thrown exception.
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Asynchronous twin of GetDynamicDistributionGroupEmailOptions, with the same endpoint,
    /// bare-string payload and throw-on-failure rule; the request is awaited instead of being
    /// passed to AsyncHelpers.RunSync.
    /// </summary>
    public async Task<ExchangeDynamicDistributionGroupEmailOptions> GetDynamicDistributionGroupEmailOptionsAsync(string identity)
    {
        var response = await SendPostRequestAsync<ExchangeDynamicDistributionGroupEmailOptions, object>(EnviromentHelper.GetUri("Exchange/GetDynamicDistributionGroupEmailOptions"), identity);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Sends the whole options object as the body. Because a failed request throws before any value
    /// is returned, a false result can only come from a successful response whose Data is false.
    /// </summary>
    public bool UpdateDynamicDistributionGroupEmailOptions(ExchangeDynamicDistributionGroupEmailOptions group)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupEmailOptions"), group));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Same endpoint and payload as UpdateDynamicDistributionGroupEmailOptions; the two must change
    /// together if the path or body shape changes.
    /// </summary>
    public async Task<bool> UpdateDynamicDistributionGroupEmailOptionsAsync(ExchangeDynamicDistributionGroupEmailOptions group)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateDynamicDistributionGroupEmailOptions"), group);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    //transport rules
    public ExchangeTransportRule[] GetTransportRules(string organizationId, string organizationDistinguishedName, string identity, bool getOnlyBasicInfo = false)
    {
        // Bundles the four arguments into an anonymous object whose member names are taken from
        // the parameter names, so renaming a parameter here also renames the member that is
        // posted. For example, GetTransportRules("org1", dn, "Rule A") posts organizationId
        // "org1", organizationDistinguishedName dn, identity "Rule A" and getOnlyBasicInfo false,
        // because the default is forwarded unchanged.
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeTransportRule[], object>(EnviromentHelper.GetUri("Exchange/GetTransportRules"), new
        {
            organizationId,
            organizationDistinguishedName,
            identity,
            getOnlyBasicInfo
        }));

        // Any unsuccessful response becomes an exception here, so callers never receive an array
        // from a failed request.
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// Must stay in step with GetTransportRules: the same endpoint path and the same four member
    /// names in the payload, awaited rather than run synchronously.
    /// </summary>
    public async Task<ExchangeTransportRule[]> GetTransportRulesAsync(string organizationId, string organizationDistinguishedName, string identity, bool getOnlyBasicInfo = false)
    {
        var response = await SendPostRequestAsync<ExchangeTransportRule[], object>(EnviromentHelper.GetUri("Exchange/GetTransportRules"), new
        {
            organizationId,
            organizationDistinguishedName,
            identity,
            getOnlyBasicInfo
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// Posts the organization id, its distinguished name and the rule object together. The returned
    /// string is the Data of a response that reported success, since every failure path throws
    /// first.
    /// </summary>
    public string CreateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Exchange/CreateTransportRule"), new
        {
            organizationId,
            organizationDistinguishedName,
            rule
        }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// Asynchronous form of CreateTransportRule with an identical endpoint and three-member
    /// payload.
    /// </summary>
    public async Task<string> CreateTransportRuleAsync(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
    {
        var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Exchange/CreateTransportRule"), new
        {
            organizationId,
            organizationDistinguishedName,
            rule
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Uses the same payload shape as CreateTransportRule (organizationId,
    /// organizationDistinguishedName, rule), but posts it to the update endpoint and reads the
    /// result back as a bool.
    /// </summary>
    public bool UpdateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateTransportRule"), new
        {
            organizationId,
            organizationDistinguishedName,
            rule
        }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// Awaited counterpart of UpdateTransportRule; the endpoint string and member names are
    /// repeated here and have to match.
    /// </summary>
    public async Task<bool> UpdateTransportRuleAsync(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateTransportRule"), new
        {
            organizationId,
            organizationDistinguishedName,
            rule
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Identifies the rule only by organization id and identity, without the distinguished name
    /// that the create and update calls send; the enable and disable endpoints below use the same
    /// two-member payload.
    /// </summary>
    public bool RemoveTransportRule(string organizationId, string identity)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/RemoveTransportRule"), new
        {
            organizationId,
            identity
        }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// Awaited form of RemoveTransportRule with the same two-member body.
    /// </summary>
    public async Task<bool> RemoveTransportRuleAsync(string organizationId, string identity)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/RemoveTransportRule"), new
        {
            organizationId,
            identity
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Differs from RemoveTransportRule only in its endpoint path, so a wrong path here would send
    /// the same payload to a different operation.
    /// </summary>
    public bool EnableTransportRule(string organizationId, string identity)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/EnableTransportRule"), new
        {
            organizationId,
            identity
        }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// Awaited form of EnableTransportRule; the path must match the synchronous method.
    /// </summary>
    public async Task<bool> EnableTransportRuleAsync(string organizationId, string identity)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/EnableTransportRule"), new
        {
            organizationId,
            identity
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Shares its payload shape with the enable and remove calls, so the endpoint path alone
    /// selects the operation.
    /// </summary>
    public bool DisableTransportRule(string organizationId, string identity)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/DisableTransportRule"), new
        {
            organizationId,
            identity
        }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
    /// <summary>
    /// Awaited form of DisableTransportRule with the same endpoint and payload.
    /// </summary>
    public async Task<bool> DisableTransportRuleAsync(string organizationId, string identity)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/DisableTransportRule"), new
        {
            organizationId,
            identity
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// The priority is passed through with no range check in this method. For example,
    /// UpdateTransportRulePriority("org1", "Rule A", 2) posts organizationId "org1", identity "Rule
    /// A" and priority 2.
    /// </summary>
    public bool UpdateTransportRulePriority(string organizationId, string identity, int priority)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateTransportRulePriority"), new
        {
            organizationId,
            identity,
            priority
        }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Awaited twin of UpdateTransportRulePriority; the three member names must stay identical
    /// between the two.
    /// </summary>
    public async Task<bool> UpdateTransportRulePriorityAsync(string organizationId, string identity, int priority)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/UpdateTransportRulePriority"), new
        {
            organizationId,
            identity,
            priority
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Posts the user name and password as two members of an anonymous object; the trailing comma
    /// after password is allowed in C# and adds no member. A true or false result comes from the
    /// Data of a successful response, while a failed request throws.
    /// </summary>
    public bool CheckAccountCredentials(string username, string password)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/CheckAccountCredentials"), new
        {
            username,
            password,
        }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Same endpoint and two-member payload as CheckAccountCredentials, awaited instead of run
    /// synchronously.
    /// </summary>
    public async Task<bool> CheckAccountCredentialsAsync(string username, string password)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/CheckAccountCredentials"), new
        {
            username,
            password,
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// The member IsConsumer keeps the parameter's capitalised spelling in the payload, unlike the
    /// other members, because an anonymous type member takes the exact name of the variable it is
    /// built from.
    /// </summary>
    public Organization ExtendToExchangeOrganization(string organizationId, string securityGroup, bool IsConsumer)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("Exchange/ExtendToExchangeOrganization"), new
        {
            organizationId,
            securityGroup,
            IsConsumer

        }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }
    /// <summary>
    /// Awaited counterpart of ExtendToExchangeOrganization; it posts the same three members,
    /// including the capitalised IsConsumer.
    /// </summary>
    public async Task<Organization> ExtendToExchangeOrganizationAsync(string organizationId, string securityGroup, bool IsConsumer)
    {
        var response = await SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("Exchange/ExtendToExchangeOrganization"), new
        {
            organizationId,
            securityGroup,
            IsConsumer

        });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// The operation has no arguments, so the generic overload is given an empty anonymous object
    /// as its payload; the directory string is returned from Data.
    /// </summary>
    public string GetOABVirtualDirectory()
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Exchange/GetOABVirtualDirectory"), new { }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Awaited form of GetOABVirtualDirectory, also posting an empty anonymous object.
    /// </summary>
    public async Task<string> GetOABVirtualDirectoryAsync()
    {
        var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Exchange/GetOABVirtualDirectory"), new { });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Posts organizationId, securityGroup and oabVirtualDir as one object and returns the
    /// Organization read from Data of a successful response.
    /// </summary>
    public Organization CreateOrganizationOfflineAddressBook(string organizationId, string securityGroup, string oabVirtualDir)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("Exchange/CreateOrganizationOfflineAddressBook"), new
        {
            organizationId,
            securityGroup,
            oabVirtualDir
        }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Awaited counterpart of CreateOrganizationOfflineAddressBook with the same three-member
    /// payload.
    /// </summary>
    public async Task<Organization> CreateOrganizationOfflineAddressBookAsync(string organizationId, string securityGroup, string oabVirtualDir)
    {
        var response = await SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("Exchange/CreateOrganizationOfflineAddressBook"), new
        {
            organizationId,
            securityGroup,
            oabVirtualDir
        });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// The organization id and the four strings gal, addressBook, roomList and oab are posted under
    /// their parameter names; none is checked for null before sending.
    /// </summary>
    public Organization CreateOrganizationAddressBookPolicy(string organizationId, string gal, string addressBook, string roomList, string oab)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("Exchange/CreateOrganizationAddressBookPolicy"), new
        {
            organizationId,
            gal,
            addressBook,
            roomList,
            oab
        }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }
    /// <summary>
    /// Awaited form of CreateOrganizationAddressBookPolicy; the five member names must match the
    /// synchronous method.
    /// </summary>
    public async Task<Organization> CreateOrganizationAddressBookPolicyAsync(string organizationId, string gal, string addressBook, string roomList, string oab)
    {
        var response = await SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("Exchange/CreateOrganizationAddressBookPolicy"), new
        {
            organizationId,
            gal,
            addressBook,
            roomList,
            oab
        });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Uses the non-generic SendPostRequestAsync, so the response is only checked for success and
    /// no Data is read. The id is sent as the bare payload rather than wrapped in an object.
    /// </summary>
    public void UpdateOrganizationOfflineAddressBook(string id)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/UpdateOrganizationOfflineAddressBook"), id));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }
    /// <summary>
    /// Awaited form of UpdateOrganizationOfflineAddressBook; it completes without a value once the
    /// success check passes.
    /// </summary>
    public async Task UpdateOrganizationOfflineAddressBookAsync(string id)
    {
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/UpdateOrganizationOfflineAddressBook"), id);
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Posts all nine arguments as one anonymous object, including the acceptedDomains array, with
    /// each member named after its parameter. The bool result is read from Data only after the
    /// success check.
    /// </summary>
    public bool DeleteOrganization(string organizationId, string distinguishedName, string globalAddressList, string addressList, string roomList, string offlineAddressBook, string securityGroup, string addressBookPolicy, ExchangeDomainName[] acceptedDomains)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/DeleteOrganization"), new
        {
            organizationId,
            distinguishedName,
            globalAddressList,
            addressList,
            roomList,
            offlineAddressBook,
            securityGroup,
            addressBookPolicy,
            acceptedDomains
        }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Awaited counterpart of DeleteOrganization; the nine member names and the endpoint are
    /// repeated here and must stay aligned with it.
    /// </summary>
    public async Task<bool> DeleteOrganizationAsync(string organizationId, string distinguishedName, string globalAddressList, string addressList, string roomList, string offlineAddressBook, string securityGroup, string addressBookPolicy, ExchangeDomainName[] acceptedDomains)
    {
        var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Exchange/DeleteOrganization"), new
        {
            organizationId,
            distinguishedName,
            globalAddressList,
            addressList,
            roomList,
            offlineAddressBook,
            securityGroup,
            addressBookPolicy,
            acceptedDomains
        });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }

    /// <summary>
    /// Forwards the three long limits and the int day count unchanged. Like the other void
    /// operations, it uses the non-generic send, throws on failure and returns nothing on success.
    /// </summary>
    public void SetOrganizationStorageLimits(string organizationDistinguishedName, long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays)
    {
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/SetOrganizationStorageLimits"), new
        {
            organizationDistinguishedName,
            issueWarningKB,
            prohibitSendKB,
            prohibitSendReceiveKB,
            keepDeletedItemsDays
        }));

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Awaited form of SetOrganizationStorageLimits with the same five-member payload.
    /// </summary>
    public async Task SetOrganizationStorageLimitsAsync(string organizationDistinguishedName, long issueWarningKB, long prohibitSendKB, long prohibitSendReceiveKB, int keepDeletedItemsDays)
    {
        var response = await SendPostRequestAsync(EnviromentHelper.GetUri("Exchange/SetOrganizationStorageLimits"), new
        {
            organizationDistinguishedName,
            issueWarningKB,
            prohibitSendKB,
            prohibitSendReceiveKB,
            keepDeletedItemsDays
        });

        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Posts the distinguished name as the bare payload and returns the ExchangeItemStatistics
    /// array from Data once the response reports success.
    /// </summary>
    public ExchangeItemStatistics[] GetMailboxesStatistics(string organizationDistinguishedName)
    {
        var response = AsyncHelpers.RunSync(
            () => SendPostRequestAsync<ExchangeItemStatistics[], object>(EnviromentHelper.GetUri("Exchange/GetMailboxesStatistics"), organizationDistinguishedName)
        );

        // Failure is reported only by exception, so an array returned from this method always
        // comes from a successful response.
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }

        return response.Data;
    }
}
