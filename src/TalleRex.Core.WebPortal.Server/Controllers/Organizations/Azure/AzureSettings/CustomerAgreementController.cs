/*
 * Exposes the POST endpoints for customer cloud agreements. Three authorized actions hand an org
 * item, package and `CustomerAgreementModel` to `CustomerAgreementService` and return its updated
 * model. The `AllowAnonymous` actions let someone without a portal login work with an agreement.
 * They use only an acceptance id, link code or acceptance DTO and forward each call to
 * `Proxies.MicrosoftOnlineOpen`. Results are converted with `WebMapper`, and the caller's IP is
 * stamped onto acceptances before they are accepted or finalized.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.CloudAgreement;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure.AzureSettings;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure.AzureSettings
{
    /// <summary>
    /// The `[action]` token makes each method name the last URL segment, e.g.
    /// `api/Organizations/Azure/AzureSettings/CustomerAgreement/SendCustomerAgreement`.
    /// </summary>
    [Route("api/Organizations/Azure/AzureSettings/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class CustomerAgreementController : ControllerBaseExt, ICustomerAgreementController
    {
        private readonly CustomerAgreementService _customerAgreementService;

        public CustomerAgreementController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
            CustomerAgreementService customerAgreementService) : base(proxies, authorizedUser)
        {
            _customerAgreementService = customerAgreementService;
        }

        [HttpPost]
        public async Task<CustomerAgreementModel> BindCustomerAgreement(int orgItemId, int packageId,
            CustomerAgreementModel model)
        {
            // A missing body becomes an empty model, so this service call never gets null; the
            // send and reset actions pass `model` through as received.
            return await _customerAgreementService.BindCustomerAgreement(orgItemId, packageId,
                model ?? new CustomerAgreementModel());
        }

        [HttpPost]
        public async Task<CustomerAgreementModel> SendCustomerAgreement(int orgItemId,
            CustomerAgreementModel model, int packageId)
        {
            // The service is given the portal's public base URL, resolved from the current
            // request.
            var baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);

            return await _customerAgreementService.SendCustomerAgreement(orgItemId, baseUrl,
                model, packageId);
        }


        [HttpPost]
        public async Task<CustomerAgreementModel> ResetCustomerAgreement(int orgItemId,
            CustomerAgreementModel model, int packageId)
        {
            return await _customerAgreementService.ResetCustomerAgreement(orgItemId, model, packageId);
        }

        [HttpPost]
        [AllowAnonymous]
        public async Task<CloudAgreementModelDto> GetMSCloudAgreement(string acceptanceId)
        {
            // Anonymous lookup by acceptance id alone; the proxy result is mapped to the DTO shape
            // the client expects.
            var caModel = await Proxies.MicrosoftOnlineOpen.GetMSCloudAgreementModelAsync(acceptanceId);
            return WebMapper.ToCloudAgreementModelDto(caModel);
        }
        
        [HttpPost]
        [AllowAnonymous]
        public async Task<CloudAgreementModelDto> GetMSCloudAgreementByCode(string linkCode)
        {
            // Same as the lookup by acceptance id, but keyed by a link code.
            var caModel = await Proxies.MicrosoftOnlineOpen.GetMSCloudAgreementModelByCodeAsync(linkCode);
            return WebMapper.ToCloudAgreementModelDto(caModel);
        }

        [HttpPost]
        [AllowAnonymous]
        public async Task AcceptCloudAgreement(CloudAgreementAcceptanceDto accepatanceDto)
        {
            var caacceptance = WebMapper.ToCloudAgreementAcceptance(accepatanceDto);
            // The IP is assigned after mapping and comes from the request, so it replaces whatever
            // value the mapper produced for the acceptance.
            caacceptance.Ip = HttpRequestHelper.GetClientIP(Request);
            await Proxies.MicrosoftOnlineOpen.AcceptCloudAgreementAsync(caacceptance);
        }

        [HttpPost]
        [AllowAnonymous]
        public async Task<Guid> CreateEnhancedAttestation(CloudAgreementAcceptanceDto acceptanceDto)
        {
            // Only the id and contact fields are forwarded here, and no client IP is recorded,
            // unlike accept and finalize.
            return await Proxies.MicrosoftOnlineOpen.CreateEnhancedAttestationAsync(
                acceptanceDto.Id, acceptanceDto.FirstName, acceptanceDto.LastName, acceptanceDto.Email, acceptanceDto.Phone);
        }
        
        [HttpPost]
        [AllowAnonymous]
        public async Task<string> GetEnhancedAttestationStatus(string acceptanceId)
        {
            return await Proxies.MicrosoftOnlineOpen.GetEnhancedAttestationStatusAsync(acceptanceId);
        }
        
        [HttpPost]
        [AllowAnonymous]
        public async Task FinalizeEnhancedAttestation(CloudAgreementAcceptanceDto acceptanceDto)
        {
            var caacceptance = WebMapper.ToCloudAgreementAcceptance(acceptanceDto);
            // As in `AcceptCloudAgreement`, the request's client IP overwrites the mapped value
            // before finalizing.
            caacceptance.Ip = HttpRequestHelper.GetClientIP(Request);
            await Proxies.MicrosoftOnlineOpen.FinalizeEnhancedAttestationAsync(caacceptance);
        }
    }
}
