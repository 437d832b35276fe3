namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// An entity (evidence: file, process, mailbox, user, IP, ...) of a Defender alert.
/// </summary>
public class MicrosoftDefenderIncidentAlertEntity
{
    public string EntityType { get; set; }
    public DateTime? EvidenceCreationTime { get; set; }
    public string Verdict { get; set; }
    public string RemediationStatus { get; set; }
    public string RemediationStatusDetails { get; set; }
    public string Sha1 { get; set; }
    public string Sha256 { get; set; }
    public string FileName { get; set; }
    public string FilePath { get; set; }
    public long? ProcessId { get; set; }
    public string ProcessCommandLine { get; set; }
    public DateTime? ProcessCreationTime { get; set; }
    public long? ParentProcessId { get; set; }
    public DateTime? ParentProcessCreationTime { get; set; }
    public string ParentProcessFileName { get; set; }
    public string ParentProcessFilePath { get; set; }
    public string IpAddress { get; set; }
    public string Url { get; set; }
    public string AccountName { get; set; }
    public string DomainName { get; set; }
    public string UserSid { get; set; }
    public string AadUserId { get; set; }
    public string UserPrincipalName { get; set; }
    public string MailboxDisplayName { get; set; }
    public string MailboxAddress { get; set; }
    public string ClusterBy { get; set; }
    public string ClusterByValue { get; set; }
    public long? EmailCount { get; set; }
    public string Sender { get; set; }
    public string Recipient { get; set; }
    public string Subject { get; set; }
    public string InternetMessageId { get; set; }
    public string DeliveryAction { get; set; }
    public string SecurityGroupId { get; set; }
    public string SecurityGroupName { get; set; }
    public string RegistryHive { get; set; }
    public string RegistryKey { get; set; }
    public string RegistryValueType { get; set; }
    public string RegistryValue { get; set; }
    public string DetectionStatus { get; set; }
    public string DeviceId { get; set; }
    public string ApplicationId { get; set; }
    public string ApplicationObjectId { get; set; }
    public string ApplicationName { get; set; }
    public string Risk { get; set; }
    public string Publisher { get; set; }
}
