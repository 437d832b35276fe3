namespace TalleRex.Core.WebPortal.Controllers.Shared.Mail
{

    using TalleRex.Core.WebPortal.Dto.Shared.Mail;

    /// <summary>
    /// Actions of the WebPortal server's EmailSecurityController, called by the client through its proxy.
    /// </summary>
    public interface IEmailSecurityController
    {
        Task<EmailSecurityResultUi> GetAuthTicket(int packageId, EmailSecurityAuthType type, string id);

        Task<EmailSecurityRecipientProtectionReportFrequencyEnumUi> GetDefaultEmailSecurityRecipientProtectionReportFrequency(int itemId, int packageId);

        Task SetEmailSecurityForMultipleUsers(int orgItemId, string[] userPrincipalNames, bool enabled, bool restoreDailyJournalEmailState);

        Task SetDailyJournalEmailForMultipleUsers(int orgItemId, string[] userPrincipalNames, bool enabled, EmailSecurityRecipientProtectionReportFrequencyEnumUi frequencyUi);

        Task<IReadOnlyCollection<EmailSecurityRouteInfo>> GetEmailSecurityRoutesByPackageId(int packageId);
    }
}
