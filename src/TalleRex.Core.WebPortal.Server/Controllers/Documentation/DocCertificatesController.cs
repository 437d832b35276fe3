/*
 * Exposes certificate documentation operations as authorized POST actions, each forwarding to the
 * certificate, access-item or document proxies from the base class and mapping the replies into UI
 * models with WebMapper. Create and Update first save the certificate with its tags, then bring
 * the access list in line with the authorization flag. Get hides the stored password, which the
 * client fetches separately through GetPasswordValue. Only the serial-number lookup works locally,
 * by loading the posted certificate bytes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PhoneNumbers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation;

/// <summary>
/// Authorization applies to every action, and the route template gives paths such as
/// api/Documentation/DocCertificates/Enable, since the controller token drops the Controller
/// suffix.
/// </summary>
[Authorize]
[Route("api/Documentation/[controller]/[action]")]
[ApiController]
public class DocCertificatesController : ControllerBaseExt, IDocCertificatesController
{
    public DocCertificatesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    public async Task Enable(int id)
    {
        await Proxies.Certificates.EnableCertificateAsync(id);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<DocCertificateRow>> GetCertificates(DocCertificateTablePagedFilter filter)
    {
        // The page start row comes from the filter, and user access is always filled
        // for the table rows.
        var response = await Proxies.Certificates.GetCertificatesPagedAsync(
                filter.UserId,
                filter.FilterColumn,
                filter.FilterValue,
                filter.OrderBy,
                filter.StartRow(),
                filter.PageSize,
                filter.Tags?.Select(tag => new TaggedItem(){TagType = tag.Type.ToTagType(), TagTypeId = tag.Id}).ToArray()
                ,filter.ShowDisabled,true);
        
        // Total takes the proxy's Count and Data maps each returned item to a table row.
        return new TablePagedDataUi<DocCertificateRow>(){
            Total = response.Count,
            Data = response.Items.ToArray(WebMapper.ToDocCertificateRow)};
    }
    
    [HttpPost]
    public async Task Delete(int id)
    {
        await Proxies.Certificates.DeleteCertificateAsync(id);

    }

    [HttpPost]
    public async Task Disable(int id)
    {
        await Proxies.Certificates.DisableCertificateAsync(id);
    }

    [HttpPost]
    public async Task Update(DocCertificateEditionModel model)
    {
        var user = await AuthorizedUser.GetUser();
        var tags = DocumentationTagMapper.ToTagItemModels(model.Tags);
        // The certificate bytes and password from the model are sent together with the description
        // and tags, stamped with the current user's UserId.
        await Proxies.Certificates.UpdateCertificateWithTagsAsync(model.Id, model.Description, model.IsAuthorizationRequired,
            tags, user.UserId,model.Cert,model.Password);
        
        // With authorization required, the posted list replaces the certificate's access items.
        // Otherwise every existing access item for the certificate is deleted, so no grant
        // outlives the switch to open access.
        if (model.IsAuthorizationRequired)
        {
            // Each posted entry becomes an approved access item stamped with the current UTC time
            // for both created and updated, UpdatedBy set from user.Id, and view hours taken from
            // Period.Hours().
            await Proxies.AccessItems.UpdateAccessItemsAsync(LinkedItemType.Certificate, model.Id, model.AccessItems.Select(item => 
                new AccessItem()
                {
                    AccessUserId = item.UserId, SettedAccessAvailable = item.StartDate, ViewAvaialbleHours = item.Period.Hours(), 
                    CreatedDate = System.DateTime.UtcNow,UpdatedDate = System.DateTime.UtcNow, UpdatedBy = user.Id, AccessStatus = AccessStatus.Approved
                }).ToArray());
        }
        else
        {
            await Proxies.AccessItems.DeleteAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(model.Id, LinkedItemType.Certificate);
        }
    }

    [HttpPost]
    public async Task Create(DocCertificateEditionModel model)
    {
        var user = await AuthorizedUser.GetUser();
        var tags = DocumentationTagMapper.ToTagItemModels(model.Tags);
        // The new certificate's id returned here is what the access items below are linked to, so
        // they can only be written after this call completes.
        var id = await Proxies.Certificates.AddCertificateAsync(model.Description, model.IsAuthorizationRequired, model.UserId, tags,
            LinkedItemType.Certificate,
            System.DateTime.UtcNow, System.DateTime.UtcNow, user.UserId,user.UserId,model.Cert,model.Password);
      
        // Access items are written only when authorization is required and at least one entry was
        // posted.
        if (model.IsAuthorizationRequired && model.AccessItems.Length > 0)
        {
            await Proxies.AccessItems.UpdateAccessItemsAsync(LinkedItemType.Certificate, id, model.AccessItems.Select(item => 
                new AccessItem()
                {
                    AccessUserId = item.UserId, SettedAccessAvailable = item.StartDate, ViewAvaialbleHours = item.Period.Hours(), 
                    CreatedDate = System.DateTime.UtcNow,UpdatedDate = System.DateTime.UtcNow, UpdatedBy = user.Id, AccessStatus = AccessStatus.Approved
                }).ToArray());
        }
    }

    [HttpPost]
    public async Task<DocCertificateEditionModel> Get(int id)
    {
        var records = await Proxies.Certificates.GetCertificateByIdAsync(id);
        // Only approved access items are kept for the returned model.
        var accessItems = await Proxies.AccessItems.GetAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(id, (int)LinkedItemType.Certificate)
                                    .Where(o => o.AccessStatus == AccessStatus.Approved);
        var model = records.ToDocCertificateEditionModel();
        // A fixed mask replaces the password so the edit form never receives the real value.
        model.Password = "********";
        model.AccessItems = accessItems.ToArray(WebMapper.ToDocAccessItem);
        return model;
    }
    
    [HttpPost]
    public async Task<string?> GetPasswordValue(int id,PasswordRequestTypeUi passwordRequestType)
    {
        // The UI request type is converted to the server's PasswordRequestType enum before the
        // lookup.
        var crt = await Proxies.Certificates.GetPasswordValueByIdAsync(id, WebMapper.MapEnum<EnterpriseServer.Base.Documentation.Passwords.PasswordRequestType>(passwordRequestType));
       
        return crt;
    }
    
    [HttpPost]
    public async Task<byte[]?> GetCertificateValue(int id)
    {
        var value = await Proxies.Certificates.GetCertificateValueByIdAsync(id);
       
        return value;
    }

    [HttpPost]
    public async Task<DocCertificateHistory[]> GetHistory(int id)
    {
        var data = await Proxies.Certificates.GetCertificatesHistoryAsync(id);
       
        // Each history entry from the proxy is mapped to a DocCertificateHistory.
        return data.ToArray(WebMapper.ToDocCertificateHistory);
    }
    
    
    [HttpPost]
    public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter) 
    {
        // Log paging uses the same filter fields as the certificate table but carries no user or
        // tag filter.
        var response = await Proxies.Certificates.GetCertificatesLogPagedAsync(id, 
            filter.FilterColumn,
            filter.FilterValue,
            filter.OrderBy,
            filter.StartRow(),
            filter.PageSize);

        return new TablePagedDataUi<DocLog>(){
            Data = response.Items.ToArray(WebMapper.ToDocLog),
            Total = response.Count};
    }
    
    [HttpPost]
    public async Task<byte[]?> GetValueByVersion(int id, string version)
    {
        // The version string is passed through unchanged to pick which stored certificate value is
        // returned.
        var value = await Proxies.Certificates.GetCertificateValueByIdVersionAsync(id,version);
       
        return value;
    }

    [HttpPost]
    public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId)
    {
        var availability = await Proxies.Documents.DocumentationEnabledAsync(userId);
        // When certificates are enabled the message is empty, and otherwise it is the localized
        // disabled-certificates text.
        return new AvailabilityStatus()
        {
            IsAvailable = availability.Certificates,
            Message = availability.Certificates ? "" : LocalizationHelper.Localize<DocCertificatesController>(this, "Message_Availability_CertificatesDisabled")
        };
    }
    
    [HttpPost]
    public Task<string> GetCertificateSerialNumber(byte[] cert)
    {
        // The bytes are read as PKCS#12 with a null password, so a password-protected file makes
        // the loader throw. The serial comes back as a hex string, and the completed-task wrapper
        // is used because no asynchronous work happens.
        var serialNumber = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadPkcs12(cert, null).GetSerialNumberString();
        return Task.FromResult(serialNumber);
    }
    
    
    [HttpPost]
    public async Task<byte[]?> ExportCertificates(int[] ids, bool exportToCrt, bool exportToKey, bool exportToPem)
    {
        // For example crt true, key false and pem true give CrtFile then PemFile, and all three
        // false send an empty array to the proxy.
        var exportTypes = GetCertificatesExportTypes(exportToCrt, exportToKey, exportToPem);
        var value = await Proxies.Certificates.ExportCertificatesAsync(ids, exportTypes.ToArray());
       
        return value;
    }

    [HttpPost]
    public async Task<bool> CheckCertificatesAccess(int[] ids)
    {
        // The proxy decides access for the whole id set and a single boolean is returned.
        var hasAccess = await Proxies.Certificates.CheckCertificatesAccessAsync(ids);

        return hasAccess;
    }
    
    
    
    /// <summary>
    /// Each flag adds at most one type, always in the order crt, key, pem, because the method
    /// yields lazily and the caller materializes it with ToArray.
    /// </summary>
    private IEnumerable<CertificatesExportTypes> GetCertificatesExportTypes(bool exportToCrt, bool exportToKey, bool exportToPem)
    {
        if (exportToCrt)
            yield return CertificatesExportTypes.CrtFile;
        if(exportToKey)
            yield return CertificatesExportTypes.KeyFile;
        if(exportToPem)
            yield return CertificatesExportTypes.PemFile;
    }
}
