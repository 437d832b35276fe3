/*
 * Provides an awaitable lock over an AsyncSemaphore created with a count of one. LockAsync yields
 * a Releaser, and disposing that Releaser calls Release, so callers typically write using (await
 * lk.LockAsync()).
 */
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Base.BaseProxy.Helpers
{
    public class AsyncLock
    {
        private readonly Task<Releaser> m_releaser;
        private readonly AsyncSemaphore m_semaphore;

        public AsyncLock()
        {
            m_semaphore = new AsyncSemaphore(1);
            m_releaser = Task.FromResult(new Releaser(this));
        }

        public Task<Releaser> LockAsync()
        {
            var wait = m_semaphore.WaitAsync();
            // When the wait has already completed, the cached completed task is returned instead
            // of allocating a continuation; otherwise a Releaser is created once the wait
            // finishes.
            return wait.IsCompleted ?
                        m_releaser :
                       wait.ContinueWith((_, state) => new Releaser((AsyncLock)state),
                           this, CancellationToken.None,
                           TaskContinuationOptions.ExecuteSynchronously,
                           TaskScheduler.Default);
        }

        public struct Releaser
            : System.IDisposable
        {
            private readonly AsyncLock m_toRelease;

            internal Releaser(AsyncLock toRelease)
            {
                m_toRelease = toRelease;
            }

            public void Dispose()
            {
                // A default Releaser has no owner, so disposing it does nothing. Each Dispose of
                // an acquired Releaser calls Release again.
                m_toRelease?.m_semaphore.Release();
            }
        }
    }
}
