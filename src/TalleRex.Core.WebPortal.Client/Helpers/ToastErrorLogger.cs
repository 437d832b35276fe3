using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Helpers;

/// <summary>
/// Makes toast notifications the unhandled-error channel by design.
/// Wired into LoggingBuilder, any log call that carries an exception reaches
/// the user as a toast without the controller having to remember to do it.
/// </summary>
public class ToastErrorLogger : ILogger
{
    private readonly IJSRuntime _js;

    public ToastErrorLogger(IJSRuntime js) => _js = js;

    /// <summary>
    /// Scopes are not supported; the null return is never used.
    /// </summary>
    public IDisposable BeginScope<TState>(TState state) => null!;

    public bool IsEnabled(LogLevel logLevel) => true;

    /// <summary>
    /// Log entries with no exception are ignored, whatever their level.
    /// </summary>
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        if (exception != null)
        {
            // Fire-and-forget, because Log is synchronous; a failing toast is not seen.
            _ = _js.ToastError(exception);
        }
    }
}

public sealed class ToastErrorLoggerProvider : ILoggerProvider
{
    private readonly IJSRuntime _js;

    public ToastErrorLoggerProvider(IJSRuntime js) => _js = js;

    /// <summary>
    /// Every category gets its own logger, and all of them share the same JS runtime.
    /// </summary>
    public ILogger CreateLogger(string categoryName) => new ToastErrorLogger(_js);

    public void Dispose() { }
}
