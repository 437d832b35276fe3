/*
 * Runs a delegate repeatedly until it succeeds or maxAttempts tries are used, pausing between
 * tries with Thread.Sleep or Task.Delay. The overloads differ in which failures earn another try:
 * any exception, a message match, an exception type, a timeout cancellation, or a false result.
 * Cancellation exceptions are rethrown at once, except timeout-caused TaskCanceledException in the
 * overloads that check for it. When the last try throws, the exception is rethrown with throw,
 * which keeps its stack trace. A maxAttempts of one or less allows a single try.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Base.Extensions;

namespace TalleRex.Base.Common
{
    public class Utils
    {
        public static void RepeatingRunAttempts(
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            Action action)
        {
            // A null action throws NullReferenceException inside this lambda. The generic overload
            // catches and retries that like any other failure, unlike the later overloads, which
            // treat a null action as success.
            RepeatingRunAttempts<object>(maxAttempts, delayBetweenAttemptsInMs, () =>
            {
                action();
                return null;
            });
        }

        /// <summary>
        /// Retries on any exception. Example: with maxAttempts 3 and an action that always throws,
        /// the action is called three times, the thread sleeps twice, and the third exception is
        /// rethrown.
        /// </summary>
        public static T RepeatingRunAttempts<T>(
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            Func<T> action)
        {
            int attempts = 0;
            bool success = false;
            T retVal = default;

            do
            {
                try
                {
                    // A null action counts as success and returns default(T).
                    retVal = action != null ? action() : default;
                    success = true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    if (++attempts >= maxAttempts)
                        throw;

                    Thread.Sleep(delayBetweenAttemptsInMs);
                }

            } while (!success);


            return retVal;
        }

        public static void RepeatingRunAttempts(
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            string exceptThisMessage,
            bool exceptThisCondition,
            Action action)
        {
            int attempts = 0;
            bool success = false;

            do
            {
                try
                {
                    action?.Invoke();
                    success = true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Fails at once when the message contains exceptThisMessage and
                    // exceptThisCondition is true. With the condition false, every exception is
                    // retried.
                    if (e.Message.Contains(exceptThisMessage) && exceptThisCondition)
                        throw;

                    if (++attempts >= maxAttempts)
                        throw;

                    Thread.Sleep(delayBetweenAttemptsInMs);
                }

            } while (!success);
        }

        public static void RepeatingRunAttempts(
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            string exceptionMessageForRepeat,
            Action action)
        {
            int attempts = 0;
            bool success = false;

            do
            {
                try
                {
                    action?.Invoke();
                    success = true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Only exceptions whose message matches exceptionMessageForRepeat under
                    // ContainsCI are retried; any other exception propagates on the first try.
                    if (!e.Message.ContainsCI(exceptionMessageForRepeat))
                        throw;

                    if (++attempts >= maxAttempts)
                        throw;

                    Thread.Sleep(delayBetweenAttemptsInMs);
                }

            } while (!success);
        }

        public static async Task<T> RepeatingRunAttempts<T>(
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            string exceptionMessageForRepeat,
            Func<Task<T>> action)
        {
            int attempts = 0;

            while (true)
            {
                try
                {
                    // A successful await returns straight out of the loop, so this overload needs
                    // no success flag.
                    return await action();
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    if (!e.Message.ContainsCI(exceptionMessageForRepeat))
                        throw;

                    if (++attempts >= maxAttempts)
                        throw;

                    Thread.Sleep(delayBetweenAttemptsInMs);
                }
            }
        }

        public static void RepeatingRunAttempts(
            Type exceptThisExceptionType,
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            Action action)
        {
            int attempts = 0;
            bool success = false;

            do
            {
                try
                {
                    action?.Invoke();
                    success = true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // The exact type is compared, so an exception derived from
                    // exceptThisExceptionType is not retried. The overloads that take a Type and
                    // messages use IsInstanceOfType instead.
                    if (e.GetType() != exceptThisExceptionType)
                        throw;

                    if (++attempts >= maxAttempts)
                        throw;

                    Thread.Sleep(delayBetweenAttemptsInMs);
                }

            } while (!success);
        }

        public static void RepeatingRunAttempts(
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            string[] exceptionMessagesForRepeat,
            Action action)
        {
            int attempts = 0;
            bool success = false;


            do
            {
                try
                {
                    action?.Invoke();
                    success = true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    // Rethrows when no message in the array matches, so an empty array retries
                    // nothing. A single match among several messages is enough to retry.
                    if (Array.TrueForAll(exceptionMessagesForRepeat, message => !exception.Message.ContainsCI(message)))
                        throw;

                    if (++attempts >= maxAttempts)
                        throw;

                    Thread.Sleep(delayBetweenAttemptsInMs);
                }

            } while (!success);
        }

        public static async Task<T> RepeatingRunAttempts<T>(
            int maxAttempts,
            int defaultDelayInMs,
            Type exceptionForRepeat,
            string exceptionMessageForRepeat,
            Func<Task<T>> action)
        {
            // Wraps the single message in an array and defers to the array overload, so that
            // overload's type, message and timeout rules apply.
            return await RepeatingRunAttempts(maxAttempts, defaultDelayInMs, exceptionForRepeat, new[] { exceptionMessageForRepeat }, action);
        }

        public static async Task<T> RepeatingRunAttempts<T>(
            int maxAttempts,
            int defaultDelayInMs,
            Type exceptionForRepeat,
            string[] exceptionMessagesForRepeat,
            Func<Task<T>> action)
        {
            int attempts = 0;

            while (true)
            {
                try
                {
                    return await action();
                }
                catch (TaskCanceledException tce)
                {
                    // TaskCanceledException derives from OperationCanceledException, so it must be
                    // caught first. Only cancellations that look like timeouts, such as an
                    // HttpClient timeout with an inner TimeoutException, are retried here, and
                    // they bypass the type and message filters.
                    if (tce.InnerException is TimeoutException || tce.Message?.ContainsCI("timeout") == true)
                    {
                        if (++attempts >= maxAttempts)
                            throw;

                        await Task.Delay(defaultDelayInMs);
                        continue;
                    }

                    throw;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    // A null exceptionForRepeat accepts any type; otherwise IsInstanceOfType also
                    // accepts derived exceptions.
                    if (exceptionForRepeat != null && !exceptionForRepeat.IsInstanceOfType(exception))
                        throw;

                    // Matching here uses string.Contains, which is an ordinal, case-sensitive
                    // test. An exception must pass both the type filter and the message filter to
                    // be retried.
                    if (!exceptionMessagesForRepeat.Any(m => exception.Message.Contains(m)))
                    {
                        throw;
                    }

                    if (++attempts >= maxAttempts)
                        throw;

                    await Task.Delay(defaultDelayInMs);
                }
            }
        }

        public static bool RepeatingRunAttempts(
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            Func<bool> func)
        {
            int attempts = 0;
            bool success = false;

            do
            {
                try
                {
                    // A null func or a false result counts as a failed try. A true result ends the
                    // loop, because continue jumps to the while test, which is now false.
                    if (func?.Invoke() == true)
                    {
                        success = true;
                        continue;
                    }

                    // Example: with maxAttempts 3 and a func that keeps returning false, the func
                    // is called three times with two sleeps, and then false is returned instead of
                    // an exception.
                    if (++attempts >= maxAttempts)
                        return false;

                    Thread.Sleep(delayBetweenAttemptsInMs);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Exceptions and false results share one attempt count, and the exception from
                    // the last try is rethrown.
                    if (++attempts >= maxAttempts)
                        throw;

                    Thread.Sleep(delayBetweenAttemptsInMs);
                }

            } while (!success);

            return true;
        }

        public static bool RepeatingRunAttempts(
            int maxAttempts,
            int delayBetweenAttemptsInMsDefault,
            Func<bool> func,
            Func<int> delayBetweenAttemptsInMsFunc)
        {
            int attempts = 0;
            bool success = false;

            do
            {
                try
                {
                    if (func?.Invoke() == true)
                    {
                        success = true;
                        continue;
                    }

                    if (++attempts >= maxAttempts)
                        return false;

                    // The pause is the larger of the default and the callback's value. With a
                    // default of 500, a callback of 2000 sleeps 2000 and a callback of 100 sleeps
                    // 500; a null callback gives 0, so 500 is used.
                    var tempDelay = delayBetweenAttemptsInMsFunc?.Invoke() ?? 0;

                    Thread.Sleep(Math.Max(delayBetweenAttemptsInMsDefault, tempDelay));
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    if (++attempts >= maxAttempts)
                        throw;

                    // After an exception only the default delay is used, and the delay callback is
                    // not called.
                    Thread.Sleep(delayBetweenAttemptsInMsDefault);
                }

            } while (!success);

            return true;
        }

        public static async Task<T> RepeatingRunAttemptsAsync<T>(
            int maxAttempts,
            int delayBetweenAttemptsInMs,
            Func<Task<T>> action,
            bool retryOnTimeout = true)
        {
            int attempts = 0;

            while (true)
            {
                try
                {
                    return await action();
                }
                catch (TaskCanceledException tce)
                {
                    // A timeout is recognised by an inner TimeoutException or by "timeout" in the
                    // message under ContainsCI. Any other TaskCanceledException is treated as
                    // cancellation.
                    var isTimeout = tce.InnerException is TimeoutException
                                    || tce.Message?.ContainsCI("timeout") == true;

                    // With retryOnTimeout false, a timeout propagates on its first occurrence like
                    // any other cancellation.
                    if (!isTimeout || !retryOnTimeout)
                        throw;

                    if (++attempts >= maxAttempts)
                        throw;

                    await Task.Delay(delayBetweenAttemptsInMs);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception)
                {
                    // Every other exception is retried without a filter until the attempts run
                    // out.
                    if (++attempts >= maxAttempts)
                        throw;

                    await Task.Delay(delayBetweenAttemptsInMs);
                }
            }
        }
    }
}
