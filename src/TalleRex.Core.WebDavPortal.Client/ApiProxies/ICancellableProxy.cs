using System.Linq.Expressions;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Runs a controller call, given as an expression, under a caller's cancellation token or a
/// timeout.
/// </summary>
public interface ICancellableProxy<TController>
{
    TResult? Cancellable<TResult>(Expression<Func<TController, TResult?>> expression, CancellationToken cancellationToken, TimeSpan? timeout = default);

    void Cancellable(Expression<Action<TController>> expression, CancellationToken cancellationToken, TimeSpan? timeout = default);

    TResult? WithTimeout<TResult>(Expression<Func<TController, TResult>> expression, TimeSpan timeout);

    void WithTimeout(Expression<Action<TController>> expression, TimeSpan timeout);
}
