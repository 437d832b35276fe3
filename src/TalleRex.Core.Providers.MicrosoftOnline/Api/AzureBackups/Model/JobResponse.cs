/*
 * Deserialization model for a backup job list. JobResponse holds the jobs array found under
 * "value", and each Job carries the id, name, type and a JobProperties object read from
 * "properties". StartTime and EndTime stay raw strings, so callers must parse them.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class JobResponse : ResponseBase<Job[]>;
public class Job : EntityBase<JobProperties>;
public class JobProperties
{
    [JsonProperty("jobType")] public string? JobType { get; set; }
    [JsonProperty("containerName")] public string? ContainerName { get; set; }
    [JsonProperty("actionsInfo")] public int[]? ActionsInfo { get; set; }
    [JsonProperty("virtualMachineVersion")] public string? VirtualMachineVersion { get; set; }
    [JsonProperty("entityFriendlyName")] public string? EntityFriendlyName { get; set; }
    [JsonProperty("backupManagementType")] public string? BackupManagementType { get; set; }
    [JsonProperty("operation")] public string? Operation { get; set; }
    [JsonProperty("status")] public string? Status { get; set; }
    [JsonProperty("startTime")] public string? StartTime { get; set; }
    [JsonProperty("endTime")] public string? EndTime { get; set; }
    [JsonProperty("activityId")] public string? ActivityId { get; set; }

}
