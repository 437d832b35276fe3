namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// A default implementation of <see cref="IErrorHandler"/> that rethrows the exception,
/// propagating it to the standard Blazor error handling pipeline.
/// </summary>
public class DefaultErrorHandler : IErrorHandler
{
    /// <inheritdoc />
    public Task Handle(Exception exception) => throw exception;
}
