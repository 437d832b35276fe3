/*
 * Exposes domain management as JSON POST actions that forward to remote service proxies held by
 * the base class and turn the returned entities into UI DTOs through the private mappers at the
 * end. Read actions map one-to-one, but some turn a null proxy result into an empty array and
 * others pass it through. Write actions receive an integer result, check it with
 * ApiExceptionHelper.IsError and raise an ApiException on error. Edits to an existing domain load
 * the full DomainInfo, change selected fields and send the whole entity back, so fields the
 * request does not carry keep their stored values. The paged list reads a DataSet whose first
 * table holds the total count and whose second holds the rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainLookup;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account;

/// <summary>
/// The action name becomes the last route segment, so GetDomain is served at
/// api/Account/Domain/GetDomain. Every action here is HttpPost, reads included.
/// </summary>
[Route("api/Account/[controller]/[action]")]
[ApiController]
public class DomainController : ControllerBaseExt, IDomainController
{
    /// <summary>
    /// Permission checker that only GetO365Domain and IsDomainRegistered consult before they call a
    /// proxy.
    /// </summary>
    private readonly PeerRoleService peerRoleService;

    /// <summary>
    /// Proxies and the authorized user go to ControllerBaseExt, which exposes the Proxies used by
    /// every action.
    /// </summary>
    public DomainController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
        PeerRoleService peerRoleService) : base(proxies, authorizedUser)
    {
        this.peerRoleService = peerRoleService;
    }

    [HttpPost]
    public async Task<DomainUi> GetDomain(int domainId)
    {
        // A missing domain comes back as a null body, not as an error status.
        var domainInfo = await Proxies.Servers.GetDomainAsync(domainId);
        return domainInfo == null ? null : this.MapDomainFromEntity(domainInfo);
    }

    [HttpPost]
    public async Task<DomainStatusUi?> GetDomainStatus(int domainId)
    {
        // The pattern only matches a non-null DomainStatus, which is cast to DomainStatusUi. The
        // cast keeps the underlying number, so the two enums must use the same numeric values; a
        // null status gives null.
        return await Proxies.Servers.GetDomainStatusAsync(domainId) switch
        {
            DomainStatus status => (DomainStatusUi)status,
            _ => null
        };
    }

    [HttpPost]
    public async Task<DomainUi[]> GetMyDomains(int packageId)
    {
        // Each DomainInfo is mapped by MapDomainFromEntity in the order the proxy returned it.
        var myDomains =  await Proxies.Servers.GetMyDomainsAsync(packageId);
        return myDomains.Select(this.MapDomainFromEntity).ToArray();
    }

    [HttpPost]
    public async Task<DomainUi[]> GetResellerDomains(int packageId)
    {
        // Same mapping as GetMyDomains, but the list comes from the reseller query for the
        // package.
        var resellerDomains = await this.Proxies.Servers.GetResellerDomainsAsync(packageId);
        return resellerDomains.Select(this.MapDomainFromEntity).ToArray();
    }

    [HttpPost]
    public async Task<DomainUi[]> GetDomainsForInstantAlias(int packageId)
    {
        // GroupBy keeps groups in the order their names first appear and First takes the earliest
        // entry, so two entries named example.com, with sites A and B in that order, leave only
        // the site A entry. Names are compared with default case-sensitive string equality.
        var domains = await Proxies.Servers.GetDomainsForInstantAliasAsync(packageId);

        // A null list from the proxy becomes an empty array, so the client gets [] and not null.
        if (domains == null)
        {
            return [];
        }

        // Some domains might be for same zone with different web sites to remove duplicates
        return domains
            .Select(this.MapDomainFromEntity)
            .GroupBy(domain => domain.Name)
            .Select(group => group.First())
            .ToArray();
    }

    [HttpPost]
    public async Task<DomainUi[]> GetDomainsByDomainId(int domainId)
    {
        // Returns the domains the service links to the given domain id, mapped one-to-one.
        var domains = await Proxies.Servers.GetDomainsByDomainIdAsync(domainId);
        return domains.Select(this.MapDomainFromEntity).ToArray();
    }

    [HttpPost]
    public async Task<DomainUi[]> GetWebSitePointers(int websiteId)
    {
        // Pointers come from the WebServers proxy, not Servers, but share the DomainUi shape.
        var webSitePointers = await Proxies.WebServers.GetWebSitePointersAsync(websiteId);
        return webSitePointers.Select(this.MapDomainFromEntity).ToArray();
    }

    [HttpPost]
    public async Task<TablePagedDataUi<DomainUi>> GetDomainsPagedList(int packageId, TableSearchPagedFilter filter,
        bool recursive)
    {
        // An empty filter column defaults to DomainName. The column is then sent in two argument
        // positions of the paged query.
        if (string.IsNullOrEmpty(filter.FilterColumn))
        {
            filter.FilterColumn = "DomainName";
        }

        // A zero or negative page size becomes 10, so startRow and the page request never use a
        // size below one.
        if (filter.PageSize < 1)
        {
            filter.PageSize = 10;
        }

        // PageIndex is zero-based: with PageIndex 2 and PageSize 10, startRow is 20 and the page
        // covers rows 21 to 30.
        var startRow = filter.PageIndex * filter.PageSize;
        // The filter column appears twice in this call, in the fourth and sixth positions,
        // together with the computed start row and page size.
        var dataSet = await Proxies.Servers.GetDomainsPagedAsync(packageId, 0, recursive, filter.FilterColumn,
            filter.FilterValue,
            filter.FilterColumn, startRow, filter.PageSize);
        // The first cell of the first table is the total over all pages, not this page's count.
        // The direct cast needs that cell to hold a boxed int.
        var total = (int)dataSet.Tables[0].Rows[0][0];
        // The page rows come from the second table of the same DataSet.
        var domains = this.MapDomainsFromDataSet(dataSet);

        return new TablePagedDataUi<DomainUi>
        {
            Data = domains,
            Total = total
        };
    }

    [HttpPost]
    public async Task<DomainWebSiteUi> GetFirstDomainWebSite(int domainId)
    {
        // Picks the first pointer, in the order returned, whose WebSiteName is not null, empty or
        // whitespace.
        var domains = await Proxies.Servers.GetDomainPointersAsync(domainId);
        var domainWithWebSite = domains.FirstOrDefault(i => !string.IsNullOrWhiteSpace(i.WebSiteName));

        if (domainWithWebSite == null)
        {
            return null;
        }

        // A null WebSiteId on the chosen pointer is reported as 0.
        return new DomainWebSiteUi
        {
            DomainId = domainWithWebSite.DomainId,
            WebSiteId = domainWithWebSite.WebSiteId ?? 0,
            WebSiteName = domainWithWebSite.WebSiteName
        };
    }

    [HttpPost]
    public async Task<DnsRecordUi[]> GetDnsRecords(int domainId)
    {
        // A null result becomes an empty array.
        var dnsRecordInfos = await Proxies.Servers.GetDomainDnsRecordsAsync(domainId);

        if (dnsRecordInfos == null)
        {
            return [];
        }

        // MapEnum converts the provider record type into the DTO enum. Value is sent as RecordData
        // and Date as CreatedDate.
        return dnsRecordInfos
            .Select(entity => new DnsRecordUi
            {
                Id = entity.Id,
                DomainId = entity.DomainId,
                RecordType = entity.RecordType.MapEnum<TalleRex.Core.WebPortal.Dto.Domain.DnsRecordType>(),
                RecordData = entity.Value,
                DnsServer = entity.DnsServer,
                CreatedDate = entity.Date
            })
            .ToArray();
    }

    [HttpPost]
    public async Task<O365DomainUi?> GetO365Domain(string domainName)
    {
        // Without the permission the caller gets null, the same answer as for an unknown domain.
        var hasRights = await peerRoleService.HasPerm(PeerPerm.ExchangeGetDomain);

        if (!hasRights)
        {
            return null;
        }

        // The lookup is by domain name, not by id.
        var domain = await Proxies.Organizations.GetOrganizationDomainByDomainAsync(domainName);
        return domain == null
            ? null
            : new O365DomainUi
            {
                DomainName = domain.DomainName,
                DomainId = domain.DomainId,
                DomainTypeId = domain.DomainTypeId,
                OrgItemId = domain.ItemId,
                MosIsVerified = domain.MosIsVerified,
                MosDomainType = domain.MosDomainType.MapEnum<TalleRex.Core.WebPortal.Dto.Domain.MosDomainType>()
            };
    }

    [HttpPost]
    public async Task<DnsRecordUi?> GetNetDnsRecord(int domainId, string recordName,
        TalleRex.Core.WebPortal.Dto.Domain.DnsRecordType recordType)
    {
        // Converts the DTO record type to the provider enum by numeric value, so both enums must
        // number their members alike.
        var recordTypePath = (TalleRex.Providers.Base.DNS.DnsRecordType)recordType;

        // The Office 365 lookup runs only when the server lookup returns null. It is not given the
        // domain id.
        var dnsRecord = await Proxies.Servers.GetDomainDnsRecordAsync(domainId, recordName,
                            recordTypePath)
                        ?? await Proxies.MicrosoftOnline.GetOffice365DomainDnsRecordAsync(recordName, recordTypePath);

        // The DTO's DomainId comes from the argument, whichever source supplied the record.
        return dnsRecord == null ? null : this.MapDnsRecordFromEntity(dnsRecord, domainId);
    }

    [HttpPost]
    public async Task<DnsRecordUi[]> GetO365DomainDnsRecords(int itemId, int domainId)
    {
        // A null result becomes an empty array.
        var dnsRecordInfos = await Proxies.MicrosoftOnline.GetO365DomainDnsRecordsAsync(itemId, domainId);

        if (dnsRecordInfos == null)
        {
            return [];
        }

        // Every record is stamped with the domainId argument.
        return dnsRecordInfos
            .Select(entity => MapDnsRecordFromEntity(entity, domainId))
            .ToArray();
    }

    [HttpPost]
    public async Task<bool> IsDomainRegistered(int domainId)
    {
        // Without the permission the answer is false, the same as for an unregistered domain.
        var hasRights = await peerRoleService.HasPerm(PeerPerm.DomainRegistratorSystemGetRegisteredDomain);

        if (!hasRights)
        {
            return false;
        }

        // The registrar returns a nullable id, and any value counts as registered.
        var registeredCynedexDomainId =
            await Proxies.DomainRegistrar.GetRegistredDomainIdByCynedexDomainIdAsync(domainId);

        return registeredCynedexDomainId.HasValue;
    }

    [HttpPost]
    public async Task<int> AddDomain(int packageId, AddDomainUi options)
    {
        // The options are passed by position. Many of them are bools, so the order must match the
        // proxy's parameter order exactly, or flags land in the wrong settings without any error.
        var result = await Proxies.Servers.AddDomainWithProvisioningAsync(packageId, options.DomainName,
            options.DomainType.MapEnum<TalleRex.EnterpriseServer.Base.Servers.DomainType>(),
            options.CreateWebSite,
            options.EnableSslForWebSite, options.PointWebSiteId, options.PointMailDomainId, options.CreateDnsZone,
            options.AllowSubDomains, options.HostName, options.IsExpirationNotificationsDisabled,
            options.IsUseForInstanceAliasHostnames, options.AllowHypervHostnames, options.AllowHypervForAllCustomers,
            options.ExcludeDomainFromDmarcAutoCorrection, options.CwDisableTicketCreationDkimDnsMissing,
            options.CwDisableTicketCreationSpfDnsMissing,
            options.CwDisableTicketCreationDmarcDnsMissing,
            options.CwDisableTicketCreationDkimSignatureNotConfigured,
            options.CwDisableTicketCreationDmarcRecordIsNonCompliant);

        // The integer result is either an error code, which IsError detects and turns into an
        // ApiException, or a value that is returned to the caller as is.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

        return result;
    }

    [HttpPost]
    public async Task<int> AddDomainWithBackgroundProvisioning(int packageId, AddDomainWithProvisioningModelUi options)
    {
        // WebMapper converts the UI options into the service model, which goes to the proxy as one
        // object instead of positional arguments.
        var model = WebMapper.ToAddDomainWithProvisioningModel(options);
        var result = await Proxies.Servers.AddDomainWithBackgroundProvisioningAsync(packageId, model);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

        return result;
    }

    [HttpPost]
    public async Task UpdateDomain(DomainUi domain)
    {
        // Loads the stored entity first so that every field DomainUi does not carry is sent back
        // unchanged by UpdateDomainAsync.
        var domainInfo = await Proxies.Servers.GetDomainAsync(domain.Id);

        if (domainInfo == null)
        {
            throw new ApiException($"Could not find domain with ID {domain.Id}");
        }

        // These flags are overwritten on every call, so a request that leaves a flag false clears
        // it.
        domainInfo.HostingAllowed = domain.HostingAllowed;
        domainInfo.IsUseForInstanceAliasHostnames = domain.AllowInstanceAliasHostnames;
        domainInfo.AllowHypervHostnames = domain.AllowHypervHostnames;
        domainInfo.AllowHypervForAllCustomers = domain.AllowHypervForAllCustomers;
        domainInfo.IsDisableExpirationNotifications = domain.IsDisableExpirationNotifications;
        domainInfo.ExcludeDomainFromDmarcAutoCorrection = domain.ExcludeDomainFromDmarcAutoCorrection;
        // The email security values are written only when supplied. A null route id or an empty
        // string keeps the stored value, so this action cannot clear them. The EmailSecurity flag
        // itself is set only by the Enable and Disable actions.
        if (domain.EmailSecurityRouteId.HasValue)
            domainInfo.EmailSecurityRouteId = domain.EmailSecurityRouteId.Value;
        if (!string.IsNullOrEmpty(domain.EmailSecurityEmail))
            domainInfo.EmailSecurityEmail = domain.EmailSecurityEmail;
        if (!string.IsNullOrEmpty(domain.EmailSecurityAdminContact))
            domainInfo.EmailSecurityAdminContact = domain.EmailSecurityAdminContact;
        if (!string.IsNullOrEmpty(domain.EmailSecurityPassword))
            domainInfo.EmailSecurityPassword = domain.EmailSecurityPassword;
        domainInfo.CwDisableTicketCreationDkimDnsMissing = domain.CwDisableTicketCreationDkimDnsMissing;
        domainInfo.CwDisableTicketCreationSpfDnsMissing = domain.CwDisableTicketCreationSpfDnsMissing;
        domainInfo.CwDisableTicketCreationDmarcDnsMissing = domain.CwDisableTicketCreationDmarcDnsMissing;
        domainInfo.CwDisableTicketCreationDkimSignatureNotConfigured =
            domain.CwDisableTicketCreationDkimSignatureNotConfigured;
        domainInfo.CwDisableTicketCreationDmarcRecordIsNonCompliant =
            domain.CwDisableTicketCreationDmarcRecordIsNonCompliant;

        // The whole modified entity is sent back in one update.
        var result = await Proxies.Servers.UpdateDomainAsync(domainInfo);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task DeleteDomain(int domainId)
    {
        // Both deletes run before either result is checked. The alias delete is attempted even
        // when the domain delete reports an error, and if both fail, the domain error is the one
        // thrown.
        var deleteDomainResult = await Proxies.Servers.DeleteDomainAsync(domainId);
        var deleteInstantAliasResult = await Proxies.Servers.DeleteDomainInstantAliasAsync(domainId);

        if (ApiExceptionHelper.IsError(deleteDomainResult))
        {
            throw ApiExceptionHelper.CreateApiException(deleteDomainResult);
        }

        if (ApiExceptionHelper.IsError(deleteInstantAliasResult))
        {
            throw ApiExceptionHelper.CreateApiException(deleteInstantAliasResult);
        }
    }

    [HttpPost]
    public async Task DetachDomain(int domainId)
    {
        // A single proxy call whose error result becomes an ApiException.
        var result = await Proxies.Servers.DetachDomainAsync(domainId);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task CreateDomainInstantAlias(int domainIdForInstantAliasId, int domainId)
    {
        // The arguments are passed through in the same order, the first being
        // domainIdForInstantAliasId.
        var result = await Proxies.Servers.CreateDomainInstantAliasAsync(domainIdForInstantAliasId, domainId);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task DeleteDomainInstantAlias(int domainId)
    {
        // Also called from DeleteDomain, where its result is checked only after the domain
        // delete's result.
        var result = await Proxies.Servers.DeleteDomainInstantAliasAsync(domainId);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task EnableEmailSecurity(int domainId, int securityRouteId, string securityEmail)
    {
        // Turns the flag on and sets the route and address. The stored password and admin contact
        // are left unchanged.
        var domainInfo = await Proxies.Servers.GetDomainAsync(domainId);

        if (domainInfo == null)
        {
            throw new ApiException($"Could not find domain with ID {domainId}");
        }

        domainInfo.EmailSecurity = true;
        domainInfo.EmailSecurityRouteId = securityRouteId;
        domainInfo.EmailSecurityEmail = securityEmail;

        var result = await Proxies.Servers.UpdateDomainAsync(domainInfo);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task DisableEmailSecurity(int domainId)
    {
        var domainInfo = await Proxies.Servers.GetDomainAsync(domainId);

        if (domainInfo == null)
        {
            throw new ApiException($"Could not find domain with ID {domainId}");
        }

        // Only the flag is cleared. The route id and address stay stored and are still reported by
        // the mappers.
        domainInfo.EmailSecurity = false;

        var result = await Proxies.Servers.UpdateDomainAsync(domainInfo);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task ChangeEmailSecurityPassword(int domainId, string password)
    {
        var domainInfo = await Proxies.Servers.GetDomainAsync(domainId);
        if (domainInfo == null)
        {
            throw new ApiException($"Could not find domain with ID {domainId}");
        }

        // The password is written as given, including an empty one, unlike UpdateDomain, which
        // skips empty values.
        domainInfo.EmailSecurityPassword = password;

        var result = await Proxies.Servers.UpdateDomainAsync(domainInfo);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<string[]> GetSharedSslDomains(int packageId)
    {
        // The proxy's array is returned unchanged, with no mapping or null handling.
        var sharedSslDomains = await Proxies.WebServers.GetSharedSSLDomainsAsync(packageId);
        return sharedSslDomains;
    }

    #region Private methods

    /// <summary>
    /// Maps records from both the Servers and MicrosoftOnline proxies. DomainId comes from the
    /// caller because the record carries none here. Id and CreatedDate are left at their defaults.
    /// </summary>
    private DnsRecordUi MapDnsRecordFromEntity(DnsRecord entity, int domainId)
    {
        return new DnsRecordUi
        {
            DomainId = domainId,
            RecordName = entity.RecordName,
            RecordType = entity.RecordType.MapEnum<TalleRex.Core.WebPortal.Dto.Domain.DnsRecordType>(),
            RecordData = entity.RecordData,
            RecordText = entity.RecordText,
            MxPriority = entity.MxPriority,
            SrvPriority = entity.SrvPriority,
            SrvWeight = entity.SrvWeight,
            SrvPort = entity.SrvPort,
            CaaFlags = entity.CaaFlags,
            CaaValue = entity.CaaValue,
            CaaTag = entity.CaaTag
        };
    }

    /// <summary>
    /// Renames some fields on the way: EmailSecurity becomes IsEnabledEmailSecurity,
    /// IsUseForInstanceAliasHostnames becomes AllowInstanceAliasHostnames and IsLocalRegistration
    /// becomes IsRegistered. The password is not copied, and package, user and server fields are
    /// set only by MapDomainsFromDataSet.
    /// </summary>
    private DomainUi MapDomainFromEntity(DomainInfo entity)
    {
        return new DomainUi
        {
            Id = entity.DomainId,
            Name = entity.DomainName,
            WebSiteId = entity.WebSiteId,
            WebSiteName = entity.WebSiteName,
            IsDomainPointer = entity.IsDomainPointer,
            IsSubDomain = entity.IsSubDomain,
            IsInstantAlias = entity.IsInstantAlias,
            IsEnabledEmailSecurity = entity.EmailSecurity,
            EmailSecurityRouteId = entity.EmailSecurityRouteId,
            EmailSecurityEmail = entity.EmailSecurityEmail,
            EmailSecurityAdminContact = entity.EmailSecurityAdminContact,
            InstantAliasId = entity.InstantAliasId,
            InstantAliasName = entity.InstantAliasName,
            MailDomainId = entity.MailDomainId,
            MailDomainName = entity.MailDomainName,
            HostingAllowed = entity.HostingAllowed,
            AllowInstanceAliasHostnames = entity.IsUseForInstanceAliasHostnames,
            AllowHypervHostnames = entity.AllowHypervHostnames,
            AllowHypervForAllCustomers = entity.AllowHypervForAllCustomers,
            IsDisableExpirationNotifications = entity.IsDisableExpirationNotifications,
            ZoneItemId = entity.ZoneItemId,
            IsRegistered = entity.IsLocalRegistration,
            ExcludeDomainFromDmarcAutoCorrection = entity.ExcludeDomainFromDmarcAutoCorrection,
            CwDisableTicketCreationDkimDnsMissing = entity.CwDisableTicketCreationDkimDnsMissing,
            CwDisableTicketCreationSpfDnsMissing = entity.CwDisableTicketCreationSpfDnsMissing,
            CwDisableTicketCreationDmarcDnsMissing = entity.CwDisableTicketCreationDmarcDnsMissing,
            CwDisableTicketCreationDkimSignatureNotConfigured =
                entity.CwDisableTicketCreationDkimSignatureNotConfigured,
            CwDisableTicketCreationDmarcRecordIsNonCompliant = entity.CwDisableTicketCreationDmarcRecordIsNonCompliant
        };
    }

    /// <summary>
    /// Reads only the second table. The columns are looked up once by name before the loop, and
    /// each lookup must match the result set exactly, including IsRegistred.
    /// </summary>
    private DomainUi[] MapDomainsFromDataSet(System.Data.DataSet dataSet)
    {
        var table = dataSet.Tables[1];
        var domains = new DomainUi[table.Rows.Count];

        var DomainID = table.Columns["DomainID"];
        var DomainName = table.Columns["DomainName"];
        var WebSiteID = table.Columns["WebSiteID"];
        var WebSiteName = table.Columns["WebSiteName"];
        var MailDomainID = table.Columns["MailDomainID"];
        var MailDomainName = table.Columns["MailDomainName"];
        var DNSEnabled = table.Columns["DNSEnabled"];
        var DNSValid = table.Columns["DNSValid"];
        var DNSToolTip = table.Columns["DNSToolTip"];
        var MXToolTip = table.Columns["MXToolTip"];
        var ValidMX = table.Columns["ValidMX"];
        var IsSubDomain = table.Columns["IsSubDomain"];
        var IsRegistred = table.Columns["IsRegistred"];
        var MosDomainType = table.Columns["MosDomainType"];
        var ServerID = table.Columns["ServerID"];
        var ServerName = table.Columns["ServerName"];
        var ItemTypeID = table.Columns["ItemTypeID"];
        var ItemID = table.Columns["ItemID"];
        var Security = table.Columns["Security"];
        var RegistrarName = table.Columns["RegistrarName"];
        var ExpirationDate = table.Columns["ExpirationDate"];
        var LastUpdateDate = table.Columns["LastUpdateDate"];
        var PackageID = table.Columns["PackageID"];
        var PackageName = table.Columns["PackageName"];
        var UserID = table.Columns["UserID"];
        var Username = table.Columns["Username"];
        var Status = table.Columns["Status"];

        // Field<T> with a non-nullable value type throws on DBNull, so the int and bool columns
        // must have a value in every row. The two dates are read as nullable, and a null Status
        // becomes the default DomainStatusUi.
        for (int i = 0; i < table.Rows.Count; i++)
        {
            var dr = table.Rows[i];

            var domain = new DomainUi
            {
                Id = dr.Field<int>(DomainID),
                PackageId = dr.Field<int>(PackageID),
                PackageName = dr.Field<string>(PackageName),
                UserId = dr.Field<int>(UserID),
                UserName = dr.Field<string>(Username),
                Name = dr.Field<string>(DomainName),
                WebSiteId = dr.Field<int>(WebSiteID),
                WebSiteName = dr.Field<string>(WebSiteName),
                MailDomainId = dr.Field<int>(MailDomainID),
                MailDomainName = dr.Field<string>(MailDomainName),
                DnsEnabled = dr.Field<bool>(DNSEnabled),
                DnsValid = dr.Field<bool>(DNSValid),
                DnsTooltip = dr.Field<string>(DNSToolTip),
                MxTooltip = dr.Field<string>(MXToolTip),
                MxValid = dr.Field<bool>(ValidMX),
                IsSubDomain = dr.Field<bool>(IsSubDomain),
                IsRegistered = dr.Field<bool>(IsRegistred),
                ServerId = dr.Field<int>(ServerID),
                ServerName = dr.Field<string>(ServerName),
                MosDomainType = dr.Field<int>(MosDomainType),
                ItemTypeId = dr.Field<int>(ItemTypeID),
                Security = dr.Field<bool>(Security),
                RegistrarName = dr.Field<string>(RegistrarName),
                ExpirationDate = dr.Field<DateTime?>(ExpirationDate),
                LastUpdateDate = dr.Field<DateTime?>(LastUpdateDate),
                ItemId = dr.Field<int>(ItemID),
                Status = dr.Field<DomainStatusUi?>(Status) ?? default
            };

            // The array is filled by row index, so the output keeps the table's row order.
            domains[i] = domain;
        }

        return domains;
    }

    #endregion
}
