using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Telemetry;

public sealed partial class TelemetryRelayClient
{
    /// <summary>
    /// Reads the stream line by line until the Enterprise Server ends it (an "end" line, or the end of the body):
    /// Ended. A stream that lies quiet longer than ReadTimeout, or breaks off, counts as a lost connection: Failed.
    /// </summary>
    private async Task<Outcome> ReadLinesAsync(DeviceStream stream, StreamReader reader, CancellationToken ct)
    {
        while (true)
        {
            string? line;
            using (CancellationTokenSource quiet = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                quiet.CancelAfter(_timings.ReadTimeout);
                try
                {
                    line = await reader.ReadLineAsync(quiet.Token);
                }
                catch (OperationCanceledException) when (!ct.IsCancellationRequested)
                {
                    await SetConnectedAsync(stream, connected: false,
                        message: $"The live telemetry stream of device {stream.DeviceId} lay quiet for {_timings.ReadTimeout.TotalSeconds:0} s and was given up.", ct);
                    return Outcome.Failed;
                }
                catch (Exception error) when ((error is IOException || error is HttpRequestException) && !ct.IsCancellationRequested)
                {
                    await SetConnectedAsync(stream, connected: false,
                        message: $"The live telemetry stream of device {stream.DeviceId} broke off ({error.Message}).", ct);
                    return Outcome.Failed;
                }
            }

            if (line is null || await HandleLineAsync(stream, line, ct))
            {
                return Outcome.Ended;
            }
        }
    }
}
