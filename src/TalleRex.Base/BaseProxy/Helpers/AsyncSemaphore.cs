using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleRex.Base.BaseProxy.Helpers
{
    /// <summary>
    /// A counting semaphore awaited without blocking a thread; waiters are admitted in arrival
    /// order.
    /// </summary>
    public class AsyncSemaphore
    {
        private static readonly Task Completed = Task.CompletedTask;
        private readonly Queue<TaskCompletionSource<bool>> m_waiters = new Queue<TaskCompletionSource<bool>>();
        private int m_currentCount;

        public AsyncSemaphore(int initialCount)
        {
            m_currentCount = initialCount;
        }

        /// <summary>
        /// Completes at once while a slot is free; otherwise when a Release hands this waiter one.
        /// </summary>
        public Task WaitAsync()
        {
            lock (m_waiters)
            {
                if (m_currentCount > 0)
                {
                    --m_currentCount;
                    return Completed;
                }

                var waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                m_waiters.Enqueue(waiter);
                return waiter.Task;
            }
        }

        /// <summary>
        /// Passes the slot to the oldest waiter, or frees it when nobody waits.
        /// </summary>
        public void Release()
        {
            TaskCompletionSource<bool> toRelease = null;
            lock (m_waiters)
            {
                if (m_waiters.Count > 0)
                {
                    toRelease = m_waiters.Dequeue();
                }
                else
                {
                    ++m_currentCount;
                }
            }

            toRelease?.SetResult(true);
        }
    }
}
