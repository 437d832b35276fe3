/*
 * Wraps the Microsoft Graph domain endpoints for one tenant. Most calls block on the async SDK
 * requests issued through the inherited Client, and the returned Graph models are mapped into the
 * provider's own types. Private Convert overloads turn TXT records into O365DomainVerificationDns
 * and Domain objects into O365DomainInfo. Verify, remove and add return a result that starts
 * successful and receives the message of any ODataError Graph raises, while every other failure is
 * rethrown. Listing dependencies is the only public asynchronous method, and it resolves each
 * referencing directory object with a further typed request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Credentials go straight to the base client's primary constructor, and this type keeps no state
/// of its own.
/// </summary>
public class MicrosoftGraphApiClientDomains(string clientId, string clientSecret, string tenantId)
    : MicrosoftGraphApiClient(clientId, clientSecret, tenantId)
{
    public O365DomainVerificationDns GetO365DomainVerificationDns(string domainName)
    {
        // More info: https://docs.microsoft.com//graph/api/domain-list-verificationdnsrecords
        var response = Task.Run(async () =>
            await Client.Domains[domainName].VerificationDnsRecords.GetAsync()).Result;
        // Picks the first TXT record whose text is not exactly "MS=". When nothing matches,
        // FirstOrDefault yields null, which Convert passes back as null.
        var verificationDns = response!.Value!.FirstOrDefault(record => record.RecordType == "Txt" && (record as Microsoft.Graph.Models.DomainDnsTxtRecord)?.Text != "MS=" );

        return Convert(verificationDns as Microsoft.Graph.Models.DomainDnsTxtRecord );
    }

    /// <summary>
    /// Keeps only the text after the last '=', so "MS=ms123" becomes "ms123", and text with no '='
    /// is kept whole. A missing TTL becomes "0", while 3600 becomes "3600".
    /// </summary>
    private O365DomainVerificationDns Convert(Microsoft.Graph.Models.DomainDnsTxtRecord verificationDns)
    {
        if (verificationDns == null)
        {
            return null;
        }

        O365DomainVerificationDns result = new()
        {
            Value = verificationDns.Text.Split('=').Last(),
            Ttl = verificationDns.Ttl?.ToString() ?? "0"
        };

        return result;
    }

    public O365DomainInfo GetO365Domain(string domainName)
    {
        // More info: https://docs.microsoft.com/en-us/graph/api/domain-get
        try
        {
            var domain = Task.Run(async () =>
                await Client.Domains[domainName].GetAsync()).Result;

            return Convert(domain);
        }
        catch (AggregateException ex)
        {
            // The Graph error travels as the inner exception of the AggregateException produced by
            // Result.
            if (ex.InnerException is not ODataError e)
            {
                throw;
            }

            // A 404 from Graph is reported to the caller as null instead of an exception, and any
            // other status is rethrown.
            if (e.ResponseStatusCode == 404)
            {
                return null;
            }

            throw;
        }
    }

    /// <summary>
    /// Enum.Parse throws when AuthenticationType is null or names no MosDomainTypes member, because
    /// this overload matches case-sensitively. Missing flags read as false, and RootDomain holds
    /// the domain's own Id only when IsRoot is true; otherwise it is null.
    /// </summary>
    private O365DomainInfo Convert(Microsoft.Graph.Models.Domain domain)
    {
        if (domain == null)
        {
            return null;
        }

        O365DomainInfo result = new()
        {
            Authentication = Enum.Parse<MosDomainTypes>(domain.AuthenticationType),
            IsDefault = domain.IsDefault ?? false,
            IsInitial = domain.IsInitial ?? false,
            Name = domain.Id,
            Status = domain.IsVerified ?? false,
            RootDomain = domain.IsRoot ?? false ? domain.Id: null
        };

        return result;
    }

    public ResultObject VerifyO365Domain(string domainName)
    {
        // More info: https://docs.microsoft.com/en-us/graph/api/domain-verify?view=graph-rest-1.0

        ResultObject result = new() { IsSuccess = true };

        try
        {
            // The response is discarded, so success depends only on whether the request throws.
            _ = Task.Run(async () =>
                await Client.Domains[domainName].Verify.PostAsync()).Result;
        }
        catch (AggregateException ex)
        {
            if (ex.InnerException is not ODataError e)
            {
                throw;
            }

            // A Graph rejection is recorded on the result instead of being thrown to the caller.
            result.AddError(e.Error.Message);
        }

        return result;
    }

    public ResultObject RemoveO365Domain(string domainName)
    {
        // More info: https://docs.microsoft.com/en-us/graph/api/domain-delete?view=graph-rest-1.0

        ResultObject result = new() { IsSuccess = true };

        try
        {
            // Wait is used instead of Result because DeleteAsync returns no value, and failures
            // still arrive wrapped in an AggregateException.
            Task.Run(async () =>
            {
                await Client.Domains[domainName].DeleteAsync();
            })
            .Wait();
        }
        catch (AggregateException ex)
        {
            if (ex.InnerException is not ODataError e)
            {
                throw;
            }

            result.AddError(e.Error.Message);
        }

        return result;
    }

    public async Task<IList<O365DomainDependencyInfo>> GetO365DomainDependencies(string domainName)
    {
        // More info: https://learn.microsoft.com/en-us/graph/api/domain-list-domainnamereferences?view=graph-rest-1.0&tabs=csharp

        var result = new List<O365DomainDependencyInfo>();

        // Awaited directly, so a Graph error propagates unwrapped as the original exception, and
        // nothing here catches it.
        var response = await Client.Domains[domainName].DomainNameReferences.GetAsync();

        // References are resolved one at a time, so N references cost up to N requests after the
        // list call, and the output keeps the order Graph returned.
        foreach (var obj in response.Value)
        {
            var dto = await ResolveDirectoryObjectAsync(obj);
            result.Add(dto);
        }

        return result;
    }

    public O365DomainInfoResult AddO365Domain(string domainName)
    {
        // More info https://docs.microsoft.com/en-us/graph/api/domain-post-domains?view=graph-rest-1.0&tabs=csharp

        O365DomainInfoResult result = new() { IsSuccess = true };

        try
        {
            // Posting a Domain with only Id set adds that name, and the created domain is mapped
            // through Convert into result.Value.
            var response = Task.Run(async () =>
                await Client.Domains.PostAsync(new Microsoft.Graph.Models.Domain
                {
                    Id = domainName
                })).Result;


            result.Value = Convert(response );
        }
        catch (AggregateException ex)
        {
            if (ex.InnerException is not ODataError e)
            {
                throw;
            }

            result.AddError(e.Error.Message);
        }

        return result;
    }

    public List<O365DomainInfo> GetO365AllTenantDomains()
    {
        List<O365DomainInfo> result = new();

        var response = Task.Run(async () =>
            await Client.Domains.GetAsync(request =>
            {
                // Top sets the page size to 25, and the iterator below follows the next links so
                // that pages beyond the first are read as well.
                request.QueryParameters.Top = 25;
            })).Result;

        // Iterate through pages
        var iterator = Microsoft.Graph.PageIterator<Microsoft.Graph.Models.Domain, Microsoft.Graph.Models.DomainCollectionResponse>
            .CreatePageIterator(Client, response, (domain) =>
            {
                // Each domain is appended in page order, and returning true tells the iterator to
                // continue to the next item.
                result.Add(Convert(domain));

                return true;
            });

        // The callback fills result during IterateAsync, so the list is complete only after this
        // Wait returns.
        Task.Run(async () =>
        {
            await iterator.IterateAsync();
        })
        .Wait();

        return result;
    }

    /// <summary>
    /// Maps a reference by its OData type, fetching the full object for users, groups, service
    /// principals and devices. EmailOrUpn then holds the UPN, mail, app id or device id
    /// respectively.
    /// </summary>
    private async Task<O365DomainDependencyInfo> ResolveDirectoryObjectAsync(
        Microsoft.Graph.Models.DirectoryObject obj)
    {
        var id = obj.Id;

        switch (obj.OdataType)
        {
            case "#microsoft.graph.user":

                var user = await Client.Users[id].GetAsync();

                return new O365DomainDependencyInfo
                {
                    Id = user.Id,
                    Type = "User",
                    DisplayName = user.DisplayName,
                    EmailOrUpn = user.UserPrincipalName
                };

            case "#microsoft.graph.group":

                var group = await Client.Groups[id].GetAsync();

                return new O365DomainDependencyInfo
                {
                    Id = group.Id,
                    Type = "Group",
                    DisplayName = group.DisplayName,
                    EmailOrUpn = group.Mail
                };

            case "#microsoft.graph.servicePrincipal":

                var sp = await Client.ServicePrincipals[id].GetAsync();

                return new O365DomainDependencyInfo
                {
                    Id = sp.Id,
                    Type = "ServicePrincipal",
                    DisplayName = sp.DisplayName,
                    EmailOrUpn = sp.AppId
                };

            case "#microsoft.graph.device":

                var device = await Client.Devices[id].GetAsync();

                return new O365DomainDependencyInfo
                {
                    Id = device.Id,
                    Type = "Device",
                    DisplayName = device.DisplayName,
                    EmailOrUpn = device.DeviceId
                };

            // Unrecognised types cost no request, and the id serves as both Id and DisplayName.
            default:

                return new O365DomainDependencyInfo
                {
                    Id = obj.Id,
                    Type = "Unknown",
                    DisplayName = obj.Id, 
                    EmailOrUpn = null
                };
        }
    }
}
