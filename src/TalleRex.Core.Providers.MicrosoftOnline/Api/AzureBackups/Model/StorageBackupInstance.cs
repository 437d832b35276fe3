/*
 * Deserialization model for storage backup instances: the data source, protection state and
 * provisioning state of each instance.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class StorageBackupInstanceResponse : ResponseBase<StorageBackupInstance[]>;
public class StorageBackupInstance : EntityBase<StorageBackupInstanceProperties>;

public class StorageBackupInstanceProperties
{
    [JsonProperty("friendlyName")] public string FriendlyName { get; set; }
    [JsonProperty("dataSourceInfo")] public StorageBackupInstancePropertiesDataSourceInfo DataSourceInfo { get; set; }
    [JsonProperty("currentProtectionState")] public string CurrentProtectionState { get; set; }
    [JsonProperty("provisioningState")] public string ProvisioningState { get; set; }
    [JsonProperty("protectionStatus")] public StorageBackupInstanceProtectionStatus ProtectionStatus { get; set; }
}

public class StorageBackupInstanceProtectionStatus
{
    [JsonProperty("status")] public string Status { get; set; }
}

public class StorageBackupInstancePropertiesDataSourceInfo
{
    /// <summary>
    /// The JSON key uses an uppercase "ID", unlike the other keys here.
    /// </summary>
    [JsonProperty("resourceID")] public string ResourceID { get; set; }
    [JsonProperty("resourceName")] public string ResourceName { get; set; }
    [JsonProperty("resourceType")] public string ResourceType { get; set; }
}
