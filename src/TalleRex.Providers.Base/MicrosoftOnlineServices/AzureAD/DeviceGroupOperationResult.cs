namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Outcome of adding devices to (or removing them from) a directory group: the device ids that
/// succeeded and, per device id, the error message of those that failed. SetGroupDevices returns
/// both its add outcome (SucceededDeviceIds, Errors) and its remove outcome (Removed*).
/// </summary>
public class DeviceGroupOperationResult
{
    public DeviceGroupOperationResult()
    {
    }

    public DeviceGroupOperationResult(string groupName, string groupId, IEnumerable<string> succeededDeviceIds, IDictionary<string, string> errors)
        : this(groupName, groupId, succeededDeviceIds, errors, null, null)
    {
    }

    public DeviceGroupOperationResult(string groupName, string groupId, IEnumerable<string> succeededDeviceIds, IDictionary<string, string> errors,
        IEnumerable<string> removedDeviceIds, IDictionary<string, string> removeErrors)
    {
        GroupName = groupName;
        GroupId = groupId;
        SucceededDeviceIds = succeededDeviceIds?.ToList() ?? new List<string>();
        Errors = errors != null ? new Dictionary<string, string>(errors) : new Dictionary<string, string>();
        RemovedDeviceIds = removedDeviceIds?.ToList() ?? new List<string>();
        RemoveErrors = removeErrors != null ? new Dictionary<string, string>(removeErrors) : new Dictionary<string, string>();
    }

    public string GroupName { get; set; }
    public string GroupId { get; set; }
    public List<string> SucceededDeviceIds { get; set; } = new List<string>();
    public Dictionary<string, string> Errors { get; set; } = new Dictionary<string, string>();
    public List<string> RemovedDeviceIds { get; set; } = new List<string>();
    public Dictionary<string, string> RemoveErrors { get; set; } = new Dictionary<string, string>();

    public bool HasErrors => Errors.Count > 0 || RemoveErrors.Count > 0;
}
