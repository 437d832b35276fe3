/*
 * Lets the host stop gracefully on SIGTERM. When the host waits to start, it registers a SIGTERM
 * handler that asks the application to stop. The registration is kept and released on Dispose, and
 * StopAsync does nothing.
 */
using System.Runtime.InteropServices;
using Microsoft.Extensions.Hosting;

namespace TalleRex.Core.WebDavPortal.Server.Hosting;

public sealed class IisInProcessHostLifetime(IHostApplicationLifetime applicationLifetime) : IHostLifetime, IDisposable
{
    private PosixSignalRegistration _sigTermRegistration;

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task WaitForStartAsync(CancellationToken cancellationToken)
    {
        // this fakes app host to accept IIS recycling through 'SIGTERM'
        _sigTermRegistration = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
        {
            // Cancelling skips the runtime's default termination, so shutdown runs through the
            // host's normal stop sequence.
            context.Cancel = true;
            applicationLifetime.StopApplication();
        });

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _sigTermRegistration?.Dispose();
    }
}
