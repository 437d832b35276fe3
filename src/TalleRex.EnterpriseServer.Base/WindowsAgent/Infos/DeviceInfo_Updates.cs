using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The updates section of the agent's report (the Dto's UpdatesUi is its twin): the updates waiting, by class, and
/// those that failed. A class the agent does not send is empty.
/// </summary>
public class DeviceInfo_Updates
{
    public List<DeviceInfo_Update> CriticalUpdates { get; set; } = new();
    public List<DeviceInfo_Update> SecurityUpdates { get; set; } = new();
    public List<DeviceInfo_Update> ServicePacks { get; set; } = new();
    public List<DeviceInfo_Update> UpdateRollups { get; set; } = new();
    public List<DeviceInfo_Update> Updates { get; set; } = new();
    public List<DeviceInfo_Update>? FailedUpdates { get; set; }

    [JsonExtensionData]
    public IDictionary<string, JToken>? AdditionalData { get; set; }
}

/// <summary>One update of the agent's report (the Dto's Update is its twin).</summary>
public class DeviceInfo_Update
{
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? UpdateType { get; set; }
    public bool IsOptional { get; set; }
    public DateTime LastDeploymentChangeTime { get; set; }
}
