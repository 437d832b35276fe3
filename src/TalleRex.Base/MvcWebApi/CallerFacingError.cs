using System;

using Microsoft.AspNetCore.Http;

namespace TalleRex.Base.MvcWebApi
{
    /// <summary>
    /// Status and retry hint an action pins on a <see cref="global::System.Exception"/>
    /// before it propagates ("caller-facing" failures).
    /// </summary>
    /// <remarks>
    /// Lives in <c>Base</c>, alongside <see cref="HttpResponseExceptionFilter"/>, so the WebDAV
    /// host and every other MVC Web API host share one mechanism for answering 400/403/429.
    /// </remarks>
    public static class CallerFacingError
    {
        /// <summary>
        /// The <see cref="global::System.Exception.Data"/> key holding the HTTP status
        /// (an <see cref="int"/> of <c>400</c>, <c>403</c>, <c>429</c> or <c>500</c>).
        /// </summary>
        public const string StatusDataKey = "TalleRex.CallerFacingError.Status";

        /// <summary>
        /// The <see cref="global::System.Exception.Data"/> key holding the <c>Retry-After</c> hint,
        /// in seconds.
        /// </summary>
        public const string RetryAfterDataKey = "TalleRex.CallerFacingError.RetryAfterSeconds";

        /// <summary><c>400 Bad Request</c></summary>
        public const int BadRequest = StatusCodes.Status400BadRequest;

        /// <summary><c>403 Forbidden</c></summary>
        public const int NotAvailable = StatusCodes.Status403Forbidden;

        /// <summary><c>429 Too Many Requests</c></summary>
        public const int Throttled = StatusCodes.Status429TooManyRequests;

        /// <summary><c>500 Internal Server Error</c></summary>
        public const int UpstreamFailure = StatusCodes.Status500InternalServerError;

        /// <summary>
        /// Pins the status an action should answer with onto a failure.
        /// </summary>
        /// <param name="exception">The failure; may be <c>null</c>.</param>
        /// <param name="status">One of <see cref="BadRequest"/>, <see cref="NotAvailable"/>,
        ///  <see cref="Throttled"/> and <see cref="UpstreamFailure"/>.</param>
        /// <param name="retryAfterSeconds">When set, answered as the <c>Retry-After</c> header.</param>
        /// <returns>The same <paramref name="exception"/>, so the marking reads inline at the
        /// point the failure is raised.</returns>
        /// <exception cref="global::System.ArgumentOutOfRangeException">
        /// Thrown for any status other than those four codes.
        /// </exception>
        public static T Mark<T>(T exception, int status, int? retryAfterSeconds = null) where T : Exception
        {
            // A null failure passes through unmarked and never reaches the status check, so any
            // status is accepted for null.
            if (exception == null)
            {
                return null;
            }

            // The status is validated before anything is written, so a rejected status leaves Data
            // untouched.
            switch (status)
            {
                case BadRequest:
                case NotAvailable:
                case Throttled:
                case UpstreamFailure:
                    exception.Data[StatusDataKey] = status;
                    // The hint is stored for any accepted status, but HttpResponseExceptionFilter
                    // answers it only for 429.
                    if (retryAfterSeconds != null)
                    {
                        exception.Data[RetryAfterDataKey] = retryAfterSeconds.Value;
                    }
                    return exception;
            }

            throw new ArgumentOutOfRangeException(nameof(status), status, "Only 400, 403, 429 and 500 reach a proxy caller with their message.");
        }

        /// <summary>
        /// The caller-facing status pinned on this exception, or <c>null</c> for an ordinary
        /// failure.
        /// </summary>
        public static int? StatusOf(Exception exception)
        {
            // A missing key reads as null. A value stored under the key as anything but a boxed
            // int, such as a long, also reads as unmarked.
            return exception?.Data[StatusDataKey] is int status ? status : (int?)null;
        }

        /// <summary>
        /// The <c>Retry-After</c> hint pinned on this exception, in seconds, or <c>null</c>.
        /// </summary>
        public static int? RetryAfterOf(Exception exception)
        {
            return exception?.Data[RetryAfterDataKey] is int seconds ? seconds : (int?)null;
        }

        /// <summary>
        /// Whether the failure carries a caller-facing status from <c>400</c> up to, but not
        /// including, <c>500</c>.
        /// </summary>
        public static bool IsClientError(Exception exception)
        {
            int? status = StatusOf(exception);

            // Comparisons with a null status are false, so an unmarked failure is not a client
            // error. For example, 429 gives true and 500 gives false.
            return status >= BadRequest && status < UpstreamFailure;
        }
    }
}
