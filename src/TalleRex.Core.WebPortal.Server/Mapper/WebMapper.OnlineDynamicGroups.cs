using System.CodeDom.Compiler;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using ExchangeOnlineRecipientTypeDetails = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineRecipientTypeDetails;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineDynamicDistributionGroup? ToExchangeOnlineDynamicDistributionGroup(ExchangeOnlineDynamicDistributionGroupUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDynamicDistributionGroup = new ExchangeOnlineDynamicDistributionGroup();
        exchangeOnlineDynamicDistributionGroup.Id = GuidOrDefault(source.Id);
        exchangeOnlineDynamicDistributionGroup.Identity = source.Identity;
        exchangeOnlineDynamicDistributionGroup.Name = source.Name;
        exchangeOnlineDynamicDistributionGroup.DisplayName = source.DisplayName;
        exchangeOnlineDynamicDistributionGroup.Alias = source.Alias;
        exchangeOnlineDynamicDistributionGroup.PrimaryEmailAddress = source.PrimaryEmailAddress;
        exchangeOnlineDynamicDistributionGroup.Notes = source.Notes;
        exchangeOnlineDynamicDistributionGroup.IncludedRecipients = source.IncludedRecipients;
        exchangeOnlineDynamicDistributionGroup.ManagedBy = source.ManagedBy;
        exchangeOnlineDynamicDistributionGroup.HiddenFromAddressListsEnabled = source.HiddenFromAddressListsEnabled;
        exchangeOnlineDynamicDistributionGroup.ConditionalStateOrProvince = source.ConditionalStateOrProvince;
        exchangeOnlineDynamicDistributionGroup.ConditionalCompany = source.ConditionalCompany;
        exchangeOnlineDynamicDistributionGroup.ConditionalDepartment = source.ConditionalDepartment;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute1 = source.ConditionalCustomAttribute1;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute2 = source.ConditionalCustomAttribute2;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute3 = source.ConditionalCustomAttribute3;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute4 = source.ConditionalCustomAttribute4;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute5 = source.ConditionalCustomAttribute5;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute6 = source.ConditionalCustomAttribute6;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute7 = source.ConditionalCustomAttribute7;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute8 = source.ConditionalCustomAttribute8;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute9 = source.ConditionalCustomAttribute9;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute10 = source.ConditionalCustomAttribute10;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute11 = source.ConditionalCustomAttribute11;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute12 = source.ConditionalCustomAttribute12;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute13 = source.ConditionalCustomAttribute13;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute14 = source.ConditionalCustomAttribute14;
        exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute15 = source.ConditionalCustomAttribute15;
        return exchangeOnlineDynamicDistributionGroup;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineDeliveryManagementUi? ToExchangeOnlineDeliveryManagementUi(ExchangeOnlineDynamicDistributionGroupDeliveryManagement? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDeliveryManagementUi = new ExchangeOnlineDeliveryManagementUi();
        exchangeOnlineDeliveryManagementUi.Id = source.Id;
        exchangeOnlineDeliveryManagementUi.RequireSenderAuthenticationEnabled = source.RequireSenderAuthenticationEnabled;
        exchangeOnlineDeliveryManagementUi.AcceptAccounts = AsAutoMapper593(source.AcceptAccounts);
        exchangeOnlineDeliveryManagementUi.RejectAccounts = AsAutoMapper593(source.RejectAccounts);
        return exchangeOnlineDeliveryManagementUi;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineDynamicDistributionGroupDeliveryManagement? ToExchangeOnlineDynamicDistributionGroupDeliveryManagement(ExchangeOnlineDeliveryManagementUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDynamicDistributionGroupDeliveryManagement = new ExchangeOnlineDynamicDistributionGroupDeliveryManagement();
        exchangeOnlineDynamicDistributionGroupDeliveryManagement.Id = source.Id;
        exchangeOnlineDynamicDistributionGroupDeliveryManagement.RequireSenderAuthenticationEnabled = source.RequireSenderAuthenticationEnabled;
        exchangeOnlineDynamicDistributionGroupDeliveryManagement.AcceptAccounts = AsAutoMapper36(source.AcceptAccounts);
        exchangeOnlineDynamicDistributionGroupDeliveryManagement.RejectAccounts = AsAutoMapper36(source.RejectAccounts);
        return exchangeOnlineDynamicDistributionGroupDeliveryManagement;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineTransportModerationNotificationFlagsUi ToExchangeOnlineTransportModerationNotificationFlagsUi(ExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags source)
    {
        return (ExchangeOnlineTransportModerationNotificationFlagsUi)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags ToExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags(ExchangeOnlineTransportModerationNotificationFlagsUi source)
    {
        return (ExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineMessageApprovalUi? ToExchangeOnlineMessageApprovalUi(ExchangeOnlineDynamicDistributionGroupMessageApproval? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineMessageApprovalUi = new ExchangeOnlineMessageApprovalUi();
        exchangeOnlineMessageApprovalUi.Id = source.Id;
        exchangeOnlineMessageApprovalUi.ModerationEnabled = source.ModerationEnabled;
        exchangeOnlineMessageApprovalUi.DisplayName = source.DisplayName;
        exchangeOnlineMessageApprovalUi.ModeratedBy = AsAutoMapper593(source.ModeratedBy);
        exchangeOnlineMessageApprovalUi.BypassModerationFromSendersOrMembers = AsAutoMapper593(source.BypassModerationFromSendersOrMembers);
        exchangeOnlineMessageApprovalUi.SendModerationNotifications = ToExchangeOnlineTransportModerationNotificationFlagsUi(source.SendModerationNotifications);
        return exchangeOnlineMessageApprovalUi;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineDynamicDistributionGroupMessageApproval? ToExchangeOnlineDynamicDistributionGroupMessageApproval(ExchangeOnlineMessageApprovalUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDynamicDistributionGroupMessageApproval = new ExchangeOnlineDynamicDistributionGroupMessageApproval();
        exchangeOnlineDynamicDistributionGroupMessageApproval.Id = source.Id;
        exchangeOnlineDynamicDistributionGroupMessageApproval.DisplayName = source.DisplayName;
        exchangeOnlineDynamicDistributionGroupMessageApproval.ModerationEnabled = source.ModerationEnabled;
        exchangeOnlineDynamicDistributionGroupMessageApproval.ModeratedBy = AsAutoMapper36(source.ModeratedBy);
        exchangeOnlineDynamicDistributionGroupMessageApproval.BypassModerationFromSendersOrMembers = AsAutoMapper36(source.BypassModerationFromSendersOrMembers);
        exchangeOnlineDynamicDistributionGroupMessageApproval.SendModerationNotifications = ToExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags(source.SendModerationNotifications);
        return exchangeOnlineDynamicDistributionGroupMessageApproval;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineEmailAddressUi? ToExchangeOnlineEmailAddressUi(ExchangeOnlineEmailAddress? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineEmailAddressUi = new ExchangeOnlineEmailAddressUi();
        exchangeOnlineEmailAddressUi.Identity = source.Identity;
        exchangeOnlineEmailAddressUi.EmailAddress = source.EmailAddress;
        exchangeOnlineEmailAddressUi.IsPrimary = source.IsPrimary;
        return exchangeOnlineEmailAddressUi;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineEmailAddress? ToExchangeOnlineEmailAddress(this ExchangeOnlineEmailAddressUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineEmailAddress = new ExchangeOnlineEmailAddress();
        exchangeOnlineEmailAddress.Identity = source.Identity;
        exchangeOnlineEmailAddress.EmailAddress = source.EmailAddress;
        exchangeOnlineEmailAddress.IsPrimary = source.IsPrimary;
        return exchangeOnlineEmailAddress;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineEmailOptionsUi? ToExchangeOnlineEmailOptionsUi(ExchangeOnlineDynamicDistributionGroupEmailOptions? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineEmailOptionsUi = new ExchangeOnlineEmailOptionsUi();
        exchangeOnlineEmailOptionsUi.Id = source.Id;
        exchangeOnlineEmailOptionsUi.EmailAddresses = AsAutoMapper602(source.EmailAddresses);
        return exchangeOnlineEmailOptionsUi;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineDynamicDistributionGroupEmailOptions? ToExchangeOnlineDynamicDistributionGroupEmailOptions(ExchangeOnlineEmailOptionsUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDynamicDistributionGroupEmailOptions = new ExchangeOnlineDynamicDistributionGroupEmailOptions();
        exchangeOnlineDynamicDistributionGroupEmailOptions.Id = source.Id;
        exchangeOnlineDynamicDistributionGroupEmailOptions.EmailAddresses = AsAutoMapper60(source.EmailAddresses);
        return exchangeOnlineDynamicDistributionGroupEmailOptions;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineMailboxMailTipsUi? ToExchangeOnlineMailboxMailTipsUi(ExchangeOnlineDynamicDistributionGroupMailTip? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineMailboxMailTipsUi = new ExchangeOnlineMailboxMailTipsUi();
        exchangeOnlineMailboxMailTipsUi.Id = source.Id;
        exchangeOnlineMailboxMailTipsUi.DisplayName = source.DisplayName;
        exchangeOnlineMailboxMailTipsUi.MailTips = source.MailTip;
        return exchangeOnlineMailboxMailTipsUi;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineDynamicDistributionGroupMailTip? ToExchangeOnlineDynamicDistributionGroupMailTip(ExchangeOnlineMailboxMailTipsUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDynamicDistributionGroupMailTip = new ExchangeOnlineDynamicDistributionGroupMailTip();
        exchangeOnlineDynamicDistributionGroupMailTip.Id = source.Id;
        exchangeOnlineDynamicDistributionGroupMailTip.DisplayName = source.DisplayName;
        exchangeOnlineDynamicDistributionGroupMailTip.MailTip = source.MailTips;
        return exchangeOnlineDynamicDistributionGroupMailTip;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineGroupDelegationUi? ToExchangeOnlineGroupDelegationUi(ExchangeOnlineDynamicDistributionGroupDelegation? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineGroupDelegationUi = new ExchangeOnlineGroupDelegationUi();
        exchangeOnlineGroupDelegationUi.Id = source.Id;
        exchangeOnlineGroupDelegationUi.SendAs = AsAutoMapper593(source.SendAs);
        exchangeOnlineGroupDelegationUi.SendOnBehalf = AsAutoMapper593(source.SendOnBehalf);
        return exchangeOnlineGroupDelegationUi;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineDynamicDistributionGroupDelegation? ToExchangeOnlineDynamicDistributionGroupDelegation(ExchangeOnlineGroupDelegationUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineDynamicDistributionGroupDelegation = new ExchangeOnlineDynamicDistributionGroupDelegation();
        exchangeOnlineDynamicDistributionGroupDelegation.Id = source.Id;
        exchangeOnlineDynamicDistributionGroupDelegation.SendAs = AsAutoMapper36(source.SendAs);
        exchangeOnlineDynamicDistributionGroupDelegation.SendOnBehalf = AsAutoMapper36(source.SendOnBehalf);
        return exchangeOnlineDynamicDistributionGroupDelegation;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static EOAccount? ToEOAccount(this ExchangeOnlineAccount? source)
    {
        if (source == null)
        {
            return null;
        }

        var eOAccount = new EOAccount();
        eOAccount.Id = source.Id;
        eOAccount.DisplayName = source.DisplayName;
        eOAccount.PrimaryEmailAddress = source.PrimaryEmailAddress;
        eOAccount.WindowsEmailAddress = source.WindowsEmailAddress;
        eOAccount.Type = ToEORecipientType(source.Type);
        eOAccount.TypeDetails = ToEORecipientTypeDetails(source.TypeDetails);
        eOAccount.EmailAddresses = AsAutoMapper603(source.EmailAddresses);
        eOAccount.PublicFolderPermission = source.PublicFolderPermission;
        eOAccount.SelectorGroupType = AsAutoMapper254(source.SelectorGroupType);
        return eOAccount;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineAccount? ToExchangeOnlineAccount(this EOAccount? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineAccount = new ExchangeOnlineAccount();
        exchangeOnlineAccount.Id = source.Id;
        exchangeOnlineAccount.DisplayName = source.DisplayName;
        exchangeOnlineAccount.PrimaryEmailAddress = source.PrimaryEmailAddress;
        exchangeOnlineAccount.WindowsEmailAddress = source.WindowsEmailAddress;
        exchangeOnlineAccount.Type = ToExchangeOnlineRecipientType(source.Type);
        exchangeOnlineAccount.TypeDetails = ToExchangeOnlineRecipientTypeDetails(source.TypeDetails);
        exchangeOnlineAccount.EmailAddresses = AsAutoMapper421(source.EmailAddresses);
        exchangeOnlineAccount.PublicFolderPermission = source.PublicFolderPermission;
        exchangeOnlineAccount.SelectorGroupType = ToExchangeOnlineAccountSelectorGroupType(source.SelectorGroupType);
        return exchangeOnlineAccount;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static EORecipientType ToEORecipientType(ExchangeOnlineRecipientType source)
    {
        return (EORecipientType)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineRecipientType ToExchangeOnlineRecipientType(EORecipientType source)
    {
        return (ExchangeOnlineRecipientType)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static EORecipientTypeDetails ToEORecipientTypeDetails(ExchangeOnlineRecipientTypeDetails source)
    {
        return (EORecipientTypeDetails)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineRecipientTypeDetails ToExchangeOnlineRecipientTypeDetails(EORecipientTypeDetails source)
    {
        return (ExchangeOnlineRecipientTypeDetails)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static EOAccountSelectorGroupType ToEOAccountSelectorGroupType(ExchangeOnlineAccountSelectorGroupType source)
    {
        return (EOAccountSelectorGroupType)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineAccountSelectorGroupType ToExchangeOnlineAccountSelectorGroupType(EOAccountSelectorGroupType source)
    {
        return (ExchangeOnlineAccountSelectorGroupType)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineRecipientTypeUi ToExchangeOnlineRecipientTypeUi(ExchangeOnlineRecipientType source)
    {
        return (ExchangeOnlineRecipientTypeUi)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineRecipientType ToExchangeOnlineRecipientType(ExchangeOnlineRecipientTypeUi source)
    {
        return (ExchangeOnlineRecipientType)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineAccountSelectorGroupTypeUi ToExchangeOnlineAccountSelectorGroupTypeUi(ExchangeOnlineAccountSelectorGroupType source)
    {
        return (ExchangeOnlineAccountSelectorGroupTypeUi)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public static ExchangeOnlineAccountSelectorGroupType ToExchangeOnlineAccountSelectorGroupType(ExchangeOnlineAccountSelectorGroupTypeUi source)
    {
        return (ExchangeOnlineAccountSelectorGroupType)source;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmMailboxPolicy? ToExchangeOnlineUmMailboxPolicy(ExchangeOnlineUmMailboxPolicyUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineUmMailboxPolicy = new TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmMailboxPolicy();
        exchangeOnlineUmMailboxPolicy.Id = source.Id;
        exchangeOnlineUmMailboxPolicy.UmDialPlan = source.UmDialPlan is not null ? MapToExchangeOnlineUmDialPlan(source.UmDialPlan) : null;
        return exchangeOnlineUmMailboxPolicy;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeTransportRuleMinMaxPriorityUi? ToExchangeTransportRuleMinMaxPriorityUi(this ExchangeTransportRuleMinMaxPriorityModel? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeTransportRuleMinMaxPriorityUi = new ExchangeTransportRuleMinMaxPriorityUi();
        exchangeTransportRuleMinMaxPriorityUi.MinPriority = source.MinPriority;
        exchangeTransportRuleMinMaxPriorityUi.MaxPriority = source.MaxPriority;
        exchangeTransportRuleMinMaxPriorityUi.TransportRulesCount = source.TransportRulesCount;
        return exchangeTransportRuleMinMaxPriorityUi;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeTransportRuleMinMaxPriorityModel? ToExchangeTransportRuleMinMaxPriorityModel(ExchangeTransportRuleMinMaxPriorityUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeTransportRuleMinMaxPriorityModel = new ExchangeTransportRuleMinMaxPriorityModel();
        exchangeTransportRuleMinMaxPriorityModel.MinPriority = source.MinPriority;
        exchangeTransportRuleMinMaxPriorityModel.MaxPriority = source.MaxPriority;
        exchangeTransportRuleMinMaxPriorityModel.TransportRulesCount = source.TransportRulesCount;
        return exchangeTransportRuleMinMaxPriorityModel;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineTransportRulePropertyParameter? ToExchangeOnlineTransportRulePropertyParameter(ExchangeOnlineTransportRulePropertyParameterUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineTransportRulePropertyParameter = new ExchangeOnlineTransportRulePropertyParameter();
        exchangeOnlineTransportRulePropertyParameter.Id = source.Id;
        exchangeOnlineTransportRulePropertyParameter.Name = source.Name;
        exchangeOnlineTransportRulePropertyParameter.Value = source.Value;
        return exchangeOnlineTransportRulePropertyParameter;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineTransportRulePropertyParameterUi? ToExchangeOnlineTransportRulePropertyParameterUi(ExchangeOnlineTransportRulePropertyParameter? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineTransportRulePropertyParameterUi = new ExchangeOnlineTransportRulePropertyParameterUi();
        exchangeOnlineTransportRulePropertyParameterUi.Id = source.Id;
        exchangeOnlineTransportRulePropertyParameterUi.Name = source.Name;
        exchangeOnlineTransportRulePropertyParameterUi.Value = source.Value;
        return exchangeOnlineTransportRulePropertyParameterUi;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineTransportSensitiveInfoParameter? ToExchangeOnlineTransportSensitiveInfoParameter(ExchangeOnlineTransportSensitiveInfoParameterUi? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineTransportSensitiveInfoParameter = new ExchangeOnlineTransportSensitiveInfoParameter();
        exchangeOnlineTransportSensitiveInfoParameter.Identity = source.Identity;
        exchangeOnlineTransportSensitiveInfoParameter.Name = source.Name;
        exchangeOnlineTransportSensitiveInfoParameter.MinCount = source.MinCount;
        exchangeOnlineTransportSensitiveInfoParameter.MaxCount = source.MaxCount;
        exchangeOnlineTransportSensitiveInfoParameter.MinConfidence = source.MinConfidence;
        exchangeOnlineTransportSensitiveInfoParameter.MaxConfidence = source.MaxConfidence;
        return exchangeOnlineTransportSensitiveInfoParameter;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: NotNullIfNotNull("source")]
    public static ExchangeOnlineTransportSensitiveInfoParameterUi? ToExchangeOnlineTransportSensitiveInfoParameterUi(ExchangeOnlineTransportSensitiveInfoParameter? source)
    {
        if (source == null)
        {
            return null;
        }

        var exchangeOnlineTransportSensitiveInfoParameterUi = new ExchangeOnlineTransportSensitiveInfoParameterUi();
        exchangeOnlineTransportSensitiveInfoParameterUi.Identity = source.Identity;
        exchangeOnlineTransportSensitiveInfoParameterUi.Name = source.Name;
        exchangeOnlineTransportSensitiveInfoParameterUi.MinCount = source.MinCount;
        exchangeOnlineTransportSensitiveInfoParameterUi.MaxCount = source.MaxCount;
        exchangeOnlineTransportSensitiveInfoParameterUi.MinConfidence = source.MinConfidence;
        exchangeOnlineTransportSensitiveInfoParameterUi.MaxConfidence = source.MaxConfidence;
        return exchangeOnlineTransportSensitiveInfoParameterUi;
    }
}
