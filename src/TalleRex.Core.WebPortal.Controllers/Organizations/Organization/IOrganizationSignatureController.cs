namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Shared.Mail;

    /// <summary>
    /// Actions of the WebPortal server's OrganizationSignatureController, called by the client through its proxy.
    /// </summary>
    public interface IOrganizationSignatureController
    {
        Task<EmailSignatureSettingsUi> GetEmailSignatureSettings(int orgItemId);

        Task UpdateOrganizationSignatureSettings(int orgItemId, EmailSignatureSettingsUi signatureSettings, bool updateAccountsWithoutSignatures);

        Task<EmailSignatureUi> GetEmailSignatureById(int signatureId);

        Task AddEmailSignature(EmailSignatureUi signature);

        Task UpdateEmailSignature(EmailSignatureUi signature);

        Task RemoveEmailSignatureById(int signatureId, int orgItemId);

        Task<OrganizationUserUi[]> GetOrganizationUsers(int orgItemId);

        Task UpdateUsersWithSignature(EmailSignatureUsersUi model);

        Task<EmailSignatureGroupAccountUi[]> GetEmailSignatureGroupAccounts(int orgItemId, int signatureId);

        Task<EmailSignatureUi> GetEmailSignatureContentById(int orgItemId, int accountId, int signatureId);

        Task<int[]> GetOrganizationAccountsBySignatureId(int orgItemId, int signatureId);

        Task<int[]> GetOrganizationAccountsByDisclaimerId(int orgItemId, int disclaimerId);

        Task<int[]> GetOrganizationAccountsWithDisclaimer(int orgItemId);

        Task<TablePagedDataUi<EmailSignatureUi>> GetSignaturesPaged(int orgItemId, int? accountId, bool includeOrganization, TableSearchPagedFilter filter);

        Task SetDefaultSignature(int orgItemId, int signatureId, int accountId);

        Task SetDefaultReplySignature(int orgItemId, int signatureId, int accountId);

        Task<EmailSignatureSettingsUi> GetExchangeAccountEmailSignatureSettings(int accountId, int orgItemId);

        Task<TablePagedDataUi<EmailSignatureGroupUi>> GetSignatureGroupsPaged(int orgItemId, TableSearchPagedFilter filter);

        Task<EmailSignatureGroupUi> GetSignatureGroup(int groupId);

        Task<int> CreateSignatureGroup(EmailSignatureGroupUi group);

        Task UpdateSignatureGroup(EmailSignatureGroupUi group);

        Task DeleteSignatureGroup(int groupId);
    }
}
