/*
 * Turns logged exceptions into toasts: the provider hands every category a new logger over the
 * same JS runtime, and each logger ignores level, scope and message.
 */
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebDavPortal.Client.Helpers;

/// <summary>
/// Logger that shows a toast for every logged exception.
/// </summary>
public class ToastErrorLogger(IJSRuntime js) : ILogger
{
    public IDisposable? BeginScope<TState>(TState state) => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        if (exception is not null)
        {
            // The toast task is discarded unawaited, so Log returns at once and any toast failure
            // goes unobserved.
            _ = js.ToastError(exception);
        }
    }
}

public sealed class ToastErrorLoggerProvider(IJSRuntime js) : ILoggerProvider
{
    public ILogger CreateLogger(string categoryName) =>
        new ToastErrorLogger(js);

    public void Dispose() { }
}
