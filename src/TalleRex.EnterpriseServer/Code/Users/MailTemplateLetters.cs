using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// The one way that a letter reads its mail template as the mail templates page names it. A template is a group of user
/// settings of its name, a part (Subject, HtmlBody, TextBody, From, ...) per property, each part taken from the nearest
/// account up the owner chain of the account the letter is sent for. The letter takes the template's subject and body
/// (HTML, else text) with its [Name] variables filled and the template's sender and priority; a part the template leaves unset is the
/// letter's own, so with no template the letter goes out as its sender wrote it. An HTML letter read from a template
/// carries the global CSS (<c>GlobalMailTemplateCSS</c>) and footer (<c>GlobalMailTemplateFooter</c>, whose #Name#
/// fields are the branding policy's address), a text letter the footer's text.
/// </summary>
public static class MailTemplateLetters
{
    public const string Subject = "Subject";
    public const string HtmlBody = "HtmlBody";
    public const string TextBody = "TextBody";
    public const string SmsBody = "SmsBody";
    public const string Template = "Template";
    public const string AipLabelId = "AipLabelId";
    public const string From = "From";
    public const string CC = "CC";
    public const string Enabled = UserSettings.MAIL_TEMPLATE_ENABLED;
    public const string Priority = "Priority";
    public const string NotificationDays = "NotificationDays";

    /// <summary>The properties of a template's settings group that are its parts.</summary>
    public static readonly string[] Parts = { Subject, HtmlBody, TextBody, SmsBody, Template, AipLabelId, From, CC, Enabled, Priority, NotificationDays };

    public const string GlobalCss = "GlobalMailTemplateCSS";
    public const string GlobalFooter = "GlobalMailTemplateFooter";

