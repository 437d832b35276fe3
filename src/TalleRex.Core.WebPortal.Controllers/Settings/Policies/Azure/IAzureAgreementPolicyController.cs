namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

    /// <summary>
    /// Actions of the WebPortal server's AzureAgreementPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IAzureAgreementPolicyController
    {
        Task<AgreementPolicyUi> GetAzureAgreementPolicySettings(int userId);

        Task SaveAzureAgreementPolicySettings(int userId, AgreementPolicyUi model);
    }
}
