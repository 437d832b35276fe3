/*
 * Gathers every input that a user action might need into a single request. SelectedAction picks
 * the action, AccountIds names the users it applies to, and the remaining fields are parameters
 * that only some actions read. Nullable ids mark parameters that can be absent, while plain ints
 * such as NewLocationId and FolderLimitSize read 0 when not sent. The nested option objects and
 * the account list are created empty, so code reading them meets no null unless a caller assigns
 * one.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class DoActionOptions
    {
        public UserActionTypes SelectedAction { get; set; }

        public int OrgItemId { get; set; }

        public int PackageId { get; set; }

        public string? NewLicenseSelectedValue { get; set; }

        public string? NewServiceLevelName { get; set; }

        public string? NewServiceLevelId { get; set; }

        public int NewLocationId { get; set; }

        public int FolderLimitSize { get; set; }

        public string? FolderDriveLetter { get; set; }

        public FolderQuotaType FolderQuotaType { get; set; }

        public bool UseExchangeSetupInstruction { get; set; }

        public int? NewSignatureId { get; set; }

        public int? ReplySignatureId { get; set; }

        public List<int> AccountIds { get; set; } = [];

        public DisableUserOptionsUi DisableUserOptionsUi { get; set; } = new DisableUserOptionsUi();

        public int? JournalingRuleId { get; set; }

        /// <summary>
        /// A non-nullable enum, so when not sent it holds the enum's zero value rather than null.
        /// </summary>
        public ExchangeOnline.Journaling.JournalingRuleScopeUi JournalingRuleScope { get; set; }

        public string? DisabledTicketNumber { get; set; }

        public string? DisabledReason { get; set; }

        public int? MailboxPlanId { get; set; }

        public int? MailboxRuleId { get; set; }

        public int? MailboxTypeId { get; set; }

        public int? DisclaimerId { get; set; }

        public Dto.Shared.Mail.EmailSecurityRecipientProtectionReportFrequencyEnumUi? ProtectionReportFrequencyEnum { get; set; }

        public int? ManagerId { get; set; }

        public int? IntegrationConnectionId { get; set; }

        public string? IntegrationSku { get; set; }

        public SetRiskyUserOptionsUi SetRiskyUserOptionsUi { get; set; } = new SetRiskyUserOptionsUi();

        public int? UserRoleId { get; set; }

        public Organization.ActiveUsers.UserVerification.UserVerificationRequestModel UsersVerificationOptions { get; set; } =
            new Organization.ActiveUsers.UserVerification.UserVerificationRequestModel();

        public bool IncludeLicenses { get; set; }

        public bool RecordOnly { get; set; }
    }
}
