using System;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// One analyzed email for one recipient, as Graph's security/collaboration/analyzedEmails returns it (texts truncated, lists capped).
/// </summary>
public class AnalyzedEmailRecord
{
    public string Id { get; set; }
    public string NetworkMessageId { get; set; }
    public string InternetMessageId { get; set; }
    public string RecipientEmailAddress { get; set; }
    public string Subject { get; set; }
    public DateTime? LoggedDateTimeUtc { get; set; }
    public string SenderMailFromAddress { get; set; }
    public string SenderFromAddress { get; set; }
    public string SenderIpv4 { get; set; }
    public string SenderDomain { get; set; }
    public string Directionality { get; set; }
    public string OriginalDeliveryAction { get; set; }
    public string OriginalDeliveryLocation { get; set; }
    public string LatestDeliveryAction { get; set; }
    public string LatestDeliveryLocation { get; set; }
    public string OriginalThreats { get; set; }
    public string LatestThreats { get; set; }
    public List<string> ThreatTypes { get; set; }
    public List<string> DetectionMethods { get; set; }
    public string SenderDisplayName { get; set; }
    public string SenderMailFromDomain { get; set; }
    public DateTime? SenderDomainCreatedUtc { get; set; }
    public string SenderDomainOwner { get; set; }
    public string SenderLocation { get; set; }
    public string ReturnPath { get; set; }
    public string ClientType { get; set; }
    public int? SizeInBytes { get; set; }
    public string Language { get; set; }
    public string EmailClusterId { get; set; }
    public string ForwardingDetail { get; set; }
    public string DistributionList { get; set; }
    public string InboundConnector { get; set; }
    public List<string> OverrideSources { get; set; }
    public string PrimaryOverrideSource { get; set; }
    public string Policy { get; set; }
    public string PolicyAction { get; set; }
    public string PolicyType { get; set; }
    public string PhishConfidenceLevel { get; set; }
    public string SpamConfidenceLevel { get; set; }
    public string BulkComplaintLevel { get; set; }
    public List<string> AlertIds { get; set; }
    public AnalyzedEmailAuthentication Authentication { get; set; }
    public List<AnalyzedEmailUrlInfo> Urls { get; set; }
    public int UrlCount { get; set; }
    public List<AnalyzedEmailAttachmentInfo> Attachments { get; set; }
    public int AttachmentCount { get; set; }
    public List<AnalyzedEmailThreatDetection> ThreatDetections { get; set; }
    public string Threats { get; set; }
    public string ConfidenceLevel { get; set; }
    public string PriorityAccountProtection { get; set; }
    public List<string> ExchangeTransportRules { get; set; }
    public List<AnalyzedEmailTimelineEvent> TimelineEvents { get; set; }
    public string EventDateTimeUtc { get; set; }
    public string EventType { get; set; }
    public string EventSource { get; set; }
    public string EventResult { get; set; }
    public string EventDetails { get; set; }
}
