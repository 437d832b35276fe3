#nullable enable
namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReport? ToEmailSecurityRecipientProtectionReport(
        global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.EmailSecurityRecipientProtectionReportUi? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReport();
        target.Domain = source.Domain;
        target.Recipient = source.Recipient;
        target.Destination = source.Destination;
        target.Frequency = ToEmailSecurityRecipientProtectionReportFrequencyEnum(source.Frequency);
        target.LanguageCode = source.LanguageCode;
        target.IncludeExtraSpamTable = source.IncludeExtraSpamTable;
        target.ReportFormat = source.ReportFormat;
        target.ReportTemplate = source.ReportTemplate;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.EOMailboxRow? ToEOMailboxRow(
        this global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.EOMailboxRow();
        target.AccountId = source.AccountId;
        target.OrganizationLocationId = IntOrDefault(source.OrganizationLocationId);
        target.DisplayName = source.DisplayName;
        target.UserPrincipalName = source.UserPrincipalName;
        target.PrimaryEmailAddress = source.PrimaryEmailAddress;
        target.ArchiveEnabled = source.ArchiveEnabled;
        target.ForwardingEnabled = source.ForwardingEnabled;
        target.EmailSecurityEnabled = source.EmailSecurityEnabled;
        target.LitigationHoldEnabled = source.LitigationHoldEnabled;
        target.DailyJournalEmailEnabled = source.DailyJournalEmailEnabled;
        target.AccountStatus = (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountStatusUi)source.AccountStatus;
        target.IsO365Account = source.IsO365Account;
        target.IsO365PasswordSynced = source.IsO365PasswordSynced;
        target.O365WrongAccount = source.O365WrongAccount;
        target.LevelId = source.LevelId;
        target.TypeDetails = (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineRecipientTypeDetails)source.TypeDetails;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeMailboxPlanUi? ToExchangeMailboxPlanUi(
        this global::TalleRex.Providers.Base.HostedSolution.ExchangeMailboxPlan? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeMailboxPlanUi();
        target.ItemId = source.ItemId;
        target.MailboxPlanId = source.MailboxPlanId;
        target.MailboxPlan = source.MailboxPlan;
        target.MailboxPlanType = source.MailboxPlanType;
        target.MailboxSizeMB = source.MailboxSizeMB;
        target.IsDefault = source.IsDefault;
        target.MaxRecipients = source.MaxRecipients;
        target.MaxSendMessageSizeKB = source.MaxSendMessageSizeKB;
        target.MaxReceiveMessageSizeKB = source.MaxReceiveMessageSizeKB;
        target.EnablePOP = source.EnablePOP;
        target.EnableIMAP = source.EnableIMAP;
        target.EnableOWA = source.EnableOWA;
        target.EnableMAPI = source.EnableMAPI;
        target.EnableActiveSync = source.EnableActiveSync;
        // A percentage saved empty is kept as 0 (IntOrDefault on the way in); it is empty again here, as the editor (1 to 100) takes it.
        target.IssueWarningPct = source.IssueWarningPct == 0 ? null : source.IssueWarningPct;
        target.ProhibitSendPct = source.ProhibitSendPct == 0 ? null : source.ProhibitSendPct;
        target.ProhibitSendReceivePct = source.ProhibitSendReceivePct == 0 ? null : source.ProhibitSendReceivePct;
        target.KeepDeletedItemsDays = source.KeepDeletedItemsDays;
        target.HideFromAddressBook = source.HideFromAddressBook;
        target.AllowLitigationHold = source.AllowLitigationHold;
        target.RecoverableItemsWarningPct = source.RecoverableItemsWarningPct == 0 ? null : source.RecoverableItemsWarningPct;
        target.RecoverableItemsSpace = source.RecoverableItemsSpace;
        target.LitigationHoldUrl = source.LitigationHoldUrl;
        target.LitigationHoldMsg = source.LitigationHoldMsg;
        target.Archiving = source.Archiving;
        target.EnableArchiving = source.EnableArchiving;
        target.ArchiveSizeMB = source.ArchiveSizeMB;
        target.ArchiveWarningPct = source.ArchiveWarningPct;
        target.WSPUniqueName = source.WSPUniqueName;
        target.LitigationHoldDuration = source.LitigationHoldDuration;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Providers.Base.HostedSolution.ExchangeMailboxPlan? ToExchangeMailboxPlan(
        this global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeMailboxPlanUi? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Providers.Base.HostedSolution.ExchangeMailboxPlan();
        target.ItemId = source.ItemId;
        target.MailboxPlanId = source.MailboxPlanId;
        target.MailboxPlan = source.MailboxPlan;
        target.MailboxPlanType = source.MailboxPlanType;
        target.MailboxSizeMB = source.MailboxSizeMB;
        target.IsDefault = source.IsDefault;
        target.MaxRecipients = source.MaxRecipients;
        target.MaxSendMessageSizeKB = source.MaxSendMessageSizeKB;
        target.MaxReceiveMessageSizeKB = source.MaxReceiveMessageSizeKB;
        target.EnablePOP = source.EnablePOP;
        target.EnableIMAP = source.EnableIMAP;
        target.EnableOWA = source.EnableOWA;
        target.EnableMAPI = source.EnableMAPI;
        target.EnableActiveSync = source.EnableActiveSync;
        target.IssueWarningPct = IntOrDefault(source.IssueWarningPct);
        target.ProhibitSendPct = IntOrDefault(source.ProhibitSendPct);
        target.ProhibitSendReceivePct = IntOrDefault(
            source.ProhibitSendReceivePct
        );
        target.KeepDeletedItemsDays = IntOrDefault(
            source.KeepDeletedItemsDays
        );
        target.HideFromAddressBook = source.HideFromAddressBook;
        target.AllowLitigationHold = source.AllowLitigationHold;
        target.RecoverableItemsWarningPct = IntOrDefault(
            source.RecoverableItemsWarningPct
        );
        target.RecoverableItemsSpace = source.RecoverableItemsSpace;
        target.LitigationHoldUrl = source.LitigationHoldUrl;
        target.LitigationHoldMsg = source.LitigationHoldMsg;
        target.Archiving = source.Archiving;
        target.EnableArchiving = source.EnableArchiving;
        target.ArchiveSizeMB = source.ArchiveSizeMB;
        target.ArchiveWarningPct = IntOrDefault(
            source.ArchiveWarningPct
        );
        target.LitigationHoldDuration = source.LitigationHoldDuration;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EODistributionGroupRow? ToEODistributionGroupRow(
        global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupTableItem? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EODistributionGroupRow();
        target.Name = source.Name;
        target.DisplayName = source.DisplayName;
        target.Alias = source.Alias;
        target.EmailAddress = source.EmailAddress;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType ToExchangeAccountType(
        global::TalleRex.Providers.Base.HostedSolution.ExchangeAccountType source
    )
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType)source;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Providers.Base.HostedSolution.ExchangeAccountType ToExchangeAccountType(
        global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType source
    )
    {
        return (global::TalleRex.Providers.Base.HostedSolution.ExchangeAccountType)source;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling.JournalingEmailRuleUi? ToJournalingEmailRuleUi(
        global::TalleRex.Providers.Base.HostedSolution.Journaling.JournalingEmailRule? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling.JournalingEmailRuleUi();
        target.Scope = ToJournalingRuleScopeUi(source.Scope);
        target.AccountsCount = source.AccountsCount;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling.JournalingRuleScopeUi ToJournalingRuleScopeUi(
        this global::TalleRex.Providers.Base.HostedSolution.Journaling.JournalingRuleScope source
    )
    {
        return (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling.JournalingRuleScopeUi)source;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.EODistributionGroupRow? ToMailboxEODistributionGroupRow(
        global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupTableItem? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.EODistributionGroupRow();
        target.Name = source.Name;
        target.DisplayName = source.DisplayName;
        target.Alias = source.Alias;
        target.EmailAddress = source.EmailAddress;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailBoxFeaturesUi? ToExchangeOnlineMailBoxFeaturesUi(
        this global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailoboxFeatures? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailBoxFeaturesUi();
        target.HideFromAddressBook = source.HideFromAdressBook;
        target.RoleAssignmentPolicies = AsAutoMapper695(source.RoleAssignmentPolicies);
        target.RetentionPolicies = AsAutoMapper695(source.RetentionPolicies);
        target.AddressBookPolices = AsAutoMapper695(source.AddressBookPolices);
        target.UmMailboxPolicies = AsAutoMapper616(source.UmMailboxPolicies);
        target.CurrentRoleAssignmentPolicy = source.CurrentRoleAssignmentPolicy;
        target.CurrentAddressBookPolicy = source.CurrentAddressBookPolicy;
        target.CurrentRetentionPolicy = source.CurrentRetentionPolicy;
        target.PrevRetentionPolicy = source.PrevRetentionPolicy;
        target.CurrentUmMailboxPolicy = source.CurrentUmMailboxPolicy;
        target.PhoneNumber = source.PhoneNumber;
        target.SipResourceIdentifier = source.SipResourceIdentifier;
        target.OwaEnabled = source.OwaEnabled;
        target.ImapEnabled = source.ImapEnabled;
        target.PopEnabled = source.PopEnabled;
        target.MapiEnabled = source.MapiEnabled;
        target.LitigationHold = source.LitigationHold;
        target.MessageCopyForSentAsEnabled = source.MessageCopyForSentAsEnabled;
        target.MessageCopyForSendOnBehalfEnabled = source.MessageCopyForSendOnBehalfEnabled;
        target.ArchiveEnabled = source.ArchiveEnabled;
        target.AutoExpandingArchiveEnabled = source.AutoExpandingArchiveEnabled;
        target.LitigationHoldAvailable = source.LitigationHoldAvailable;
        target.ActiveSyncEnabled = source.ActiveSyncEnabled;
        target.OWAforDevicesEnabled = source.OWAforDevicesEnabled;
        target.StopwatchLog = source.StopwatchLog;
        target.ExchangeGuid = source.ExchangeGuid;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailoboxFeatures? ToExchangeOnlineMailoboxFeatures(
        this global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailBoxFeaturesUi? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailoboxFeatures();
        target.ActiveSyncEnabled = source.ActiveSyncEnabled;
        target.AddressBookPolices = AsAutoMapper721(source.AddressBookPolices);
        target.ArchiveEnabled = source.ArchiveEnabled;
        target.AutoExpandingArchiveEnabled = source.AutoExpandingArchiveEnabled;
        target.CurrentAddressBookPolicy = source.CurrentAddressBookPolicy;
        target.CurrentRetentionPolicy = source.CurrentRetentionPolicy;
        target.PrevRetentionPolicy = source.PrevRetentionPolicy;
        target.CurrentRoleAssignmentPolicy = source.CurrentRoleAssignmentPolicy;
        target.CurrentUmMailboxPolicy = source.CurrentUmMailboxPolicy;
        target.ImapEnabled = source.ImapEnabled;
        target.LitigationHold = source.LitigationHold;
        target.LitigationHoldAvailable = source.LitigationHoldAvailable;
        target.MapiEnabled = source.MapiEnabled;
        target.OwaEnabled = source.OwaEnabled;
        target.OWAforDevicesEnabled = source.OWAforDevicesEnabled;
        target.PhoneNumber = source.PhoneNumber;
        target.PopEnabled = source.PopEnabled;
        target.RetentionPolicies = AsAutoMapper721(source.RetentionPolicies);
        target.RoleAssignmentPolicies = AsAutoMapper721(source.RoleAssignmentPolicies);
        target.SipResourceIdentifier = source.SipResourceIdentifier;
        target.UmMailboxPolicies = AsAutoMapper42(source.UmMailboxPolicies);
        target.HideFromAdressBook = source.HideFromAddressBook;
        target.MessageCopyForSentAsEnabled = source.MessageCopyForSentAsEnabled;
        target.MessageCopyForSendOnBehalfEnabled = source.MessageCopyForSendOnBehalfEnabled;
        target.StopwatchLog = source.StopwatchLog;
        target.ExchangeGuid = source.ExchangeGuid;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineUmMailboxPolicyUi? ToExchangeOnlineUmMailboxPolicyUi(
        global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmMailboxPolicy? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineUmMailboxPolicyUi();
        target.Id = source.Id;
        target.UmDialPlan = ToExchangeOnlineUmDialPlanUi(source.UmDialPlan);
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineUmDialPlanUi? ToExchangeOnlineUmDialPlanUi(
        global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmDialPlan? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineUmDialPlanUi();
        target.Name = source.Name;
        target.Digits = source.Digits;
        target.SipResourceIdentifierRequired = source.SipResourceIdentifierRequired;
        target.UriType = (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineUmDialPlanUriTypesUi)(source.UriType);
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxOrganizationUi? ToExchangeOnlineMailboxOrganizationUi(
        this global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxOrganization? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxOrganizationUi();
        target.Title = source.Title;
        target.Department = source.Department;
        target.Company = source.Company;
        target.DirectReports = source.DirectReports;
        target.Manager = source.Manager;
        target.ManagerCandidates = AsAutoMapper609(source.ManagerCandidates);
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxTableItemUi? ToExchangeOnlineMailboxTableItemUi(
        global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxTableItemUi();
        target.Identity = source.Identity;
        target.Name = source.Name;
        target.DisplayName = source.DisplayName;
        target.PrimaryEmailAddress = source.PrimaryEmailAddress;
        target.AccountType = ToExchangeAccountType(source.AccountType);
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxOrganizationUpdate? ToExchangeOnlineMailboxOrganizationUpdate(
        this global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxOrganizationUi? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxOrganizationUpdate();
        target.Company = source.Company;
        target.Department = source.Department;
        target.Title = source.Title;
        target.Manager = source.Manager;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxMailFlowUi? ToExchangeOnlineMailboxMailFlowUi(
        this global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMailFlow? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxMailFlowUi();
        target.ForwardingAddress = source.ForwardingAddress;
        target.ForwardingSmtpAddress = source.ForwardingSmtpAddress;
        target.DeliverToMailboxAndForward = source.DeliverToMailboxAndForward;
        target.RequireSenderAuthenticationEnabled = ((global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailFlow)source).RequireSenderAuthenticationEnabled;
        target.AcceptAccounts = AsAutoMapper594(((global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailFlow)source).AcceptAccounts);
        target.RejectAccounts = AsAutoMapper594(((global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailFlow)source).RejectAccounts);
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMailFlow? ToExchangeOnlineMailboxMailFlow(
        this global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxMailFlowUi? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMailFlow();
        target.ForwardingAddress = source.ForwardingAddress;
        target.ForwardingSmtpAddress = source.ForwardingSmtpAddress;
        target.DeliverToMailboxAndForward = source.DeliverToMailboxAndForward;
        ((global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailFlow)target).RequireSenderAuthenticationEnabled = source.RequireSenderAuthenticationEnabled;
        ((global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailFlow)target).AcceptAccounts = AsAutoMapper40(source.AcceptAccounts);
        ((global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailFlow)target).RejectAccounts = AsAutoMapper40(source.RejectAccounts);
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineAccountUi? ToExchangeOnlineAccountUi(
        global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineAccountUi();
        target.Id = source.Id;
        target.PrimaryEmailAddress = source.PrimaryEmailAddress;
        target.DisplayName = source.DisplayName;
        target.Type = ToExchangeOnlineRecipientTypeUi(source.Type);
        target.SelectorGroupType = AsAutoMapper255(source.SelectorGroupType);
        if (source.PublicFolderPermission is not null)
            target.PublicFolderPermission = MapToPublicFolderPermissionType(source.PublicFolderPermission);
        else
            target.PublicFolderPermission = default;
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount? ToExchangeOnlineAccount(
        global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineAccountUi? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount();
        target.Id = source.Id;
        target.DisplayName = source.DisplayName;
        target.PrimaryEmailAddress = source.PrimaryEmailAddress;
        target.Type = ToExchangeOnlineRecipientType(source.Type);
        if (source.PublicFolderPermission.HasValue)
            target.PublicFolderPermission = MapToString(source.PublicFolderPermission.Value);
        else
            target.PublicFolderPermission = default;
        target.SelectorGroupType = ToExchangeOnlineAccountSelectorGroupType(source.SelectorGroupType);
        return target;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    private static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxDelegationUi? ToExchangeOnlineMailboxDelegationUiCore(
        global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxDelegation? source
    )
    {
        if (source == null)
            return null;

        var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxDelegationUi();
        target.Mailboxes = AsAutoMapper608(source.Mailboxes);
        target.SendOnBehalfUsers = AsAutoMapper606(source.SendOnBehalfUsers);
        target.Warnings = AsAutoMapper695(source.Warnings);
        return target;
    }
}
