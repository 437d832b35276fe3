using Microsoft.Extensions.Hosting;
using System.Runtime.InteropServices;

namespace TalleRex.Core.WebPortal.Server.Hosting;

/// <summary>
/// Host lifetime for the ASP.NET Core Module in-process hosting model.
///
/// SIGTERM is hooked with PosixSignalRegistration.Create and turned into a graceful
/// stop of the application.
///
/// SIGINT is deliberately ignored: during a graceful shutdown the native module can
/// signal the whole console control group, and treating that as a normal termination
/// request would abort an in-progress recycle.
///
/// References:
///  1. https://learn.microsoft.com/en-us/aspnet/core/hosting/aspnet-core-module
/// </summary>
public sealed class IisInProcessHostLifetime : IHostLifetime, IDisposable
{
    readonly IHostApplicationLifetime _applicationLifetime;
    /// <summary>
    /// Null until WaitForStartAsync runs, so Dispose before start does nothing.
    /// </summary>
    PosixSignalRegistration? _sigTermRegistration;
    PosixSignalRegistration? _sigIntRegistration;

    public IisInProcessHostLifetime(IHostApplicationLifetime applicationLifetime)
    {
        _applicationLifetime = applicationLifetime;
    }

    /// <summary>
    /// Nothing to undo on stop. The signal hooks are released in Dispose.
    /// </summary>
    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    public Task WaitForStartAsync(CancellationToken cancellationToken)
    {
        // Hooked at start rather than in the constructor. A repeated SIGTERM calls StopApplication
        // again.
        _sigTermRegistration = PosixSignalRegistration.Create(PosixSignal.SIGTERM, ctx =>
        {
            ctx.Cancel = true;
            _applicationLifetime.StopApplication();
        });
        _sigIntRegistration = PosixSignalRegistration.Create(PosixSignal.SIGINT, ctx => ctx.Cancel = true);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _sigTermRegistration?.Dispose();
        _sigIntRegistration?.Dispose();
    }
}
