using AzureIoTHub;
using Microsoft.AspNetCore.Http;
using TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// Reads a device's telemetry off the IoT hub (the stand-in of stubs/AzureIoTHub) and writes it to the caller's
/// response, one line of JSON a message, until the caller goes away.
/// </summary>
public class TelemetryRelay(IWindowsAgentController agents, IHttpContextAccessor http) : ITelemetryRelay
{
    public async Task StreamDevice(int deviceId)
    {
        var device = AzureIoTController.HubDevice(agents, deviceId);
        var context = http.HttpContext ?? throw new InvalidOperationException("The telemetry of a device is streamed to an HTTP request.");
        context.Response.ContentType = "application/x-ndjson";
        await foreach (var message in device.ReadTelemetry(context.RequestAborted))
        {
            await context.Response.WriteAsync(message + "\n", context.RequestAborted);
            await context.Response.Body.FlushAsync(context.RequestAborted);
        }
    }

    public TelemetryRelayStatus GetTelemetryRelayStatus() => new()
    {
        Connected = IoTHub.Instance.OpenStreams > 0,
        Streams = IoTHub.Instance.OpenStreams
    };
}
