/*
 * Gives client code typed calls to a server's DomainRegistrar endpoints, with one blocking and one
 * awaitable method for each operation. Each method packs its arguments into a request body and
 * posts it through the inherited SendPostRequestAsync to a route that EnviromentHelper.GetUri
 * builds from "DomainRegistrar/" plus the operation name. It then checks IsSuccess on the
 * response. A failed response becomes an exception through GetException and is thrown; a
 * successful one either ends the call or hands back its Data. The blocking variants run the same
 * request through AsyncHelpers.RunSync, so every pair must keep the same route and body shape when
 * either one is changed.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Declares no fields of its own, so request sending, body serialization and error mapping all
    /// come from ServiceProxy, and any state these methods touch belongs to the base class.
    /// </summary>
    public class DomainRegistrarProxy : ServiceProxy
    {
        /// <summary>
        /// Posts the GodaddySettings object itself as the body, not wrapped in an anonymous object,
        /// using the overload with a single type argument. Nothing is returned, so a normal return
        /// only means the response reported IsSuccess.
        /// </summary>
        public void TestSettings(GodaddySettings stgs)
        {
            // The lambda creates the task only when RunSync invokes it. RunSync must yield the
            // finished response here because IsSuccess is read on the very next line.
            var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<GodaddySettings>(EnviromentHelper.GetUri("DomainRegistrar/TestSettings"), stgs));
            // Throws the exception that the response itself supplies rather than a generic one, so
            // callers see whatever error GetException builds from the server reply.
            if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
        }

        /// <summary>
        /// Awaitable twin of TestSettings. Because the method is async, a failure is stored in the
        /// returned task and is raised where that task is awaited, not at the call itself.
        /// </summary>
        public async Task TestSettingsAsync(GodaddySettings stgs)
{
    var apiResponse = await SendPostRequestAsync<GodaddySettings>(EnviromentHelper.GetUri("DomainRegistrar/TestSettings"), stgs);
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// The arguments travel as an anonymous object whose property names are inferred from the parameter
/// names, here domain and forTransfer. Renaming a parameter therefore renames the field carried in
/// the body. The result type DomainAvailableResult is read from Data.
/// </summary>
public DomainAvailableResult CheckDomain(string domain, bool forTransfer)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<DomainAvailableResult, object>(EnviromentHelper.GetUri("DomainRegistrar/CheckDomain"), new
{
    domain,
    forTransfer
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    // Data is read only after the success check, so a failed call throws instead of returning a
    // default or partial result.
    return apiResponse.Data;
}

/// <summary>
/// Must target the same route and body shape as CheckDomain; the two methods differ only in whether
/// they block or await.
/// </summary>
public async Task<DomainAvailableResult> CheckDomainAsync(string domain, bool forTransfer)
{
    var apiResponse = await SendPostRequestAsync<DomainAvailableResult, object>(EnviromentHelper.GetUri("DomainRegistrar/CheckDomain"), new
    {
        domain,
        forTransfer
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// Uses the SendPostRequestAsync overload without type arguments, whose response carries no Data.
/// The method either returns normally or throws.
/// </summary>
public void ValidateContact(Contact contact, string domain)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/ValidateContact"), new
{
    contact,
    domain
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

/// <summary>
/// Sends the same contact and domain fields as ValidateContact, so any change to that body must be
/// made in both methods.
/// </summary>
public async Task ValidateContactAsync(Contact contact, string domain)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/ValidateContact"), new
    {
        contact,
        domain
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Sends the five values as one flat body. periodYears is forwarded as given, with no range check
/// in this method.
/// </summary>
public void ValidatePurchase(string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/ValidatePurchase"), new
{
    domain,
    registrant,
    autoRenew,
    periodYears,
    privacy
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

/// <summary>
/// Awaitable form of ValidatePurchase with an identical body. RegisterDomain later sends these same
/// fields plus shopperId.
/// </summary>
public async Task ValidatePurchaseAsync(string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/ValidatePurchase"), new
    {
        domain,
        registrant,
        autoRenew,
        periodYears,
        privacy
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Sends a single registrant Contact with shopperId and domain. By contrast, UpdateContacts sends
/// four separate contacts under their own field names.
/// </summary>
public void UpdateAllContacts(string shopperId, string domain, Contact registrant)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateAllContacts"), new
{
    shopperId,
    domain,
    registrant
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

public async Task UpdateAllContactsAsync(string shopperId, string domain, Contact registrant)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateAllContacts"), new
    {
        shopperId,
        domain,
        registrant
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Sends only shopperId and domain and expects no data back. A normal return means the response
/// reported success.
/// </summary>
public void DeleteDomain(string shopperId, string domain)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/DeleteDomain"), new
{
    shopperId,
    domain
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

public async Task DeleteDomainAsync(string shopperId, string domain)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/DeleteDomain"), new
    {
        shopperId,
        domain
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// locked and renewAuto are nullable, and nameServers and subaccountId are references. Each one
/// goes into the body exactly as given, null included, because this method does not leave out
/// absent values.
/// </summary>
public void UpdateDomain(string shopperId, string domain, bool? locked, string[] nameServers, bool? renewAuto, string subaccountId)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateDomain"), new
{
    shopperId,
    domain,
    locked,
    nameServers,
    renewAuto,
    subaccountId
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

/// <summary>
/// Must mirror UpdateDomain field for field, including the nullable values, so that blocking and
/// awaiting callers send the same request.
/// </summary>
public async Task UpdateDomainAsync(string shopperId, string domain, bool? locked, string[] nameServers, bool? renewAuto, string subaccountId)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateDomain"), new
    {
        shopperId,
        domain,
        locked,
        nameServers,
        renewAuto,
        subaccountId
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Returns the single RegistredDomain taken from Data for the given shopperId and domain.
/// </summary>
public RegistredDomain GetRegistredDomain(string shopperId, string domain)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<RegistredDomain, object>(EnviromentHelper.GetUri("DomainRegistrar/GetRegistredDomain"), new
{
    shopperId,
    domain
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<RegistredDomain> GetRegistredDomainAsync(string shopperId, string domain)
{
    var apiResponse = await SendPostRequestAsync<RegistredDomain, object>(EnviromentHelper.GetUri("DomainRegistrar/GetRegistredDomain"), new
    {
        shopperId,
        domain
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// The first field here is named user, not shopperId, so the body carries user, domain and period.
/// The returned string is whatever the server puts in Data.
/// </summary>
public string OrderDomainRenewal(string user, string domain, int period)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/OrderDomainRenewal"), new
{
    user,
    domain,
    period
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

/// <summary>
/// Awaitable twin of OrderDomainRenewal; it keeps the user field name so that both variants send
/// the same body.
/// </summary>
public async Task<string> OrderDomainRenewalAsync(string user, string domain, int period)
{
    var apiResponse = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/OrderDomainRenewal"), new
    {
        user,
        domain,
        period
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// Packs seven fields into the body. authInfo and registratorName are forwarded untouched, and the
/// string returned is the response Data.
/// </summary>
public string OrderDomainTransfer(string shopperId, string domain, int period, bool renewAuto, bool privacy, string authInfo, string registratorName)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/OrderDomainTransfer"), new
{
    shopperId,
    domain,
    period,
    renewAuto,
    privacy,
    authInfo,
    registratorName
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<string> OrderDomainTransferAsync(string shopperId, string domain, int period, bool renewAuto, bool privacy, string authInfo, string registratorName)
{
    var apiResponse = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/OrderDomainTransfer"), new
    {
        shopperId,
        domain,
        period,
        renewAuto,
        privacy,
        authInfo,
        registratorName
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// Sends shopperId and domain and returns nothing. Its counterpart, OrderDomainPrivacy, adds
/// registratorName and returns a string from Data.
/// </summary>
public void DeleteDomainPrivacy(string shopperId, string domain)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/DeleteDomainPrivacy"), new
{
    shopperId,
    domain
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

public async Task DeleteDomainPrivacyAsync(string shopperId, string domain)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/DeleteDomainPrivacy"), new
    {
        shopperId,
        domain
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Uses the string-result overload, so the caller receives the Data string once the success check
/// has passed.
/// </summary>
public string OrderDomainPrivacy(string shopperId, string domain, string registratorName)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/OrderDomainPrivacy"), new
{
    shopperId,
    domain,
    registratorName
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<string> OrderDomainPrivacyAsync(string shopperId, string domain, string registratorName)
{
    var apiResponse = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/OrderDomainPrivacy"), new
    {
        shopperId,
        domain,
        registratorName
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// type, offset and limit are nullable and name may be null. All of them are sent as given, so an
/// omitted filter reaches the server as a null field, and the matching DnsRecord array comes back
/// from Data.
/// </summary>
public DnsRecord[] GetDnsRecords(string shopperId, string domain, DnsRecordType? type, string name, int? offset, int? limit)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<DnsRecord[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetDnsRecords"), new
{
    shopperId,
    domain,
    type,
    name,
    offset,
    limit
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

/// <summary>
/// Awaitable twin of GetDnsRecords with the same six fields in the body.
/// </summary>
public async Task<DnsRecord[]> GetDnsRecordsAsync(string shopperId, string domain, DnsRecordType? type, string name, int? offset, int? limit)
{
    var apiResponse = await SendPostRequestAsync<DnsRecord[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetDnsRecords"), new
    {
        shopperId,
        domain,
        type,
        name,
        offset,
        limit
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// The three record-update methods differ only in which selectors they add to shopperId, domain and
/// records. This one sends both type and name, UpdateAllDnsRecords sends neither, and
/// UpdateDnsRecordsByType sends only type.
/// </summary>
public void UpdateDnsRecords(string shopperId, string domain, DnsRecordType type, string name, DnsRecord[] records)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateDnsRecords"), new
{
    shopperId,
    domain,
    type,
    name,
    records
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

/// <summary>
/// Here type is a non-nullable DnsRecordType, unlike the nullable filter in GetDnsRecords, so a
/// value for it is always included in the body.
/// </summary>
public async Task UpdateDnsRecordsAsync(string shopperId, string domain, DnsRecordType type, string name, DnsRecord[] records)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateDnsRecords"), new
    {
        shopperId,
        domain,
        type,
        name,
        records
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Sends the records array with no type or name selector. The array is passed along unchanged,
/// empty or null included.
/// </summary>
public void UpdateAllDnsRecords(string shopperId, string domain, DnsRecord[] records)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateAllDnsRecords"), new
{
    shopperId,
    domain,
    records
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

public async Task UpdateAllDnsRecordsAsync(string shopperId, string domain, DnsRecord[] records)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateAllDnsRecords"), new
    {
        shopperId,
        domain,
        records
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Sends a type selector but no name. It otherwise matches UpdateDnsRecords.
/// </summary>
public void UpdateDnsRecordsByType(string shopperId, string domain, DnsRecordType type, DnsRecord[] records)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateDnsRecordsByType"), new
{
    shopperId,
    domain,
    type,
    records
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

public async Task UpdateDnsRecordsByTypeAsync(string shopperId, string domain, DnsRecordType type, DnsRecord[] records)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateDnsRecordsByType"), new
    {
        shopperId,
        domain,
        type,
        records
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Each of the four contacts gets its own field, named contactRegistrant, contactAdmin, contactTech
/// and contactBilling after its parameter. A null contact is sent as null rather than dropped.
/// </summary>
public void UpdateContacts(string shopperId, string domain, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateContacts"), new
{
    shopperId,
    domain,
    contactRegistrant,
    contactAdmin,
    contactTech,
    contactBilling
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

/// <summary>
/// Awaitable twin of UpdateContacts; its field names must stay identical to those in the blocking
/// variant.
/// </summary>
public async Task UpdateContactsAsync(string shopperId, string domain, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateContacts"), new
    {
        shopperId,
        domain,
        contactRegistrant,
        contactAdmin,
        contactTech,
        contactBilling
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Unlike every other method here, shopperId is posted directly as the body rather than inside an
/// anonymous object. The body is therefore the bare string, not an object with a shopperId field.
/// The object type argument is what lets a plain string be passed.
/// </summary>
public RegistredDomain[] GetRegistredDomains(string shopperId)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<RegistredDomain[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetRegistredDomains"), shopperId));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

/// <summary>
/// Keeps the bare-string body of GetRegistredDomains and returns the RegistredDomain array from
/// Data.
/// </summary>
public async Task<RegistredDomain[]> GetRegistredDomainsAsync(string shopperId)
{
    var apiResponse = await SendPostRequestAsync<RegistredDomain[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetRegistredDomains"), shopperId);
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// Takes no arguments but still makes a POST request, sending an empty anonymous object as the
/// body. The int array comes back from Data.
/// </summary>
public int[] GetAvailablePeriods()
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<int[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetAvailablePeriods"), new { }));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<int[]> GetAvailablePeriodsAsync()
{
    var apiResponse = await SendPostRequestAsync<int[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetAvailablePeriods"), new { });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// Follows the same empty-body pattern as GetAvailablePeriods, returning the TopLevelDomain array
/// from Data.
/// </summary>
public TopLevelDomain[] GetAvailableTopLevelDomains()
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<TopLevelDomain[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetAvailableTopLevelDomains"), new { }));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<TopLevelDomain[]> GetAvailableTopLevelDomainsAsync()
{
    var apiResponse = await SendPostRequestAsync<TopLevelDomain[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetAvailableTopLevelDomains"), new { });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// The domain is sent with the privacy and forTransfer flags, and the DomainAgreement array is
/// returned from Data.
/// </summary>
public DomainAgreement[] GetAgreements(string domain, bool privacy, bool forTransfer)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<DomainAgreement[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetAgreements"), new
{
    domain,
    privacy,
    forTransfer
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<DomainAgreement[]> GetAgreementsAsync(string domain, bool privacy, bool forTransfer)
{
    var apiResponse = await SendPostRequestAsync<DomainAgreement[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetAgreements"), new
    {
        domain,
        privacy,
        forTransfer
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// The password travels in the request body next to the Shopper object. The string returned is the
/// response Data after the success check.
/// </summary>
public string CreateShopper(Shopper shopper, string password)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/CreateShopper"), new
{
    shopper,
    password
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<string> CreateShopperAsync(Shopper shopper, string password)
{
    var apiResponse = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/CreateShopper"), new
    {
        shopper,
        password
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// Sends the shopperId together with the Shopper object and returns nothing on success.
/// </summary>
public void UpdateShopper(string shopperId, Shopper shopper)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateShopper"), new
{
    shopperId,
    shopper
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
}

public async Task UpdateShopperAsync(string shopperId, Shopper shopper)
{
    var apiResponse = await SendPostRequestAsync(EnviromentHelper.GetUri("DomainRegistrar/UpdateShopper"), new
    {
        shopperId,
        shopper
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
}

/// <summary>
/// Sends the same fields as ValidatePurchase with shopperId added, and returns a string from Data
/// rather than returning nothing.
/// </summary>
public string RegisterDomain(string shopperId, string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/RegisterDomain"), new
{
    shopperId,
    domain,
    registrant,
    autoRenew,
    periodYears,
    privacy
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<string> RegisterDomainAsync(string shopperId, string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy)
{
    var apiResponse = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("DomainRegistrar/RegisterDomain"), new
    {
        shopperId,
        domain,
        registrant,
        autoRenew,
        periodYears,
        privacy
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// Posts an empty object and returns the string array from Data.
/// </summary>
public string[] GetDefaultNameServers()
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetDefaultNameServers"), new { }));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

public async Task<string[]> GetDefaultNameServersAsync()
{
    var apiResponse = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DomainRegistrar/GetDefaultNameServers"), new { });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}

/// <summary>
/// Forwards the query, location and tld filters unchanged. count is nullable and tlds may be null,
/// and either is sent as null when absent. The suggestions come back as a string array from Data.
/// </summary>
public string[] Suggest(string shopperId, string query, string country, string city, string[] tlds, int? count)
{
    var apiResponse = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DomainRegistrar/Suggest"), new
{
    shopperId,
    query,
    country,
    city,
    tlds,
    count
}));
    if (!apiResponse.IsSuccess)
{
    throw apiResponse.GetException();
}
    return apiResponse.Data;
}

/// <summary>
/// Last of the awaitable twins; it sends the same six fields as Suggest and applies the same
/// success check before returning Data.
/// </summary>
public async Task<string[]> SuggestAsync(string shopperId, string query, string country, string city, string[] tlds, int? count)
{
    var apiResponse = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("DomainRegistrar/Suggest"), new
    {
        shopperId,
        query,
        country,
        city,
        tlds,
        count
    });
    if (!apiResponse.IsSuccess)
    {
        throw apiResponse.GetException();
    }
    return apiResponse.Data;
}
    }
}