    /// <summary>
    /// The variables that each letter fills in, by template name, which the template editor offers
    /// (<see cref="UserController.GetMailTemplateVariables"/>). A letter that reads a template names its variables here.
    /// </summary>
    public static readonly Dictionary<string, string[]> KnownVariables = new(StringComparer.OrdinalIgnoreCase)
    {
        ["AccountRestoreResultMessage"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[Organization]", "[Result]", "[Link]" },
        ["AccountSelfCreatedApproveLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[FullName]", "[Email]", "[Link]" },
        ["AccountSelfCreatedInviteLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[FullName]", "[Email]", "[Link]" },
        ["AccountSelfCreatedRejectionLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[FullName]", "[Email]", "[Reason]" },
        ["AccountStatementLetter"] = new[] { "[Subscription]", "[Balance]", "[Email]" },
        ["AccountSummaryLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[FullName]", "[Email]", "[CompanyName]", "[Summary]" },
        ["AdminRelationshipInvitationLetter"] = new[] { "[OrganizationName]", "[Link]", "[PasswordLink]" },
        ["ApprovedRequestForItemViewLetter"] = new[] { "[ItemType]", "[ItemName]", "[Result]", "[ReviewedBy]", "[Comment]", "[Link]" },
        ["AzureAggregatedConsumptionReportLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[Email]", "[PeriodFrom]", "[PeriodTo]" },
        ["ConnectorAuthHealthMonitorLetter"] = new[] { "[Report]", "[Count]", "[Total]" },
        ["DocRequestItemAccessPinLetter"] = new[] { "[Code]", "[Minutes]", "[Email]" },
        ["DocumentationPasswordAccessNotificationLetter"] = new[] { "[ItemName]", "[AccessedBy]", "[Accessed]", "[Date]" },
        ["ExchangeMailboxSetupLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[SetupInstructions]", "[Signup]" },
        ["MSCloudAgreementAcceptedLetter"] = new[] { "[OrganizationName]", "[FirstName]", "[LastName]", "[Email]" },
        ["MSCloudAgreementLetter"] = new[] { "[OrganizationName]", "[Link]", "[Email]" },
        ["O365UserNotificationLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[Organization]", "[Link]" },
        ["OrganizationUserPasswordRequestLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[Organization]", "[Reason]" },
        ["OrganizationUserSummaryLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[Organization]", "[Summary]", "[SubscriberNumber]", "[EmailSetupInstructions]", "[Signup]" },
        ["PAMRequestCreationConfirmLetter"] = new[] { "[Code]", "[Minutes]", "[Email]" },
        ["PAMRequestReviewedAuthorizerLetter"] = new[] { "[RequestedBy]", "[Customer]", "[Reason]", "[Access]", "[Hours]", "[IPAddress]", "[ExpirationDate]", "[Result]", "[ReviewedBy]", "[Comment]" },
        ["PackageSummaryLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[FullName]", "[Email]", "[CompanyName]", "[PackageId]", "[PackageName]", "[PlanName]", "[PurchaseDate]", "[Summary]" },
        ["PartnerInvitationLetter"] = new[] { "[OrganizationName]", "[Link]", "[PartnerId]" },
        ["PasswordReminderLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[Email]", "[Code]", "[Minutes]" },
        ["PeerInvitationLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[FullName]", "[Email]", "[Link]" },
        ["PeerTwoFactorCodeLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[Email]", "[Code]", "[Minutes]" },
        ["PrivilegedAccessRequestLetter"] = new[] { "[RequestedBy]", "[Customer]", "[Reason]", "[Access]", "[Hours]", "[IPAddress]", "[ExpirationDate]", "[Link]" },
        ["PrivilegedAccessRequestReplyLetter"] = new[] { "[RequestedBy]", "[Customer]", "[Reason]", "[Access]", "[Hours]", "[IPAddress]", "[ExpirationDate]", "[Result]", "[ReviewedBy]", "[Comment]" },
        ["RDSSetupLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[SetupInstructions]" },
        ["RequestForItemViewLetter"] = new[] { "[RequestedBy]", "[ItemType]", "[ItemName]", "[Reason]", "[Link]" },
        ["SettingsEcommerceEmailTemplateCreditLimitExceed"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[Email]", "[Balance]", "[CreditLimit]" },
        ["UserCheckedIn"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[Time]" },
        ["UserCheckedOut"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[Time]" },
        ["UserPasswordResetLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[Organization]", "[Reason]", "[Link]", "[ExpirationDate]" },
        ["UserPeerPasswordResetLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[FullName]", "[Email]", "[Link]", "[Reason]" },
        ["UserVerificationLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[Organization]", "[Reason]", "[Link]" },
        ["VpsSummaryLetter"] = new[] { "[Hostname]", "[Name]", "[OperatingSystemTemplate]", "[CpuCores]", "[RamSize]", "[HddSize]", "[ExternalIP]", "[PrivateIP]", "[PackageName]", "[Username]", "[FirstName]", "[LastName]", "[Email]" },
        ["WebDevLoginFailMessage"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[Organization]", "[Login]", "[IPAddress]", "[Date]" },
        ["WebDevLoginSuccessMessage"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Email]", "[AccountName]", "[Organization]", "[Login]", "[IPAddress]", "[Date]" },
        // The letters of tasks, page actions and settings.
        ["PeerPasswordChangedLetter"] = new[] { "[Username]", "[FirstName]", "[LastName]", "[FullName]", "[Email]" },
        ["CheckWebSiteAvailabilityLetter"] = new[] { "[Report]", "[Url]", "[Failures]" },
        ["CheckWebSitePointersLetter"] = new[] { "[Report]", "[Pointers]", "[Username]" },
        ["WordpressReportLetter"] = new[] { "[Report]", "[SitesCount]", "[WordpressCount]" },
        ["DevicesLocalUsersLetter"] = new[] { "[Count]" },
        ["DevicesMissingUpdatesLetter"] = new[] { "[Report]" },
        ["DeviceAppsRebootNotificationDefaultTemplate"] = new[] { "[DeviceName]", "[Applications]" },
        ["WinAgentLogs"] = new[] { "[DeviceName]" },
        ["UserVerificationNotificationLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]", "[Status]" },
        ["OrganizationUserPasswordChangeNotificationLetter"] = new[] { "[DisplayName]", "[UserPrincipalName]" },
        ["OrganizationPasswordChangesPandingReportLetter"] = new[] { "[Report]", "[Count]", "[Date]", "[Organization]" },
        ["DocumentationsPasswordsListViewLetter"] = new[] { "[Sender]", "[Link]", "[Count]", "[ExpirationDate]" },
        ["PtoRequestApprovalNotification"] = new[] { "[FullName]", "[DateFrom]", "[DateTo]", "[Reason]", "[OnCallSwapArrangement]", "[Status]", "[DecidedBy]" },
        ["PtoRequestApprovalNotificationForUser"] = new[] { "[FullName]", "[DateFrom]", "[DateTo]", "[Reason]", "[OnCallSwapArrangement]", "[Status]", "[DecidedBy]" },
        ["PtoRequestApprovalNotificationForAuthorizers"] = new[] { "[FullName]", "[DateFrom]", "[DateTo]", "[Reason]", "[OnCallSwapArrangement]", "[Status]", "[DecidedBy]" },
        ["ApprovedPtoDeletedNotification"] = new[] { "[FullName]", "[DateFrom]", "[DateTo]", "[Reason]", "[OnCallSwapArrangement]", "[Status]", "[DecidedBy]" },
        ["DailyChangeRequestApprovalEmailForUser"] = new[] { "[FullName]", "[Date]", "[Reason]", "[Status]", "[DecidedBy]" },
        ["DailyChangeRequestApprovalEmailForAuthorizer"] = new[] { "[FullName]", "[Date]", "[Reason]", "[Status]", "[DecidedBy]" },
        ["WeeklyOvertimeApprovalSummary"] = new[] { "[FullName]", "[Date]", "[Reason]", "[Status]", "[DecidedBy]" },
        ["SkillsetUpdateRequestNotificationForAuthorizersLetter"] = new[] { "[PeerName]", "[Status]", "[Comment]", "[DecidedBy]", "[RequestId]" },
        ["SkillsetUpdateRequestDecisionForPeerLetter"] = new[] { "[PeerName]", "[Status]", "[Comment]", "[DecidedBy]", "[RequestId]" },
        ["SkillsetUpdateRequestApprovalStatusForAuthorizersLetter"] = new[] { "[PeerName]", "[Status]", "[Comment]", "[DecidedBy]", "[RequestId]" },
        ["AddSiteSuccessAdminLetter"] = new[] { "[SiteName]", "[Username]", "[Errors]" },
        ["AddSiteFailAdminLetter"] = new[] { "[SiteName]", "[Username]", "[Errors]" },
        ["InstallWordpressSuccessLetter"] = new[] { "[SiteName]", "[Username]", "[Errors]" },
        ["InstallWordpressFailLetter"] = new[] { "[SiteName]", "[Username]", "[Errors]" },
        ["InstallWordpressSuccessAdminLetter"] = new[] { "[SiteName]", "[Username]", "[Errors]" },
        ["InstallWordpressFailAdminLetter"] = new[] { "[SiteName]", "[Username]", "[Errors]" },
        ["LetsEncryptRenewalNotificationLetter"] = new[] { "[SiteName]", "[Username]", "[Errors]" },
        ["LetsEncryptRenewalAdminNotificationLetter"] = new[] { "[SiteName]", "[Username]", "[Errors]" },
        ["DomainExpirationLetterCustomerLevel"] = new[] { "[Report]", "[Domains]", "[WebPortalUrl]", "[DaysBefore]" },
        ["EcommerceSubscriptionAddedLetter"] = new[] { "[Username]", "[FullName]", "[SubscriptionId]", "[Subscription]" },
        ["EcommerceAddonAddedLetter"] = new[] { "[Username]", "[FullName]", "[SubscriptionId]", "[Subscription]" },
        ["EcommerceSubscriptionCancelledLetter"] = new[] { "[Username]", "[FullName]", "[SubscriptionId]", "[Subscription]" },
        ["EcommerceTermChangedLetter"] = new[] { "[Username]", "[FullName]", "[SubscriptionId]", "[Subscription]" },
        ["SettingsEcommerceEmailTemplateInvoices"] = new[] { "[Username]", "[FullName]", "[InvoiceId]", "[Amount]", "[Items]" },
        ["SettingsEcommerceEmailTemplatePaymentSuccess"] = new[] { "[Username]", "[FullName]", "[SubscriptionId]", "[Amount]", "[Invoices]", "[Error]" },
        ["SettingsEcommerceEmailTemplatePaymentFailed"] = new[] { "[Username]", "[FullName]", "[SubscriptionId]", "[Amount]", "[Invoices]", "[Error]" },
        ["SettingsEcommerceEmailTemplateFailedCharges"] = new[] { "[Report]", "[Count]" },
        ["SettingsSystemGoesIntoMaintenanceModeLetter"] = new[] { "[Date]" },
        ["SettingsSystemGoesOutMaintenanceModeLetter"] = new[] { "[Date]" },
        ["SettingsBackupReportEmailTemplate"] = new[] { "[Report]", "[BackupName]", "[Result]" },
        ["AzureBackupReportLetter"] = new[] { "[Report]", "[Date]", "[Count]" },
        ["DbMigrationFailedNotificationLetter"] = new[] { "[Report]", "[Error]" },
        // The Microsoft 365, Azure, Exchange Online and organization letters: scheduled tasks' (ReportLetter) and page tasks' (UserTaskLetter).
        ["AADSyncTaskLetter"] = new[] { "[Report]", "[Items]" },
        ["ActiveUserRolesComplianceReportLetter"] = new[] { "[Report]", "[Items]", "[Count]", "[Date]" },
        ["AddManagerAsMemberOfEmptyGroupLetter"] = new[] { "[Report]", "[Items]", "[Organization]", "[Group]", "[Count]" },
        ["AzureAppConsentApprovalRequestLetter"] = new[] { "[Report]", "[Items]", "[Organization]", "[Count]" },
        ["AzureAppsExpirationReportLetter"] = new[] { "[Report]", "[Items]", "[Days]", "[Count]" },
        ["AzureAppsReportLetter"] = new[] { "[Report]", "[Items]", "[Days]", "[Count]" },
        ["AzureRemoveExpiredGuestUsersLetter"] = new[] { "[Report]", "[Items]", "[Count]" },
        ["CreatePersonalFolder"] = new[] { "[Report]", "[Items]", "[Count]" },
        ["EmptyDistributionListsLetterCustomerLevel"] = new[] { "[Report]", "[Items]", "[Organization]", "[Count]" },
        ["EmptyDistributionListsLetterGroupManagerLevel"] = new[] { "[Report]", "[Items]", "[Organization]", "[Group]", "[Count]" },
        ["EmsComplianceReportLetter"] = new[] { "[Report]", "[Items]" },
        ["EmsComplianceReportLetterCustomerLevel"] = new[] { "[Report]", "[Items]" },
        ["GuestUsersReportSuccessNotificationLetter"] = new[] { "[Report]", "[Items]", "[Count]" },
        ["InactiveUserNotificationLetter"] = new[] { "[Report]", "[Items]", "[Organization]", "[InactivityPeriod]", "[Count]", "[Date]" },
        ["MailboxesSpaceReportCustomerLetter"] = new[] { "[Report]", "[Items]", "[Organization]" },
        ["MissingO365UserAdminNotificationLetter"] = new[] { "[Report]", "[Items]", "[Count]" },
        ["MosO365CredentialsRegenerateLetter"] = new[] { "[Report]", "[Items]" },
        ["O365SubscriptionsExpirationReportLetter"] = new[] { "[Report]", "[Items]", "[Days]", "[Count]" },
        ["RepairOneDriveShortcutsLetter"] = new[] { "[Report]", "[Items]" },
        ["SecurityGroupsReportFailedNotificationLetter"] = new[] { "[Report]", "[Items]", "[Error]", "[Count]", "[Date]" },
        ["SharePointOnlinePermReportLetter"] = new[] { "[Report]", "[Items]" },
        ["SharePointOnlineStorageReportLetter"] = new[] { "[Report]", "[Items]" },
        ["UnifiedAuditLogReportLetter"] = new[] { "[Report]", "[Items]" },
        ["UnifiedAuditLogReportLetterCustomerLevel"] = new[] { "[Report]", "[Items]", "[Organization]" },
        ["AADUsersImportLetter"] = new[] { "[Report]", "[Count]", "[Organization]" },
        ["AssignOffice365License"] = new[] { "[Report]", "[Count]", "[Organization]", "[License]" },
        ["AzureAppConsentApprovedLetter"] = new[] { "[AppName]", "[AppId]", "[Comment]" },
        ["AzureChangeSubscriptionFriendlyNameLetter"] = new[] { "[Report]", "[Count]", "[Organization]", "[FriendlyName]" },
        ["AzureDomainServiceCreateNotificationLetter"] = new[] { "[Report]", "[Count]", "[Organization]", "[ManagedDomain]" },
        ["AzureDomainServiceRemoveNotificationLetter"] = new[] { "[Report]", "[Count]", "[Organization]", "[ManagedDomain]" },
        ["AzureTransitionToAzurePlanLetter"] = new[] { "[Report]", "[Count]", "[Organization]" },
        ["ChangeO365ServicePlansLetter"] = new[] { "[Report]", "[Count]", "[Organization]" },
        ["ChangeOffice365Licenses"] = new[] { "[Report]", "[Count]", "[Organization]" },
        ["FaultSetFolderPermissionsLetter"] = new[] { "[Report]", "[Count]", "[Folder]" },
        ["ImplementDisableUserOptionsLetter"] = new[] { "[Report]", "[Count]", "[Organization]", "[User]", "[Ticket]", "[Reason]" },
        ["EnableMailboxArchiveCompleteLetter"] = new[] { "[Report]", "[Count]", "[Organization]" },
        ["SetLocationForMultipleUsersCompleteLetter"] = new[] { "[Report]", "[Count]", "[Organization]", "[Location]" },
        ["SyncUsersWithO365Letter"] = new[] { "[Report]", "[Count]", "[Organization]" },
        ["DeleteAccountSuccessMessage"] = new[] { "[Report]", "[Count]", "[Organization]", "[DisplayName]", "[UserPrincipalName]", "[AccountName]" },
        ["DeleteAccountFailMessage"] = new[] { "[Report]", "[Count]", "[Organization]", "[DisplayName]", "[UserPrincipalName]", "[AccountName]", "[Error]" },
        ["CreateUserSuccessLetter"] = new[] { "[Report]", "[Count]", "[Organization]", "[DisplayName]", "[UserPrincipalName]", "[AccountName]" },
        ["CreateUserFinishedWithErrorsLetter"] = new[] { "[Report]", "[Count]", "[Organization]", "[DisplayName]", "[UserPrincipalName]", "[AccountName]" },
        ["DeleteMailboxSuccessMessage"] = new[] { "[Report]", "[Count]", "[Organization]", "[DisplayName]", "[Email]" },
        ["DeleteMailboxFailMessage"] = new[] { "[Report]", "[Count]", "[Organization]", "[DisplayName]", "[Email]", "[Error]" },
        // The automation integration's user requests: queued (to the policy's authorizers), decided (to them) and the outcome (to the submitter).
        ["AutomationActiveUserRequestNotificationLetter"] = new[] { "[Organization]", "[RequestId]", "[Type]", "[Status]", "[SubmittedBy]", "[ProcessedBy]", "[RejectionReason]" },
        ["AutomationActiveUserRequestDecisionNotificationLetter"] = new[] { "[Organization]", "[RequestId]", "[Type]", "[Status]", "[SubmittedBy]", "[ProcessedBy]", "[RejectionReason]" },
        ["AutomationActiveUserRequestOutcomeNotificationLetter"] = new[] { "[Organization]", "[RequestId]", "[Type]", "[Status]", "[SubmittedBy]", "[ProcessedBy]", "[RejectionReason]" },
    };

    private static readonly Regex Variable = new(@"\[([A-Za-z][A-Za-z0-9_.]*)\]", RegexOptions.Compiled);

    /// <summary>A letter as it goes out: its subject, body and whether that is HTML, its sender (null: the SMTP settings' own) and priority.</summary>
    public sealed record Letter(string Subject, string Body, bool IsHtml, string? From, MailPriority Priority = MailPriority.Normal);

    /// <summary>The owner of the space that holds the item (an organization, a virtual machine, ...); 0 when there is none.</summary>
    public static int ItemOwner(EnterpriseServerContext db, int itemId) =>
        db.ServiceItems.Where(i => i.ItemID == itemId).Join(db.Packages, i => i.PackageID, p => (int?)p.PackageID, (i, p) => p.UserID).FirstOrDefault();

    /// <summary>Each part of the template from the first account of the chain that sets it.</summary>
    public static Dictionary<string, string> EffectiveParts(EnterpriseServerContext db, IReadOnlyCollection<int> chain, string name)
    {
        var ids = chain.ToList();
        var rows = db.UserSettings.Where(s => s.SettingsName == name && ids.Contains(s.UserID) && Parts.Contains(s.PropertyName))
            .Select(s => new { s.UserID, s.PropertyName, s.PropertyValue }).ToList();
        var parts = new Dictionary<string, string>();
        foreach (var userId in ids)
        {
            foreach (var row in rows.Where(r => r.UserID == userId))
                parts.TryAdd(row.PropertyName, row.PropertyValue);
        }
        return parts;
    }

    /// <summary>
    /// The letter of the template <paramref name="templateName"/> as the owner chain of <paramref name="userId"/> sets it,
    /// its [Name] variables filled from <paramref name="values"/> as given (an HTML body takes them as they are: the caller
    /// encodes them); where the template sets no subject or no body, the letter's own (<paramref name="subject"/>,
    /// <paramref name="body"/>, <paramref name="isHtml"/>). <paramref name="htmlMail"/> false takes the text body where
    /// the template has one.
    /// </summary>
    public static Letter Compose(EnterpriseServerContext db, int userId, string templateName, IDictionary<string, string?>? values,
        string subject, string body, bool isHtml, bool htmlMail = true)
    {
        var chain = UserSettingsStore.OwnerChain(db, userId);
        var parts = string.IsNullOrWhiteSpace(templateName) ? new Dictionary<string, string>() : EffectiveParts(db, chain, templateName);
        var all = new Dictionary<string, string?>(values ?? new Dictionary<string, string?>(), StringComparer.OrdinalIgnoreCase);
        string Fill(string text) => Variable.Replace(text, m => all.TryGetValue(m.Groups[1].Value, out var v) ? v ?? "" : m.Value);

        var html = parts.GetValueOrDefault(HtmlBody);
        var text = parts.GetValueOrDefault(TextBody);
        var from = parts.GetValueOrDefault(From);
        Enum.TryParse(parts.GetValueOrDefault(Priority), out MailPriority priority);
        var letterSubject = parts.TryGetValue(Subject, out var own) && !string.IsNullOrWhiteSpace(own) ? Fill(own) : subject;
        if (!string.IsNullOrWhiteSpace(html) && (htmlMail || string.IsNullOrWhiteSpace(text)))
            return new Letter(letterSubject, WithCssAndFooter(db, chain, Fill(html), all), true, from, priority);
        if (!string.IsNullOrWhiteSpace(text))
            return new Letter(letterSubject, WithTextFooter(db, chain, Fill(text), all), false, from, priority);
        return new Letter(letterSubject, body, isHtml, from, priority);
    }

    /// <summary>Sends the letter that <see cref="Compose"/> makes to <paramref name="to"/>; the SMTP result (0 sent, below 0 refused).</summary>
    public static int Send(EnterpriseServerContext db, ISystemController systemController, int userId, string templateName, string to,
        IDictionary<string, string?>? values, string subject, string body, bool isHtml, EmailAttachment[]? attachments = null, bool htmlMail = true)
    {
        var letter = Compose(db, userId, templateName, values, subject, body, isHtml, htmlMail);
        return systemController.SendMail(letter.From!, to, letter.Subject, letter.Body, letter.IsHtml, attachments!, letter.Priority);
    }

    /// <summary>The global CSS in the letter's head (else before it), the global footer before its body's end (else after it).</summary>
    private static string WithCssAndFooter(EnterpriseServerContext db, List<int> chain, string html, IDictionary<string, string?> values)
    {
        var footer = FooterPart(db, chain, HtmlBody, values);
        if (!string.IsNullOrWhiteSpace(footer))
        {
            var end = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
            html = end < 0 ? html + footer : html.Insert(end, footer);
        }
        var css = chain.Select(id => UserSettingsStore.ReadOwn(db, id, GlobalCss)?["CSS"]).FirstOrDefault(c => !string.IsNullOrWhiteSpace(c));
        if (!string.IsNullOrWhiteSpace(css))
        {
            var style = $"<style type=\"text/css\">{css}</style>";
            var head = Regex.Match(html, @"<head[^>]*>", RegexOptions.IgnoreCase);
            html = head.Success ? html.Insert(head.Index + head.Length, style) : style + html;
        }
        return html;
    }

    private static string WithTextFooter(EnterpriseServerContext db, List<int> chain, string text, IDictionary<string, string?> values)
    {
        var footer = FooterPart(db, chain, TextBody, values);
        return string.IsNullOrWhiteSpace(footer) ? text : text + Environment.NewLine + Environment.NewLine + footer;
    }

    /// <summary>The footer's part, its [Name] variables and the #Name# fields of the branding policy's address filled.</summary>
    private static string? FooterPart(EnterpriseServerContext db, List<int> chain, string part, IDictionary<string, string?> values)
    {
        var footer = EffectiveParts(db, chain, GlobalFooter).GetValueOrDefault(part);
        if (string.IsNullOrWhiteSpace(footer))
            return null;
        footer = Variable.Replace(footer, m => values.TryGetValue(m.Groups[1].Value, out var v) ? v ?? "" : m.Value);
        var branding = UserSettingsStore.Load(db, chain[0], UserSettings.BRANDING_POLICY);
        var fields = new (string Field, string Setting)[]
        {
            ("CompanyName", UserSettings.BRANDING_POLICY_COMPANY_NAME), ("Address1", UserSettings.BRANDING_POLICY_ADDRESS_1),
            ("Address2", UserSettings.BRANDING_POLICY_ADDRESS_2), ("City", UserSettings.BRANDING_POLICY_CITY),
            ("State", UserSettings.BRANDING_POLICY_STATE), ("Zipcode", UserSettings.BRANDING_POLICY_ZIPCODE),
            ("Country", UserSettings.BRANDING_POLICY_COUNTRY), ("Phone", UserSettings.BRANDING_POLICY_PHONE),
            ("Fax", UserSettings.BRANDING_POLICY_FAX), ("LogoUrl", UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA),
        };
        foreach (var (field, setting) in fields)
            footer = footer.Replace($"#{field}#", branding[setting] ?? "", StringComparison.OrdinalIgnoreCase);
        return footer;
    }
}
