using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Http;

namespace TalleRex.Core.WebDavPortal.Server.Extensions;

/// <summary>
/// Tags the current request's Application Insights request telemetry with what an agent call was about: the device,
/// the login, the organization item, the device type, how the call ended (outcome) and what it did (action). Only the
/// values given are written, so a later call adds to (or overwrites) what an earlier one set; without request
/// telemetry (Application Insights off) nothing is written.
/// </summary>
public static class AgentTelemetryExtensions
{
	public static void SetAgentTelemetry(this HttpContext httpContext, Guid? deviceGuid = null, string? user = null,
		int? item = null, string? deviceType = null, string? outcome = null, string? action = null)
	{
		var properties = httpContext?.Features.Get<RequestTelemetry>()?.Properties;
		if (properties == null)
			return;

		if (deviceGuid.HasValue)
			properties["agent_device_guid"] = deviceGuid.Value.ToString();
		if (!string.IsNullOrEmpty(user))
			properties["agent_user"] = user;
		if (item.HasValue)
			properties["agent_item"] = item.Value.ToString();
		if (!string.IsNullOrEmpty(deviceType))
			properties["agent_device_type"] = deviceType;
		if (!string.IsNullOrEmpty(outcome))
			properties["agent_outcome"] = outcome;
		if (!string.IsNullOrEmpty(action))
			properties["agent_action"] = action;
	}
}
