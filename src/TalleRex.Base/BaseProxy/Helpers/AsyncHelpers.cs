using System;
using System.Threading.Tasks;

namespace TalleRex.Base.BaseProxy.Helpers
{
    /// <summary>
    /// Runs an async operation to its end from synchronous code (the blocking proxy methods), on a
    /// thread-pool thread so that a caller's synchronization context cannot deadlock it.
    /// Exceptions come out unwrapped, as the awaited call would throw them.
    /// </summary>
    public static class AsyncHelpers
    {
        public static void RunSync(Func<Task> task)
        {
            Task.Run(task).GetAwaiter().GetResult();
        }

        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
