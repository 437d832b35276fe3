namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Represents an asynchronous function that takes data and a cancellation token,
/// returning a task with a result.
/// </summary>
/// <typeparam name="TData">The type of data to process.</typeparam>
/// <typeparam name="TResult">The type of the result.</typeparam>
/// <param name="func">The asynchronous function to execute.</param>
public class AsyncRowFunc<TData, TResult>(Func<TData, CancellationToken, Task<TResult>> func) : IAsyncRowFunc<TData>
{
    /// <summary>
    /// Gets the asynchronous function.
    /// </summary>
    public Func<TData, CancellationToken, Task<TResult>> Func { get; } = func;

    /// <inheritdoc />
    public Type ResultType => typeof(TResult);

    /// <inheritdoc />
    public Task Invoke(TData data, CancellationToken cancellationToken) => Func(data, cancellationToken);
}
