/*
 * Declares how a proxy call, given as an expression over the controller interface, can run with a
 * cancellation token, a timeout or both, with overloads for void and result-returning calls.
 */
using System.Linq.Expressions;
using System.Threading;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

public interface ICancellableProxy<TController>
{
    void Cancellable(Expression<Action<TController>> expression, CancellationToken cancellationToken, TimeSpan? timeout = default);
    TResult Cancellable<TResult>(Expression<Func<TController, TResult>> expression, CancellationToken cancellationToken, TimeSpan? timeout = default);
    TResult WithTimeout<TResult>(Expression<Func<TController, TResult>> expression, TimeSpan timeout);
    void WithTimeout(Expression<Action<TController>> expression, TimeSpan timeout);
}
