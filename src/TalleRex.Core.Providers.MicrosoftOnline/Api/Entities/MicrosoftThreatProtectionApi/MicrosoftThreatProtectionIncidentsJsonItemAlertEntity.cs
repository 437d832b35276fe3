/*
 * Maps one alert entity into a single flat shape covering file, process, address, account,
 * mailbox, registry, security group, device and application fields. Keys absent from a given JSON
 * entity leave those properties null, so a reader must expect null in any property. Only
 * processId, parentProcessId and emailCount are numeric, and all three are nullable.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

public class MicrosoftThreatProtectionIncidentsJsonItemAlertEntity
{
    /// <summary>
    /// Kept as a string; the class does no switching on it, so every other property is mapped
    /// whatever its value.
    /// </summary>
    [JsonProperty( "entityType" )]
    public string EntityType { get; set; }

    /// <summary>
    /// Raw JSON text, like the other time fields here; nothing parses it.
    /// </summary>
    [JsonProperty( "evidenceCreationTime" )]
    public string EvidenceCreationTime { get; set; }

    [JsonProperty( "verdict" )]
    public string Verdict { get; set; }

    [JsonProperty( "remediationStatus" )]
    public string RemediationStatus { get; set; }

    [JsonProperty( "remediationStatusDetails" )]
    public string RemediationStatusDetails { get; set; }

    /// <summary>
    /// Sha1 and Sha256 hold the hash strings exactly as sent in the JSON, with no format check.
    /// </summary>
    [JsonProperty( "sha1" )]
    public string Sha1 { get; set; }

    [JsonProperty( "sha256" )]
    public string Sha256 { get; set; }

    [JsonProperty( "fileName" )]
    public string FileName { get; set; }

    [JsonProperty( "filePath" )]
    public string FilePath { get; set; }

    /// <summary>
    /// Nullable long, so an absent or null processId stays null rather than 0.
    /// </summary>
    [JsonProperty( "processId" )]
    public long? ProcessId { get; set; }

    [JsonProperty( "processCommandLine" )]
    public string ProcessCommandLine { get; set; }

    [JsonProperty( "processCreationTime" )]
    public string ProcessCreationTime { get; set; }

    /// <summary>
    /// Same null handling as ProcessId.
    /// </summary>
    [JsonProperty( "parentProcessId" )]
    public long? ParentProcessId { get; set; }

    [JsonProperty( "parentProcessCreationTime" )]
    public string ParentProcessCreationTime { get; set; }

    [JsonProperty( "parentProcessFileName" )]
    public string ParentProcessFileName { get; set; }

    [JsonProperty( "parentProcessFilePath" )]
    public string ParentProcessFilePath { get; set; }

    /// <summary>
    /// Kept as a string; no IP address parsing happens here.
    /// </summary>
    [JsonProperty( "ipAddress" )]
    public string IpAddress { get; set; }

    [JsonProperty( "url" )]
    public string Url { get; set; }

    [JsonProperty( "accountName" )]
    public string AccountName { get; set; }

    [JsonProperty( "domainName" )]
    public string DomainName { get; set; }

    [JsonProperty( "userSid" )]
    public string UserSid { get; set; }

    [JsonProperty( "aadUserId" )]
    public string AadUserId { get; set; }

    [JsonProperty( "userPrincipalName" )]
    public string UserPrincipalName { get; set; }

    [JsonProperty( "mailboxDisplayName" )]
    public string MailboxDisplayName { get; set; }

    [JsonProperty( "mailboxAddress" )]
    public string MailboxAddress { get; set; }

    /// <summary>
    /// clusterBy and clusterByValue are two plain strings and are not linked or checked against
    /// each other.
    /// </summary>
    [JsonProperty( "clusterBy" )]
    public string ClusterBy { get; set; }

    [JsonProperty( "clusterByValue" )]
    public string ClusterByValue { get; set; }

    /// <summary>
    /// Nullable, so an absent count stays null and is distinct from a real 0.
    /// </summary>
    [JsonProperty( "emailCount" )]
    public long? EmailCount { get; set; }

    [JsonProperty( "sender" )]
    public string Sender { get; set; }

    [JsonProperty( "recipient" )]
    public string Recipient { get; set; }

    [JsonProperty( "subject" )]
    public string Subject { get; set; }

    [JsonProperty( "internetMessageId" )]
    public string InternetMessageId { get; set; }

    [JsonProperty( "deliveryAction" )]
    public string DeliveryAction { get; set; }

    [JsonProperty( "securityGroupId" )]
    public string SecurityGroupId { get; set; }

    [JsonProperty( "securityGroupName" )]
    public string SecurityGroupName { get; set; }

    [JsonProperty( "registryHive" )]
    public string RegistryHive { get; set; }

    [JsonProperty( "registryKey" )]
    public string RegistryKey { get; set; }

    [JsonProperty( "registryValueType" )]
    public string RegistryValueType { get; set; }

    /// <summary>
    /// The value is kept as text regardless of registryValueType.
    /// </summary>
    [JsonProperty( "registryValue" )]
    public string RegistryValue { get; set; }

    [JsonProperty( "detectionStatus" )]
    public string DetectionStatus { get; set; }

    [JsonProperty( "deviceId" )]
    public string DeviceId { get; set; }

    [JsonProperty( "applicationId" )]
    public string ApplicationId { get; set; }

    [JsonProperty( "applicationObjectId" )]
    public string ApplicationObjectId { get; set; }

    [JsonProperty( "applicationName" )]
    public string ApplicationName { get; set; }

    [JsonProperty( "risk" )]
    public string Risk { get; set; }

    [JsonProperty( "publisher" )]
    public string Publisher { get; set; }
}
