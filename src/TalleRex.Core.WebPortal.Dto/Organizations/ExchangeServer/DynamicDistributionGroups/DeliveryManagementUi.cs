/*
 * Holds one form's worth of dynamic distribution group settings as a plain data carrier with no
 * behaviour: sender accept and reject lists, quotas, retention, password and filter options. Every
 * value is passed through as set, with no defaults or checks.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// Sender restrictions for a group, in the same accept and reject pattern used for public folders.
/// </summary>
public class DeliveryManagementUi
{
    public Guid Id { get; set; }
    public bool RequireSenderAuthenticationEnabled { get; set; }
    /// <summary>
    /// Both account arrays have no initializer, so they are null until assigned, not empty.
    /// </summary>
    public ExchangeAccountUi[] AcceptAccounts { get; set; }
    public ExchangeAccountUi[] RejectAccounts { get; set; }
    /// <summary>
    /// Quota, size and retention values are strings, so nothing here parses them or checks their
    /// range.
    /// </summary>
    public string ProhibitSendReceiveQuota { get; set; }
    public string IssueWarningQuotaUnlimited { get; set; }
    public string ProhibitSendReceiveQuotaUnlimited { get; set; }
    public string ProhibitSendQuotaUnlimited { get; set; }
    public string RetainDeletedItemsFor { get; set; }
    public bool UseDatabaseRetentionDefaults { get; set; }
    public string setPassword { get; set; }
    public string sendNotificationToUser { get; set; }
    public string password { get; set; }
    public string useExistingPassword { get; set; }
    public string filterTypeExternalRecipients { get; set; }
    public string filterTypeEnterpriseRecipients { get; set; }
    public string MaxSendSize { get; set; }
    public string MaxReceiveSize { get; set; }
    public bool HiddenFromAddressListEnabled { get; set; }
    public string WindowsEmailAddress { get; set; }
    public string ExchangeModeTexts { get; set; }
    public string ExchangeDynamicDistributionGroup { get; set; }
    public string ExchangeDetailsTexts { get; set; }
    public string Status { get; set; }
    public string DefaultPublicFolderMailbox { get; set; }
    /// <summary>
    /// The class does not check that this string id agrees with the Guid Id.
    /// </summary>
    public string ExchangeDynamicDistributionGroupId { get; set; }
    public string Item { get; set; }
    public string IssueWarningQuota { get; set; }
    public string ProhibitSendQuota { get; set; }
}
