using System;

namespace TalleRex.Base.BaseProxy.Base.Models
{
    /// <summary>
    /// Outcome of a proxy call that returns nothing: success, or the failure the server (or the
    /// sending side) reported.
    /// </summary>
    public class ApiResponse
    {
        public bool IsSuccess { get; protected set; }

        public FailedApiResponse Failure { get; protected set; }

        /// <summary>
        /// The failure as an exception for the caller to throw. The message names the original
        /// exception type, so callers can recognise e.g. an <see cref="InvalidTokenException"/>
        /// raised on the other side; the user error kind and audit reference are carried in
        /// <see cref="Exception.Data"/>.
        /// </summary>
        public Exception GetException()
        {
            FailedApiResponse failure = Failure ?? new FailedApiResponse();
            string detail = failure.ExceptionMessage ?? failure.Message ?? "The request failed.";
            string message = string.IsNullOrEmpty(failure.ExceptionType) ? detail : failure.ExceptionType + ": " + detail;

            var exception = new Exception(message);
            if (!string.IsNullOrEmpty(failure.UserErrorKind))
            {
                exception.Data["UserErrorKind"] = failure.UserErrorKind;
            }
            if (!string.IsNullOrEmpty(failure.AuditReference))
            {
                exception.Data["AuditReference"] = failure.AuditReference;
            }
            return exception;
        }
    }

    /// <summary>
    /// Outcome of a proxy call: the result on success, the failure otherwise.
    /// </summary>
    public class ApiResponse<T> : ApiResponse
    {
        public T Data { get; private set; }

        public static ApiResponse<T> Ok(T data)
        {
            return new ApiResponse<T> { IsSuccess = true, Data = data };
        }

        public static ApiResponse<T> Fail(FailedApiResponse failure)
        {
            return new ApiResponse<T> { IsSuccess = false, Failure = failure };
        }
    }
}
