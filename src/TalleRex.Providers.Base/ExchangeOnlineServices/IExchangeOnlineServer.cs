using System.Collections.Generic;
using TalleRex.Providers.Base.Common.Enums;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The Exchange Online provider (ExchangeOnlineService): mail filtering policies, connectors, journaling,
/// quarantine and message trace, dynamic distribution groups, mobile devices and mailbox usage.
/// Core.Server's MicrosoftOnlineServicesController reaches these members through a cast of its provider.
/// </summary>
public interface IExchangeOnlineServer
{
    bool AddMailboxPermissionFullAccess(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity, bool automapping);
    bool AddMailboxPermissionFullAccessWithAutomapping(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity);
    void CancelRemoteWipeRequest(ExchangeOnlineCredentials credentials, string id);
    string CreateAntiPhishPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy);
    string CreateHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineHostedContentFilterPolicy policy);
    void CreateJournalingRule(ExchangeOnlineCredentials credentials, ExchangeOnlineJournalingRule rule);
    string CreateMalwareFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy);
    string CreateSafeLinksPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy);
    string CreateSafeLinksRule(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule);
    void DisableSafeLinksRule(ExchangeOnlineCredentials credentials, string identity);
    void EnableSafeLinksRule(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineAntiPhishPolicy[] GetAntiPhishPolicies(ExchangeOnlineCredentials credentials, string? identity);
    List<ExchangeOnlineDataClassification> GetDataClassification(ExchangeOnlineCredentials credentials);
    ExchangeOnlineDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(ExchangeOnlineCredentials credentials, string identity);
    List<DynamicDistributionGroupRecipient> GetDynamicDistributionGroupRecipients(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineMailboxUsageLimitOnly GetExchangeOnlineMailboxUsageAndLimitOnly(ExchangeOnlineCredentials credentials, string mailboxName);
    ExchangeOnlineHostedContentFilterPolicy[] GetHostedContentFilterPolicies(ExchangeOnlineCredentials credentials, string? identity);
    ExchangeOnlineInboundConnector GetInboundConnector(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineInboundConnector[] GetInboundConnectorList(ExchangeOnlineCredentials credentials);
    ExchangeOnlineJournalingRule GetJournalingRule(ExchangeOnlineCredentials credentials, string identity);
    List<ExchangeOnlineJournalingRule> GetJournalingRules(ExchangeOnlineCredentials credentials);
    ExchangeOnlineMailboxStatistics GetMailboxStatistics(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailed(ExchangeOnlineCredentials credentials, string mailboxName, string? archiveDatabase, bool litigationHoldEnabled);
    ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailedV2(ExchangeOnlineCredentials credentials, ExchangeOnlineMailboxTableItem exchangeOnlineMailbox);
    string? GetMailboxTypeIfExists(string tenantId, string userPrincipalName);
    MailboxUsageDetail[] GetMailboxesUsageDetails(string tenantId);
    ExchangeOnlineMalwareFilterPolicy[] GetMalwareFilterPolicies(ExchangeOnlineCredentials credentials, string identity);
    List<ExchangeOnlineMessageTrace> GetMessageTrace(ExchangeOnlineCredentials credentials, GetMessageTraceRequest request);
    List<ExchangeOnlineMessageTraceDetail> GetMessageTraceDetail(ExchangeOnlineCredentials credentials, GetMessageTraceDetailRequest request);
    ExchangeOnlineMobileDevice GetMobileDevice(ExchangeOnlineCredentials credentials, string id);
    ExchangeOnlineMobileDevice[] GetMobileDevices(ExchangeOnlineCredentials credentials, string identity);
    List<ExchangeOnlineOMEConfiguration> GetOMEConfiguration(ExchangeOnlineCredentials credentials);
    ExchangeOnlineOutboundConnector GetOutboundConnector(ExchangeOnlineCredentials credentials, string identity);
    List<ExchangeOnlineOutboundConnector> GetOutboundConnectorList(ExchangeOnlineCredentials credentials);
    string GetQuarantineMessageHeader(ExchangeOnlineCredentials credentials, string identity, string recipientAddress);
    List<ExchangeOnlineQuarantineMessage> GetQuarantineMessages(ExchangeOnlineCredentials credentials, GetQuarantineMessagesRequest request);
    List<ExchangeOnlineRMSTemplate> GetRMSTemplate(ExchangeOnlineCredentials credentials);
    ExchangeOnlineSafeLinksPolicy[] GetSafeLinksPolicies(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineSafeLinksRule[] GetSafeLinksRules(ExchangeOnlineCredentials credentials, string identity);
    ExchangeOnlineTransportConfig GetTransportConfig(ExchangeOnlineCredentials credentials);
    bool IsMailboxPermissionFullAccessExist(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity);
    ExchangeOnlineQuarantineMessagePreview PreviewQuarantineMessage(ExchangeOnlineCredentials credentials, string identity, string recipientAddress);
    void RemoveAntiPhishPolicy(ExchangeOnlineCredentials credentials, string identity);
    void RemoveDevice(ExchangeOnlineCredentials credentials, string id);
    bool RemoveExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, string identity);
    void RemoveHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, string identity);
    void RemoveInboundConnector(ExchangeOnlineCredentials credentials, string identity);
    void RemoveJournalingRule(ExchangeOnlineCredentials credentials, string identity);
    void RemoveMalwareFilterPolicy(ExchangeOnlineCredentials credentials, string identity);
    void RemoveOutboundConnector(ExchangeOnlineCredentials credentials, string identity);
    void RemoveSafeLinksPolicy(ExchangeOnlineCredentials credentials, string identity);
    void RemoveSafeLinksRule(ExchangeOnlineCredentials credentials, string identity);
    List<ExchangeOnlineQuarantineMessage> SearchQuarantineMessages(ExchangeOnlineCredentials credentials, SearchQuarantineMessagesRequest request);
    void SetAlternateJournalingAddress(ExchangeOnlineCredentials credentials, ExchangeOnlineAccount account);
    void SetEnabledInboundConnector(ExchangeOnlineCredentials credentials, string identity, bool enabled);
    void SetInboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineInboundConnector connector);
    void SetMailboxSignature(string identity, string signatureHtml, string signatureText, ExchangeOnlineCredentials credentials);
    void SetOutboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineOutboundConnector connector);
    void UpdateAntiPhishPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy);
    void UpdateDistributionGroupMembers(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineAccount[] members, UpdateType updateType);
    bool UpdateDynamicDistributionGroupDelegation(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDelegation group);
    bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDeliveryManagement group);
    bool UpdateDynamicDistributionGroupEmailOptions(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupEmailOptions group);
    bool UpdateDynamicDistributionGroupMailTip(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMailTip group);
    bool UpdateDynamicDistributionGroupMessageApproval(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMessageApproval group);
    void UpdateEnhancedFiltersInboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineInboundConnector connector);
    void UpdateHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineHostedContentFilterPolicy policy);
    void UpdateJournalingRule(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineJournalingRule rule);
    void UpdateMalwareFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy);
    void UpdateSafeLinksPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy);
    void UpdateSafeLinksRule(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule);
    void WipeDataFromDevice(ExchangeOnlineCredentials credentials, string id);
}
