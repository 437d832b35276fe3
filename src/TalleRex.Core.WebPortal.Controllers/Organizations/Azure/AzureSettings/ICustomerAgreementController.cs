namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings
{

    using TalleRex.Core.WebPortal.Dto.CloudAgreement;
    using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

    /// <summary>
    /// Actions of the WebPortal server's CustomerAgreementController, called by the client through its proxy.
    /// </summary>
    public interface ICustomerAgreementController
    {
        Task<CustomerAgreementModel> BindCustomerAgreement(int orgItemId, int packageId, CustomerAgreementModel model);

        Task<CustomerAgreementModel> SendCustomerAgreement(int orgItemId, CustomerAgreementModel model, int packageId);

        Task<CustomerAgreementModel?> ResetCustomerAgreement(int orgItemId, CustomerAgreementModel model, int packageId);

        Task<CloudAgreementModelDto> GetMSCloudAgreement(string acceptanceId);

        Task<CloudAgreementModelDto> GetMSCloudAgreementByCode(string linkCode);

        Task AcceptCloudAgreement(CloudAgreementAcceptanceDto accepatanceDto);

        Task<Guid> CreateEnhancedAttestation(CloudAgreementAcceptanceDto acceptanceDto);

        Task<string> GetEnhancedAttestationStatus(string acceptanceId);

        Task FinalizeEnhancedAttestation(CloudAgreementAcceptanceDto acceptanceDto);
    }
}
