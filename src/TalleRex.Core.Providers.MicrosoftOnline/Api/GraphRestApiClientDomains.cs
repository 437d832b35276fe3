/*
 * Lists the tenant's domains from Graph and maps each entry into an O365DomainInfo record. The
 * three constructors differ only in the credentials they hand to the base class: partner
 * application details with a refresh token, optionally with a consent flag, or a tenant
 * application id and secret.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using System.Linq;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientDomains : GraphRestApiClientBase
{
    public GraphRestApiClientDomains(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) : base(applicationDisplayName, partnerId, tenantId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory) { }

    public GraphRestApiClientDomains(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken, bool consentRequired, IHttpClientFactory httpClientFactory) : base(applicationDisplayName, partnerId, tenantId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory, consentRequired) { }
 
    public GraphRestApiClientDomains(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory) { }

    public O365DomainInfo[] GetO365Domains()
    {
        var url = $"{GraphUrl}/domains";
        // The Value array of the response is mapped element by element, and a null entry becomes a
        // null element in the returned array.
        return RestApiClient.GetAsync<Domains>(url).Result.Value.Select(Convert).ToArray();
    }

    private O365DomainInfo Convert(Domain domain)
    {
        if (domain == null)
            return null;

        // Enum.Parse here is case-sensitive, so AuthenticationType must match a MosDomainTypes
        // member name exactly; an unknown name throws ArgumentException and null throws
        // ArgumentNullException. Missing IsDefault, IsInitial or IsVerified values become false.
        // RootDomain repeats the domain Id only when IsRoot is true and is null otherwise, so a
        // root domain gets its own name there while a subdomain gets null.
        return new O365DomainInfo()
        {
            Authentication = (MosDomainTypes)System.Enum.Parse(typeof(MosDomainTypes), domain.AuthenticationType),
            IsDefault = domain.IsDefault ?? default,
            IsInitial = domain.IsInitial ?? default,
            Name = domain.Id,
            Status = domain.IsVerified ?? default,
            RootDomain = (domain.IsRoot??default)?domain.Id:null,
        };
    }
}
