using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esMicrosoftOnlineServicesOpen (the calls that need no signed-in user): passes each call on
    /// to the service that does the work, with the arguments as given.
    /// </summary>
    public class esMicrosoftOnlineServicesOpenController
    {
        private readonly IMicrosoftCloudAgreementController _microsoftCloudAgreementController;
        private readonly IAzureAppConsentApprovalController _azureAppConsentApprovalController;
        private readonly IVerifiedIdService _verifiedIdService;
        private readonly IMicrosoftOnlineServicesController _microsoftOnlineServicesController;

        public esMicrosoftOnlineServicesOpenController(IMicrosoftCloudAgreementController microsoftCloudAgreementController, IAzureAppConsentApprovalController azureAppConsentApprovalController, IVerifiedIdService verifiedIdService, IMicrosoftOnlineServicesController microsoftOnlineServicesController)
        {
            _microsoftCloudAgreementController = microsoftCloudAgreementController;
            _azureAppConsentApprovalController = azureAppConsentApprovalController;
            _verifiedIdService = verifiedIdService;
            _microsoftOnlineServicesController = microsoftOnlineServicesController;
        }

        public Task<AzureAppConsentApprovalRequestInfo> GetConsentApprovalByLink(string linkCode, string ipAddress)
        {
            return _azureAppConsentApprovalController.GetConsentApprovalByLink(linkCode, ipAddress);
        }

        public string DecideConsentByLink(string linkCode, bool approve, string comment, string ipAddress)
        {
            return _azureAppConsentApprovalController.DecideConsentByLink(linkCode, approve, comment, ipAddress);
        }

        public void VerifiedIdCallback(string state, string apiKey, string requestStatus)
        {
            _verifiedIdService.VerifiedIdCallback(state, apiKey, requestStatus);
        }

        public void VerifiedIdPresentationCallback(string state, string apiKey, string requestStatus, double? matchConfidenceScore)
        {
            _verifiedIdService.VerifiedIdPresentationCallback(state, apiKey, requestStatus, matchConfidenceScore);
        }

        public byte[] GetMSCloudAgreementForm(string acceptanceId)
        {
            return _microsoftCloudAgreementController.GetMSCloudAgreementForm(acceptanceId);
        }

        public CloudAgreementModel GetMSCloudAgreementModel(string acceptanceId)
        {
            return _microsoftCloudAgreementController.GetMSCloudAgreementModel(acceptanceId);
        }

        public CloudAgreementModel GetMSCloudAgreementModelByCode(string linkCode)
        {
            return _microsoftCloudAgreementController.GetMSCloudAgreementModelByCode(linkCode);
        }

        public byte[] GetCloudAgreementPdf(string id)
        {
            return _microsoftCloudAgreementController.GetCloudAgreementPdf(id);
        }

        public byte[] AcceptCloudAgreement(CloudAgreementAcceptance acceptance)
        {
            return _microsoftCloudAgreementController.AcceptCloudAgreement(acceptance);
        }

        public Guid CreateEnhancedAttestation(string acceptanceId, string firstName, string lastName, string email, string phoneNumber)
        {
            return _microsoftCloudAgreementController.CreateEnhancedAttestation(acceptanceId, firstName, lastName, email, phoneNumber);
        }

        public string GetEnhancedAttestationStatus(string acceptanceId)
        {
            return _microsoftCloudAgreementController.GetEnhancedAttestationStatus(acceptanceId);
        }

        public byte[] FinalizeEnhancedAttestation(CloudAgreementAcceptance acceptance)
        {
            return _microsoftCloudAgreementController.FinalizeEnhancedAttestation(acceptance);
        }

        public string GetEDiscoverySearchResultFileName(string linkCode, string ipAddress)
        {
            return _microsoftOnlineServicesController.GetEDiscoverySearchResultFileName(linkCode, ipAddress);
        }

        public byte[] GetEDiscoverySearchResultChunk(string linkCode, string ipAddress, long offset, int length)
        {
            return _microsoftOnlineServicesController.GetEDiscoverySearchResultChunk(linkCode, ipAddress, offset, length);
        }
    }
}
